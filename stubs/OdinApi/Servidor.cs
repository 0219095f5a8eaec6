/*
 * Stand-in for the maker's API server, which can't be had: an ASP.NET Core minimal API that
 * answers the routes of Odin.Core's IPersonaEndPoint and IPrestamoEndPonit. It keeps its data in
 * memory (Almacen), loaded at start from datos.json beside it. A success answers
 * Respuesta { Status = "SUCCESS", Data }; a failure answers a 4xx with the JSON body
 * { title, message, details } that the program reads as Odin.Core.dto_s.Validation.
 */
using System.Text.Json;
using Odin.Core.dto_s;
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Response;

namespace OdinApi
{
    public static class Servidor
    {
        public static WebApplication Crear(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            var app = builder.Build();
            var almacen = Almacen.Cargar(Path.Combine(AppContext.BaseDirectory, "datos.json"));

            var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

            // A call with no body, or one that can't be read, is refused by ASP.NET with a bare 400:
            // it gets the same body as every other refusal.
            app.UseStatusCodePages(async contexto =>
            {
                if (contexto.HttpContext.Response.StatusCode == 400)
                    await contexto.HttpContext.Response.WriteAsJsonAsync(new Validation
                    {
                        Title = "Datos incompletos", Message = "Debe seleccionar o completar los datos antes de continuar.", Details = ""
                    });
            });

            // Runs the call under the store's lock and writes its answer there too, so no other
            // call changes the data while it is written.
            IResult Responder(Func<object> accion, bool envuelto = true)
            {
                try
                {
                    lock (almacen)
                    {
                        object datos = accion();
                        object cuerpo = envuelto ? new Respuesta<object> { Status = "SUCCESS", Data = datos } : datos;
                        return Results.Text(JsonSerializer.Serialize(cuerpo, json), "application/json");
                    }
                }
                catch (FalloApi fallo)
                {
                    return Results.Json(new Validation { Title = fallo.Titulo, Message = fallo.Message, Details = fallo.Detalle },
                        statusCode: fallo.Codigo);
                }
            }

            app.MapPost("/api/usuarios/login", (UserLogin u) => Responder(() => almacen.Login(u)));
            app.MapPost("/api/personas", (Persona p) => Responder(() => almacen.GuardarPersona(p)));
            app.MapPost("/api/personas/buscar", (PersonaFilter f) => Responder(() => almacen.BuscarPersonas(f)));
            app.MapGet("/api/personas/datos", (bool todos) => Responder(() => almacen.DatosPersona(todos)));
            app.MapGet("/api/personas/{idPersona:int}/cuentas", (int idPersona) => Responder(() => almacen.Cuentas(idPersona)));
            app.MapPost("/api/cuentas", (CuentaBanco c) => Responder(() => almacen.InsertarCuenta(c)));
            app.MapPost("/api/cuentas/eliminar", (CuentaBanco c) => Responder(() => almacen.EliminarCuenta(c)));
            app.MapPost("/api/minerd", (MinerdRequest r) => Responder(() => almacen.Minerd(r), envuelto: false));
            app.MapGet("/api/entidades", () => Responder(() => almacen.Datos.Entidades));
            app.MapGet("/api/tiposnotificacion", () => Responder(() => almacen.Datos.TiposNotificacion));
            app.MapPost("/api/oposiciones/persona", (Persona p) => Responder(() => almacen.OposicionesDe(p)));
            app.MapPost("/api/oposiciones", (Oposicion o) => Responder(() => almacen.InsertarOposicion(o)));
            app.MapPost("/api/oposiciones/levantar", (Oposicion o) => Responder(() => almacen.LevantarOposicion(o)));
            app.MapGet("/api/oposiciones/{idOposicion:int}/prestamos", (int idOposicion) => Responder(() => almacen.PrestamosDeOposicion(idOposicion)));

            app.MapGet("/api/tiposprestamo", () => Responder(() => almacen.Datos.TiposPrestamo));
            app.MapPost("/api/prestamos", (EncPrestamo p) => Responder(() => almacen.CrearPrestamo(p)));
            app.MapPost("/api/prestamos/buscar", (PrestamoFilter f) => Responder(() => almacen.BuscarPrestamos(f)));
            app.MapPost("/api/prestamos/activos", (Persona p) => Responder(() => almacen.PrestamosActivos(p)));
            app.MapPost("/api/prestamos/anular", (EncPrestamo p) => Responder(() => almacen.AnularPrestamo(p)));
            app.MapGet("/api/conceptosanulacion", () => Responder(() => almacen.Datos.ConceptosAnulacion));
            app.MapGet("/api/datoslegales/{tipo}", (string tipo) => Responder(() => almacen.Datos.DatosLegales.Where(d => d.Tipo == tipo).ToList()));
            app.MapGet("/api/tipospago", () => Responder(() => almacen.Datos.TiposPago));
            app.MapPost("/api/pagos", (PagoDto d) => Responder(() => almacen.ProcesarPago(d)));
            app.MapPost("/api/pagos/buscar", (PagoFilter f) => Responder(() => almacen.BuscarPagos(f)));
            app.MapPost("/api/pagos/prestamo", (EncPrestamo p) => Responder(() => almacen.PagosDe(p)));
            app.MapPost("/api/pagos/anular", (Pago p) => Responder(() => almacen.AnularPago(p)));
            app.MapPost("/api/cobros/cuotas", (CuotaACobrarFilter f) => Responder(() => almacen.CuotasACobrar(f)));
            app.MapPost("/api/cobros/gestiones", (GestionCobroCreateDto g) => Responder(() => almacen.RegistrarGestion(g)));
            app.MapPost("/api/cobros/gestiones/buscar", (GestionCobroFilter f) => Responder(() => almacen.BuscarGestiones(f)));
            app.MapPost("/api/whatsapp", (WhatsAppSendRequest r) => Responder(() => almacen.EnviarWhatsApp(r)));
            return app;
        }
    }

    /// <summary>A refused call: its HTTP status, title, message and details.</summary>
    public class FalloApi : Exception
    {
        public int Codigo { get; }
        public string Titulo { get; }
        public string Detalle { get; }

        public FalloApi(int codigo, string titulo, string mensaje, string detalle = "") : base(mensaje)
        {
            Codigo = codigo;
            Titulo = titulo;
            Detalle = detalle;
        }
    }
}
