/*
 * The business records the program and the API share: persons and their catalogs and bank
 * accounts, loans with their installments, payments, holds (oposiciones) and the legal people a
 * contract names. Their JSON form is what the API sends and receives.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Odin.Core.Entities
{
    /// <summary>
    /// Each catalog appears twice on a person: as a nullable int (LugarTrabajo, Ocupacion,
    /// Provincia, ReferidoPor) and as an object of the catalog type (PLugarTrabajo, POcupacion,
    /// PProvincia, Referencia). The catalog types are the same ones DatosPersonaDto lists.
    /// </summary>
    public class Persona
    {
        public int Idpersona { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        /// <summary>
        /// This is computed on every read and has no setter. Trim drops the joining space when one
        /// part is empty or null: Nombres "Ana" with Apellidos null gives "Ana " and then "Ana".
        /// </summary>
        public string NombreCompleto => $"{Nombres} {Apellidos}".Trim();
        public string Cedula { get; set; }
        public string Telefono { get; set; }
        public string Celular { get; set; }
        public string DireccionTrabajo { get; set; }
        public string NoCuentaNomina { get; set; }
        public string Sexo { get; set; }
        public string EstadoCivil { get; set; }
        public string Gestor { get; set; }
        public int? LugarTrabajo { get; set; }
        public int? Ocupacion { get; set; }
        public int? Provincia { get; set; }
        public int? ReferidoPor { get; set; }
        public LugarTrabajo PLugarTrabajo { get; set; }
        public Ocupacion POcupacion { get; set; }
        public Provincia PProvincia { get; set; }
        public Referencia Referencia { get; set; }
        public List<CuentaBanco> CuentaBancos { get; set; }
    }

    public class LugarTrabajo
    {
        public int IdLugar { get; set; }
        public string NombreLugar { get; set; }
    }

    public class Ocupacion
    {
        public int IdOcupacion { get; set; }
        public string NombreOcupacion { get; set; }
    }

    public class Provincia
    {
        public int IdProvincia { get; set; }
        public string NombreProvincia { get; set; }
    }

    public class Referencia
    {
        public int IdReferencia { get; set; }
        public string NombreReferencia { get; set; }
    }

    /// <summary>
    /// IdPersona ties the account to its owner. GetCuenta returns a person's accounts, and
    /// InsertCuenta and DeleteCuenta send this whole object.
    /// </summary>
    public class CuentaBanco
    {
        public int Id { get; set; }
        public int IdPersona { get; set; }
        public string Banco { get; set; }
        public string NoCuenta { get; set; }
        public string TipoCuenta { get; set; }
    }

    public class TipoPrestamo
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
        public string Letra { get; set; }
        public string TipoInteres { get; set; }
    }

    /// <summary>
    /// A loan is shown by Letra and IdPrestamo together, as in CobroMesDto's "Letra-IdPrestamo".
    /// DetPrestamo, Pago and GestionCobroCreateDto each carry both fields.
    /// </summary>
    public class EncPrestamo
    {
        public int IdPrestamo { get; set; }
        public string Letra { get; set; }
        public int IdPersona { get; set; }
        public int IdTipoPrestamo { get; set; }
        public decimal MontoPrestamo { get; set; }
        public decimal Tasa { get; set; }
        public int Plazo { get; set; }
        public decimal MontoCapital { get; set; }
        public decimal MontoInteres { get; set; }
        public DateTime? Fecha { get; set; }
        public DateTime? FechaConclusion { get; set; }
        public string Usuario { get; set; }
        /// <summary>
        /// The loan filter's ACTIVO choice sends Estado "True", and DESACTIVADO sends "False".
        /// </summary>
        public bool Estado { get; set; }
        public string ConceptoAnulo { get; set; }
        public string TextoAnulo { get; set; }
        public int? IdOposicion { get; set; }
        public bool SeleccionadoOposicion { get; set; }
        /// <summary>
        /// This starts as an empty list, so a loan built in code can be added to without a null
        /// check.
        /// </summary>
        public List<DetPrestamo> DetPrestamo { get; set; } = new List<DetPrestamo>();
        public Persona Persona { get; set; }
        public TipoPrestamo TipoPrestamo { get; set; }
    }

    /// <summary>
    /// One installment of a loan, tied to it by IdPrestamo and Letra. Pagada and FechaPago are the
    /// fields that record its payment.
    /// </summary>
    public class DetPrestamo
    {
        public int IdCuota { get; set; }
        public int IdPrestamo { get; set; }
        public string Letra { get; set; }
        public decimal MontoCapital { get; set; }
        public decimal MontoInteres { get; set; }
        public decimal Cuota { get; set; }
        public decimal CapitalCuota { get; set; }
        public decimal MontoPago { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime? FechaPago { get; set; }
        public bool Pagada { get; set; }
    }

    public class TipoPago
    {
        public int IdTipoPago { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// A payment on a loan. Monto is nullable, unlike Devuelta, and IdTipoPago points to a TipoPago
    /// from GetTipoPago.
    /// </summary>
    public class Pago
    {
        public int IdPago { get; set; }
        public int IdPrestamo { get; set; }
        public string Letra { get; set; }
        public int IdTipoPago { get; set; }
        public decimal? Monto { get; set; }
        /// <summary>The change given back when the amount passed what the loan owed.</summary>
        public decimal Devuelta { get; set; }
        /// <summary>The first installment the payment went to.</summary>
        public int IdCuota { get; set; }
        public DateTime? Fecha { get; set; }
        public string Usuario { get; set; }
        public bool Estado { get; set; }
        public string ConceptoAnulo { get; set; }
        public EncPrestamo EncPrestamo { get; set; }
    }

    public class Concepto
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// No endpoint returns this type. PrestamoFilterViewModel builds its list in code with Ids 0 to
    /// 2.
    /// </summary>
    public class Estado
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>A creditor ("A"), notary ("N") or witness ("T") a contract names.</summary>
    public class DatoLegal
    {
        /// <summary>
        /// Records are fetched one kind at a time through GetDatosLegal, using the Tipo letter as
        /// the route value.
        /// </summary>
        public int Id { get; set; }
        public string Tipo { get; set; }
        public string NombreCompleto { get; set; }
        public string Sexo { get; set; }
        public string Cedula { get; set; }
        public string EstadoCivil { get; set; }
        public string Direccion { get; set; }
        public string NoNotario { get; set; }
    }

    public class Entidad
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
    }

    public class TipoNotificacion
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>Tells the hold form of Dependencia's change: its Loaded handler seeds it after the form has bound it.</summary>
    public class Oposicion : INotifyPropertyChanged
    {
        private string _dependencia;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public int IdPersona { get; set; }
        /// <summary>
        /// With Range starting at 1, the default 0, meaning nothing was chosen, fails
        /// MetodosGenerales.ValidateDataAnnotation, and this Spanish text reaches the user through
        /// ExceptionOdin.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "Debe seleccionar la entidad.")]
        public int Identidad { get; set; }
        [Range(1, int.MaxValue, ErrorMessage = "Debe seleccionar el tipo de notificación.")]
        public int IdTipoNotificacion { get; set; }
        [Required(ErrorMessage = "Debe indicar el detalle de la oposición.")]
        public string Detalle { get; set; }
        /// <summary>
        /// Valor has no attribute, so a null value passes validation.
        /// </summary>
        public decimal? Valor { get; set; }
        /// <summary>
        /// Required on a nullable DateTime fails only when the value is null; any date passes.
        /// </summary>
        [Required(ErrorMessage = "Debe indicar la fecha de la oposición.")]
        public DateTime? Fecha { get; set; }
        public string Dependencia
        {
            get => _dependencia;
            set
            {
                // Equals compares strings by value, so assigning the same text raises no event.
                // This setter is the only one in the class that raises PropertyChanged.
                if (Equals(_dependencia, value)) return;
                _dependencia = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Dependencia)));
            }
        }
        public bool Estado { get; set; }
        public string LevantamientoNo { get; set; }
        public decimal? LevantamientoMonto { get; set; }
        public DateTime? LevantamientoFecha { get; set; }
        public string LevantamientoUsuario { get; set; }
        public string LevantamientoNota { get; set; }
        /// <summary>
        /// The loans tied to this hold; GetPrestamosByOposicion fetches the same kind of list by
        /// hold id.
        /// </summary>
        public List<EncPrestamo> Prestamos { get; set; }
        public Persona Persona { get; set; }
        public Entidad Entidad { get; set; }
        public TipoNotificacion TipoNotificacion { get; set; }
    }

    /// <summary>A user of the program: the sign-in sends CodUsuario and Password.</summary>
    public class UserLogin
    {
        public string CodUsuario { get; set; }
        public string Password { get; set; }
        public string Nombre { get; set; }
    }
}
