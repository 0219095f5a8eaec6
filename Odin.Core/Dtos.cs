/*
 * The shapes the API takes and answers besides the entities: the person form's catalogs, the
 * installments to collect, collection contacts, a payment and its answer, the WhatsApp message,
 * the MINERD payroll lookup and the body of a failed call.
 */
using Odin.Core.Entities;

namespace Odin.Core.dto_s
{
    public class DatosPersonaDto
    {
        public List<LugarTrabajo> LugaresTrabajo { get; set; } = new List<LugarTrabajo>();
        public List<Ocupacion> Ocupaciones { get; set; } = new List<Ocupacion>();
        public List<Provincia> Provincias { get; set; } = new List<Provincia>();
        public List<Referencia> Referencias { get; set; } = new List<Referencia>();
    }

    /// <summary>An unpaid installment; PrestamoNo is "Letra-IdPrestamo".</summary>
    public class CobroMesDto
    {
        public string PrestamoNo { get; set; }
        public int CuotaNo { get; set; }
        public DateTime FechaCuota { get; set; }
        public decimal MontoCuota { get; set; }
        public decimal MontoPagado { get; set; }
        public string NombreCliente { get; set; }
        public string Telefono { get; set; }
    }

    public class MinerdRequest
    {
        public string Cedula { get; set; }
        public string DigitosCuenta { get; set; }
    }

    public class MinerdDto
    {
        public string Cedula { get; set; }
        public string Nombre { get; set; }
        public string Apellidos { get; set; }
    }

    /// <summary>The JSON body of a failed API call.</summary>
    public class Validation
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
    }
}

namespace Odin.Core.Dtos
{
    /// <summary>A contact with a client about an installment: a call, a promise or a WhatsApp message.</summary>
    public class GestionCobroCreateDto
    {
        public int IdPrestamo { get; set; }
        public string Letra { get; set; }
        public int IdCuota { get; set; }
        public DateTime FechaCompromisoPago { get; set; }
        public decimal? MontoCompromiso { get; set; }
        public string UsuarioRegistro { get; set; }
        public string CanalContacto { get; set; }
        public string TelefonoContacto { get; set; }
        public string Resultado { get; set; }
        public string Observacion { get; set; }
        public string TipoGestion { get; set; }
        public string MensajeEnviado { get; set; }
        public DateTime? FechaEnvio { get; set; }
        public bool? EstadoEnvio { get; set; }
        public int? CodigoRespuestaApi { get; set; }
        public string RespuestaApi { get; set; }
        public string Origen { get; set; }
        public DateTime? FechaGestion { get; set; }
    }

    public class GestionCobroDto : GestionCobroCreateDto
    {
        public int IdGestion { get; set; }
        public int IdPersona { get; set; }
        public bool Activo { get; set; }
    }

    public class PagoDto
    {
        public EncPrestamo EncPrestamo { get; set; }
        public TipoPago TipoPago { get; set; }
        public Pago Pago { get; set; }
        public string NotaPago { get; set; }
    }

    /// <summary>The loan after a payment, its installments and its payments, as the receipt prints them.</summary>
    public class PagoResponseDto
    {
        public EncPrestamo EncPrestamo { get; set; }
        public List<DetPrestamo> DetPrestamos { get; set; }
        public List<Pago> Pagos { get; set; }
    }

    public class WhatsAppSendRequest
    {
        public string NumeroCliente { get; set; }
        public string Mensaje { get; set; }
    }

    public class WhatsAppSendResponse
    {
        public bool Success { get; set; }
        public string Detail { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
    }
}
