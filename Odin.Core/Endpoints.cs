/*
 * The API's calls, as Refit interfaces: persons, their accounts, holds and the sign-in in
 * IPersonaEndPoint; loans, payments and collections in IPrestamoEndPonit. A failed call throws
 * Refit's ApiException with a Validation body.
 */
using System.Collections.ObjectModel;
using Odin.Core.dto_s;
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Filters;
using Odin.Core.Response;
using Refit;

namespace Odin.Core.endpoints
{
    /// <summary>
    /// Each method is one Refit call, resolved against the base address of the shared HttpClient in
    /// OdinHttpContext, and a client comes from MetodosGenerales.StartServiceApi. Every call here
    /// except GetInfoCliente wraps its data in a Respuesta envelope, so callers read Status and
    /// Message before Data.
    /// </summary>
    public interface IPersonaEndPoint
    {
        [Post("/api/usuarios/login")]
        Task<Respuesta<UserLogin>> Login([Body] UserLogin usuario);

        [Post("/api/personas")]
        Task<Respuesta<RespuestaPeticion>> CreatePersona([Body] Persona persona);

        [Post("/api/personas/buscar")]
        Task<Respuesta<List<Persona>>> GetPersona([Body] PersonaFilter filtro);

        [Get("/api/personas/datos")]
        Task<Respuesta<DatosPersonaDto>> GetDatosPersona(bool todos);

        /// <summary>
        /// Refit fills {idPersona} from the parameter of the same name. The answer comes back as an
        /// ObservableCollection, so a screen can bind it as it is.
        /// </summary>
        [Get("/api/personas/{idPersona}/cuentas")]
        Task<Respuesta<ObservableCollection<CuentaBanco>>> GetCuenta(int idPersona);

        [Post("/api/cuentas")]
        Task<Respuesta<CuentaBanco>> InsertCuenta([Body] CuentaBanco cuenta);

        /// <summary>
        /// Deletion is a POST to /eliminar with the whole account in the body, not an HTTP DELETE.
        /// </summary>
        [Post("/api/cuentas/eliminar")]
        Task<Respuesta<RespuestaPeticion>> DeleteCuenta([Body] CuentaBanco cuenta);

        /// <summary>
        /// This is the only call in this interface with no Respuesta wrapper: the JSON body is read
        /// straight into a MinerdDto.
        /// </summary>
        [Post("/api/minerd")]
        Task<MinerdDto> GetInfoCliente([Body] MinerdRequest request);

        [Get("/api/entidades")]
        Task<Respuesta<List<Entidad>>> GetEntidades();

        [Get("/api/tiposnotificacion")]
        Task<Respuesta<List<TipoNotificacion>>> GetTipoNotificacion();

        /// <summary>
        /// The whole Persona goes in the body to ask for that person's holds.
        /// </summary>
        [Post("/api/oposiciones/persona")]
        Task<Respuesta<ObservableCollection<Oposicion>>> GetOposicion([Body] Persona persona);

        [Post("/api/oposiciones")]
        Task<Respuesta<Oposicion>> InsertOposicion([Body] Oposicion oposicion);

        [Post("/api/oposiciones/levantar")]
        Task<Respuesta<RespuestaPeticion>> DeleteOposicion([Body] Oposicion oposicion);
    }

    /// <summary>
    /// Every call in this interface answers with a Respuesta envelope. Lookups by id use the route,
    /// and searches post a filter object.
    /// </summary>
    public interface IPrestamoEndPonit
    {
        [Get("/api/tiposprestamo")]
        Task<Respuesta<List<TipoPrestamo>>> TipoPrestamos();

        [Post("/api/prestamos")]
        Task<Respuesta<EncPrestamo>> CreatePrestamo([Body] EncPrestamo prestamo);

        [Post("/api/prestamos/buscar")]
        Task<Respuesta<List<EncPrestamo>>> GetPrestamos([Body] PrestamoFilter filtro);

        [Post("/api/prestamos/activos")]
        Task<Respuesta<List<EncPrestamo>>> GetPrestamosActivos([Body] Persona persona);

        /// <summary>
        /// Refit places the hold id in the route and returns the loans tied to that hold.
        /// </summary>
        [Get("/api/oposiciones/{idOposicion}/prestamos")]
        Task<Respuesta<List<EncPrestamo>>> GetPrestamosByOposicion(int idOposicion);

        [Post("/api/prestamos/anular")]
        Task<Respuesta<EncPrestamo>> AnularPrestamo([Body] EncPrestamo prestamo);

        [Get("/api/conceptosanulacion")]
        Task<Respuesta<List<Concepto>>> GetConceptoAnulacion();

        /// <summary>
        /// The type letter goes into the route as it is, for example /api/datoslegales/N for
        /// notaries.
        /// </summary>
        [Get("/api/datoslegales/{tipo}")]
        Task<Respuesta<List<DatoLegal>>> GetDatosLegal(string tipo);

        [Get("/api/tipospago")]
        Task<Respuesta<List<TipoPago>>> GetTipoPago();

        /// <summary>
        /// The body carries the loan, the payment type, the payment and a free note together in one
        /// PagoDto.
        /// </summary>
        [Post("/api/pagos")]
        Task<Respuesta<PagoResponseDto>> ProcesarPago([Body] PagoDto pago);

        /// <summary>
        /// Payments come back as an ObservableCollection, so a grid can bind them directly.
        /// </summary>
        [Post("/api/pagos/buscar")]
        Task<Respuesta<ObservableCollection<Pago>>> GetPAgos([Body] PagoFilter filtro);

        [Post("/api/pagos/prestamo")]
        Task<Respuesta<List<Pago>>> GetPagoPrestamo([Body] EncPrestamo prestamo);

        [Post("/api/pagos/anular")]
        Task<Respuesta<Pago>> AnulaPago([Body] Pago pago);

        [Post("/api/cobros/cuotas")]
        Task<Respuesta<List<CobroMesDto>>> GetCuotasACobrar([Body] CuotaACobrarFilter filtro);

        /// <summary>
        /// The body is the create shape, and the answer is the stored record with IdGestion,
        /// IdPersona and Activo added.
        /// </summary>
        [Post("/api/cobros/gestiones")]
        Task<Respuesta<GestionCobroDto>> RegistrarGestionCobro([Body] GestionCobroCreateDto gestion);

        [Post("/api/cobros/gestiones/buscar")]
        Task<Respuesta<List<GestionCobroDto>>> GetGestionesCobro([Body] GestionCobroFilter filtro);

        /// <summary>
        /// The send result sits inside Respuesta.Data, so a caller has two flags to check: the
        /// envelope's Status and the inner Success.
        /// </summary>
        [Post("/api/whatsapp")]
        Task<Respuesta<WhatsAppSendResponse>> EnviarWhatsApp([Body] WhatsAppSendRequest request);
    }
}
