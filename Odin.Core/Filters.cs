/*
 * Search filters the API takes. A null field doesn't narrow; the string fields hold ids as text.
 */
namespace Odin.Core.Filters
{
    /// <summary>
    /// Every field is text except AplicarFiltro, which is a plain bool and is therefore always
    /// sent, false unless set.
    /// </summary>
    public class PersonaFilter
    {
        public string Idpersona { get; set; }
        public string Cedula { get; set; }
        public string Nombres { get; set; }
        public string LugarTrabajo { get; set; }
        public string Ocupacion { get; set; }
        public string Provincia { get; set; }
        public string ReferidoPor { get; set; }
        public bool AplicarFiltro { get; set; }
    }

    public class PagoFilter
    {
        public string IdPago { get; set; }
        public string IdPrestamo { get; set; }
        public string IdCuota { get; set; }
        public string IdPersona { get; set; }
        public string IdTipoPrestamo { get; set; }
        public string Estado { get; set; }
        public bool AplicarFiltro { get; set; }
    }

    /// <summary>
    /// Estado holds "True" or "False" as PrestamoFilterViewModel.Buscar writes it, or null for all
    /// states.
    /// </summary>
    public class PrestamoFilter
    {
        public string IdPrestamo { get; set; }
        public string Letra { get; set; }
        public string IdPersona { get; set; }
        public string IdTipoPrestamo { get; set; }
        public string Estado { get; set; }
    }

    /// <summary>
    /// Unlike the other filters, these fields are typed rather than text. The nullable ones narrow
    /// only when set, and Fecha is always sent, as DateTime.MinValue if never assigned.
    /// </summary>
    public class CuotaACobrarFilter
    {
        public bool? ConOposicion { get; set; }
        public bool? EnAtraso { get; set; }
        public int? IdTipoPrestamo { get; set; }
        public DateTime Fecha { get; set; }
    }

    /// <summary>
    /// Desde and Hasta bound a date range, and either end may be left null. SoloActivos is a plain
    /// bool, so it is sent as false unless set.
    /// </summary>
    public class GestionCobroFilter
    {
        public int? IdPrestamo { get; set; }
        public string Letra { get; set; }
        public int? IdCuota { get; set; }
        public int? IdPersona { get; set; }
        public DateTime? Desde { get; set; }
        public DateTime? Hasta { get; set; }
        public bool SoloActivos { get; set; }
        public string UsuarioRegistro { get; set; }
    }
}
