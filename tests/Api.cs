using Odin.Core.Entities;
using Odin.Core.endpoints;
using Odin.Core.Metodos;

namespace Tests;

/// <summary>
/// Starts the API stand-in once for the test run on a free loopback port and points Odin.Core's
/// ODIN_API_URL setting at it, before any endpoint is made.
/// </summary>
public static class Api
{
    private static readonly Lazy<Task> Inicio = new(async () =>
    {
        var app = OdinApi.Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" });
        await app.StartAsync();
        Environment.SetEnvironmentVariable("ODIN_API_URL", app.Urls.First() + "/");
    });

    public static async Task<IPersonaEndPoint> Personas()
    {
        await Inicio.Value;
        return MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
    }

    public static async Task<IPrestamoEndPonit> Prestamos()
    {
        await Inicio.Value;
        return MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
    }

    /// <summary>Registers a new client with a unique cédula and returns it as the search finds it.</summary>
    public static async Task<Persona> NuevoCliente(string celular = "8295550000")
    {
        var personas = await Personas();
        string cedula = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        await personas.CreatePersona(new Persona
        {
            Nombres = "CLIENTE", Apellidos = cedula, Cedula = cedula, Celular = celular,
            Sexo = "MASCULINO", EstadoCivil = "SOLTERO", Ocupacion = 1, Provincia = 3, LugarTrabajo = 3, ReferidoPor = 1
        });
        return (await personas.GetPersona(new() { AplicarFiltro = true, Cedula = cedula })).Data.Single();
    }

    /// <summary>
    /// A loan as PrestamosViewModel.ValidaPrestamo builds it: the same interest (amount times
    /// rate) and capital share in every installment, due monthly from the first date.
    /// </summary>
    public static EncPrestamo Prestamo(Persona persona, decimal monto, decimal tasa, int plazo, DateTime primeraCuota, int idTipo = 1)
    {
        var prestamo = new EncPrestamo
        {
            IdPersona = persona.Idpersona, IdTipoPrestamo = idTipo, MontoPrestamo = monto, Tasa = tasa, Plazo = plazo,
            Estado = true, Usuario = "admin", Fecha = DateTime.Now.ToUniversalTime()
        };
        decimal interes = monto * tasa, cuota = monto / plazo + interes;
        for (int i = 1; i <= plazo; i++)
            prestamo.DetPrestamo.Add(new DetPrestamo
            {
                IdCuota = i, MontoCapital = monto - (i - 1) * (cuota - interes), MontoInteres = interes, Cuota = cuota,
                CapitalCuota = cuota - interes, Fecha = primeraCuota.AddMonths(i - 1).ToUniversalTime()
            });
        return prestamo;
    }
}
