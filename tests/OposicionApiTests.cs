/*
 * Checks the full life of a hold on a client's loans. It creates two overdue loans, places a hold
 * on only the first, and confirms the hold shows up wherever the program looks for it. It then
 * lifts the hold and confirms the record is kept as inactive, with the lifting details stored.
 */
using Odin.Core.Entities;
using Odin.Core.Filters;
using Xunit;

namespace Tests;

/// <summary>Hold jobs through IPersonaEndPoint and IPrestamoEndPonit against the API stand-in.</summary>
public class OposicionApiTests
{
    [Fact]
    public async Task HoldOnOneOfTwoLoans_ListIt_ThenLiftIt()
    {
        var personas = await Api.Personas();
        var prestamos = await Api.Prestamos();
        var cliente = await Api.NuevoCliente();
        // Both loans start a month back, so their first installments are already due and count as
        // in arrears for the receivables query below.
        await prestamos.CreatePrestamo(Api.Prestamo(cliente, 1000m, 0.1m, 2, DateTime.Today.AddMonths(-1)));
        await prestamos.CreatePrestamo(Api.Prestamo(cliente, 2000m, 0.1m, 2, DateTime.Today.AddMonths(-1)));
        var activos = (await prestamos.GetPrestamosActivos(cliente)).Data;
        Assert.Equal(2, activos.Count);

        // The hold lists only the first active loan, so everything checked afterwards should
        // involve exactly one loan.
        var oposicion = (await personas.InsertOposicion(new Oposicion
        {
            IdPersona = cliente.Idpersona, Identidad = 2, IdTipoNotificacion = 1, Detalle = "ACTO 45-2026", Valor = 800m,
            Fecha = DateTime.Today.ToUniversalTime(), Dependencia = "S/C", Estado = true,
            Prestamos = new List<EncPrestamo> { new() { IdPrestamo = activos[0].IdPrestamo, Letra = activos[0].Letra, IdPersona = cliente.Idpersona } }
        })).Data;

        var asociados = (await prestamos.GetPrestamosByOposicion(oposicion.Id)).Data;
        Assert.Equal(activos[0].IdPrestamo, Assert.Single(asociados).IdPrestamo);
        // Assert.Single with a predicate needs exactly one matching row, so the held loan must
        // appear and the second, unheld loan must not.
        var conOposicion = (await prestamos.GetCuotasACobrar(new CuotaACobrarFilter { EnAtraso = true, Fecha = DateTime.Today, ConOposicion = true })).Data;
        Assert.Single(conOposicion, c => c.NombreCliente == cliente.NombreCompleto);

        // Reading the hold back must also load the hold's entity, notification type and person
        // with occupation, not just their ids.
        var lista = Assert.Single((await personas.GetOposicion(cliente)).Data);
        Assert.Equal("COOP. MAIMON", lista.Entidad.Descripcion);
        Assert.Equal("ACTO DE ALGUACIL", lista.TipoNotificacion.Descripcion);
        Assert.Equal("MAESTRO", lista.Persona.POcupacion.NombreOcupacion);

        lista.LevantamientoNo = "L-1";
        lista.LevantamientoMonto = 800m;
        lista.LevantamientoFecha = DateTime.Today.ToUniversalTime();
        lista.LevantamientoUsuario = "admin";
        // DeleteOposicion lifts the hold instead of removing it, which is why the same record is
        // still listed afterwards.
        Assert.True((await personas.DeleteOposicion(lista)).Data.EstadoPeticion);

        var levantada = Assert.Single((await personas.GetOposicion(cliente)).Data);
        Assert.False(levantada.Estado);
        Assert.Equal("L-1", levantada.LevantamientoNo);
        Assert.Equal(800m, levantada.LevantamientoMonto);
        Assert.Equal(4, (await personas.GetEntidades()).Data.Count);
    }
}
