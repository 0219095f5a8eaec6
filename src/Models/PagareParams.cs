/*
 * The texts the promissory note (pagaré) prints, each passed to the Pagare layout as the
 * parameter of the same name.
 */
namespace SybeNix.Models
{
    /// <summary>
    /// Every field is a finished string, and nothing is computed here, so amounts, dates and
    /// durations must already be written out by whoever fills the object. Where a value appears
    /// twice, as in PorCientoLetra and PorCientoNumero, the words and the digits are set
    /// separately.
    /// </summary>
    public class PagareParams
    {
        public string Fecha { get; set; }
        public string SexoNotario { get; set; }
        public string Notario { get; set; }
        public string NoNotario { get; set; }
        public string DirNotario { get; set; }
        public string SexoAcreedor { get; set; }
        public string NombreAcreedor { get; set; }
        public string EstadoCivilAcreedor { get; set; }
        public string CedulaAcreedor { get; set; }
        public string DirAcreedor { get; set; }
        public string CoDeudor { get; set; }
        public string Sexo { get; set; }
        public string NombreDeudor { get; set; }
        public string EstadoCivilDeudor { get; set; }
        public string CedulaDeudor { get; set; }
        public string DirDeudor { get; set; }
        public string MontoEnLetraYNumeroTotal { get; set; }
        public string TiempoPrestamo { get; set; }
        public string CantCuotas { get; set; }
        public string MontoEnLetraYNumeroCuota { get; set; }
        public string FechaTerminoPrestamo { get; set; }
        public string PorCientoLetra { get; set; }
        public string PorCientoNumero { get; set; }
        public string CantCuotaPenaLetra { get; set; }
        public string CantCuotaPenaNumero { get; set; }
        public string Testigo1 { get; set; }
        public string Testigo2 { get; set; }
        public string CedTestigo1 { get; set; }
        public string CedTestigo2 { get; set; }
        /// <summary>
        /// These names must stay exactly as written, because each property is matched to the layout
        /// parameter of the same name.
        /// </summary>
        public string SexoCoDeuodr { get; set; }
        public string NombreCompleroCoDeudor { get; set; }
        /// <summary>
        /// NombreCompletoDeudor and SexoDeudor sit alongside NombreDeudor and Sexo; each is passed
        /// as its own parameter.
        /// </summary>
        public string NombreCompletoDeudor { get; set; }
        public string SexoDeudor { get; set; }
    }
}
