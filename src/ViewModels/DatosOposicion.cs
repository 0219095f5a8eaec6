/*
 * Holds text values for the generated report: LevantamientoViewModel writes the gendered wording
 * fields and reads the act number and the act and loan dates from it as report parameters.
 */
namespace SybeNix.ViewModels;

public class DatosOposicion : Odin.Core.Entities.Persona
{
    public string NombreCliente { get; set; }
    public string Cedula { get; set; }
    public string Portador { get; set; }
    public string Ocupacion { get; set; }
    public string EstadoCivil { get; set; }
    public string Nacionalidad { get; set; }
    public string Sexo { get; set; }
    public string FechaActo { get; set; }
    public string ActoNo { get; set; }
    public string FechaPrestamo { get; set; }
}
