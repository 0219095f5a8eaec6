/*
 * Exercises the client calls the view models rely on. It covers registering a client with bank
 * accounts, finding clients by cédula, id or province, updating a client, adding and removing
 * accounts, the MINERD payroll lookup and the catalogs used to fill filters. Each test works on
 * its own through the endpoint from Api.Personas(). Refused requests come back as Refit
 * ApiException, and the tests check the status code and body.
 */
using System.Text.Json;
using Odin.Core.dto_s;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Refit;
using Xunit;

namespace Tests;

/// <summary>Client jobs through IPersonaEndPoint against the API stand-in, as the view models call it.</summary>
public class PersonaApiTests
{
    [Fact]
    public async Task RegisterClientWithAccounts_ThenFindItByCedulaAndProvince()
    {
        var personas = await Api.Personas();
        // An 11-digit random cédula keeps each run's new client separate from clients saved by
        // earlier runs, so the cédula lookup below finds exactly one person.
        string cedula = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        var nueva = new Persona
        {
            Nombres = "PEDRO", Apellidos = "ALMONTE", Cedula = cedula, Ocupacion = 2, Provincia = 3,
            CuentaBancos = new List<CuentaBanco>
            {
                new() { Banco = "BANRESERVAS", NoCuenta = "111", TipoCuenta = "AHORROS" },
                new() { Banco = "POPULAR", NoCuenta = "222", TipoCuenta = "CORRIENTE" }
            }
        };

        Assert.True((await personas.CreatePersona(nueva)).Data.EstadoPeticion);

        // Single fails if the filter returns zero or several people, so this also confirms that
        // the cédula filter narrows the list to one.
        var encontrada = (await personas.GetPersona(new PersonaFilter { AplicarFiltro = true, Cedula = cedula })).Data.Single();
        Assert.Equal("PEDRO ALMONTE", encontrada.NombreCompleto);
        // Occupation id 2 comes back as this name, which shows the client is read back together
        // with its occupation.
        Assert.Equal("ENFERMERO", encontrada.POcupacion.NombreOcupacion);
        // The accounts sent inside the Persona are saved with it and returned in their original
        // order.
        Assert.Equal(new[] { "111", "222" }, (await personas.GetCuenta(encontrada.Idpersona)).Data.Select(c => c.NoCuenta));

        // ParametrosClientesViewModel sends "any" (Id 0) as null; the province narrows the list.
        var porProvincia = (await personas.GetPersona(new PersonaFilter { AplicarFiltro = true, Provincia = "3" })).Data;
        Assert.Contains(porProvincia, p => p.Idpersona == encontrada.Idpersona);
        // Every result must belong to province 3, not just the new client.
        Assert.All(porProvincia, p => Assert.Equal(3, p.Provincia));
        // A filter with nothing set must return more people than the province filter, so the
        // province really removes other clients.
        Assert.True((await personas.GetPersona(new PersonaFilter())).Data.Count > porProvincia.Count);
    }

    [Fact]
    public async Task UpdateClient_KeepsItsIdAndAccounts()
    {
        var personas = await Api.Personas();
        var cliente = await Api.NuevoCliente();
        // The account is added separately, so it already exists before the update below.
        await personas.InsertCuenta(new CuentaBanco { IdPersona = cliente.Idpersona, Banco = "BHD", NoCuenta = "333" });

        cliente.Telefono = "8095559999";
        // With null accounts, the update must leave the saved account alone. The Single check
        // below confirms it was neither deleted nor duplicated.
        cliente.CuentaBancos = null;
        // CreatePersona on a client that already has an id updates that client rather than adding
        // another one.
        await personas.CreatePersona(cliente);

        var guardado = (await personas.GetPersona(new PersonaFilter { AplicarFiltro = true, Idpersona = cliente.Idpersona.ToString() })).Data.Single();
        Assert.Equal("8095559999", guardado.Telefono);
        Assert.Single((await personas.GetCuenta(cliente.Idpersona)).Data);
    }

    [Fact]
    public async Task BankAccounts_AddAndDeleteForASavedClient()
    {
        var personas = await Api.Personas();
        var cliente = await Api.NuevoCliente();

        // The server gives the new account its id, so a positive Id shows it was saved.
        var cuenta = (await personas.InsertCuenta(new CuentaBanco { IdPersona = cliente.Idpersona, Banco = "BHD", NoCuenta = "444" })).Data;
        Assert.True(cuenta.Id > 0);
        Assert.Single((await personas.GetCuenta(cliente.Idpersona)).Data);

        await personas.DeleteCuenta(cuenta);
        Assert.Empty((await personas.GetCuenta(cliente.Idpersona)).Data);
        // Deleting the same account a second time finds nothing and answers 404 instead of
        // succeeding again.
        var error = await Assert.ThrowsAsync<ApiException>(() => personas.DeleteCuenta(cuenta));
        Assert.Equal(404, (int)error.StatusCode);
    }

    [Fact]
    public async Task DeleteAccount_WithNoneSelected_IsRefusedWithAValidationBody()
    {
        var personas = await Api.Personas();

        // A null account is rejected before any lookup, with 400 instead of the 404 returned for
        // an unknown account.
        var error = await Assert.ThrowsAsync<ApiException>(() => personas.DeleteCuenta(null));

        Assert.Equal(400, (int)error.StatusCode);
        // As App.xaml.cs reads it.
        var validacion = JsonSerializer.Deserialize<Validation>(error.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        Assert.False(string.IsNullOrEmpty(validacion.Message));
    }

    [Fact]
    public async Task MinerdLookup_FindsThePayrollClient_AndRefusesOtherDigitsOrCedulas()
    {
        var personas = await Api.Personas();

        // The lookup needs both the cédula and the last account digits to match before it returns
        // the person's name.
        var encontrado = await personas.GetInfoCliente(new MinerdRequest { Cedula = "00100000011", DigitosCuenta = "3456" });
        Assert.Equal("ANA MARIA", encontrado.Nombre);
        Assert.Equal("PEREZ GOMEZ", encontrado.Apellidos);

        var distinto = await Assert.ThrowsAsync<ApiException>(() =>
            personas.GetInfoCliente(new MinerdRequest { Cedula = "00100000011", DigitosCuenta = "9999" }));
        // A known cédula with the wrong digits is refused, and the error text explains that the
        // data does not match.
        Assert.Contains("no coinciden", distinto.Content);
        var ausente = await Assert.ThrowsAsync<ApiException>(() =>
            personas.GetInfoCliente(new MinerdRequest { Cedula = "99999999999", DigitosCuenta = "3456" }));
        // An unknown cédula answers 404, which sets it apart from the digit mismatch above.
        Assert.Equal(404, (int)ausente.StatusCode);
    }

    [Fact]
    public async Task CatalogsForTheFilterStartWithTodos()
    {
        var personas = await Api.Personas();

        // Passing true asks for catalogs with an extra "any" entry, used by filters. Passing false
        // gives the plain lists used by the form.
        var todos = (await personas.GetDatosPersona(true)).Data;
        var formulario = (await personas.GetDatosPersona(false)).Data;

        Assert.Equal(0, todos.Provincias[0].IdProvincia);
        Assert.Equal("TODOS", todos.Ocupaciones[0].NombreOcupacion);
        Assert.Equal(formulario.Referencias.Count + 1, todos.Referencias.Count);
        Assert.DoesNotContain(formulario.LugaresTrabajo, l => l.IdLugar == 0);
    }
}
