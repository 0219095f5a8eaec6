/*
 * Drives the loan-registration window: the user picks a client through a lookup dialog, a loan
 * type loaded by GetDatos, a rate from 1 to 100 and a term of 1 to 30 instalments. ValidaPrestamo
 * turns those choices into the instalment list in EncPrestamo.DetPrestamo and publishes the totals
 * the window binds to. A typed rounded instalment reruns the calculation through
 * RegistroDePrestamos. SalvarPrestamo then shows the schedule in a modal TablaPrestamo, asks for
 * confirmation, posts EncPrestamo through the Refit endpoint, prints a report and resets the form.
 * EncPrestamo, Persona and TipoPrestamoSelected are shared by these steps, so ValidaPrestamo has
 * to run before a save.
 */
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Refit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.Metodos;
using System;
using SybeNix.Utilities;
using SybeNix.Views;
using System.Linq;
using Odin.Core.HttpConfig;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class PrestamosViewModel : ViewModelBase
    {
        #region Propiedades

        /// <summary>
        /// Refit client for the loan API, built in the constructor from the shared Odin HTTP
        /// settings; GetDatos and SalvarPrestamo call it.
        /// </summary>
        public IPrestamoEndPonit prestamoEndPonit
        {
            get => _prestamoEndPonit;
            set
            {
                if (Equals(_prestamoEndPonit, value)) return;
                _prestamoEndPonit = value;
                OnPropertyChanged(nameof(prestamoEndPonit));
            }
        }

        private IPrestamoEndPonit _prestamoEndPonit;
        
        /// <summary>
        /// Loan types offered for selection; the list starts empty and is replaced as a whole by
        /// GetDatos once the window has loaded.
        /// </summary>
        public ObservableCollection<TipoPrestamo> TipoPrestamos
        {
            get => _tipoPrestamos;
            set
            {
                if (Equals(_tipoPrestamos, value)) return;
                _tipoPrestamos = value;
                OnPropertyChanged(nameof(TipoPrestamos));
            }
        }

        private ObservableCollection<TipoPrestamo> _tipoPrestamos;

        
        /// <summary>
        /// Chosen loan type: ValidaPrestamo reads its TipoInteres, Id and Letra, and its
        /// Descripcion goes into the printed report.
        /// </summary>
        public TipoPrestamo TipoPrestamoSelected
        {
            get => _tipoPrestamoSelected;
            set
            {
                if (Equals(_tipoPrestamoSelected, value)) return;
                _tipoPrestamoSelected = value;
                OnPropertyChanged(nameof(TipoPrestamoSelected));
            }
        }

        private TipoPrestamo _tipoPrestamoSelected;

        
        /// <summary>
        /// Rate options, filled in place by GetTasas; the setter raises a change only when a
        /// different list is assigned, so adding items raises nothing.
        /// </summary>
        public List<string> Tasas
        {
            get => _tasas;
            set
            {
                if (Equals(_tasas, value)) return;
                _tasas = value;
                OnPropertyChanged(nameof(Tasas));
            }
        }

        private List<string> _tasas;

        
        public List<string> Plazos
        {
            get => _plazos;
            set
            {
                if (Equals(_plazos, value)) return;
                _plazos = value;
                OnPropertyChanged(nameof(Plazos));
            }
        }

        private List<string> _plazos;

        
        public EncPrestamo EncPrestamo
        {
            get => _encPrestamo;
            set
            {
                if (Equals(_encPrestamo, value)) return;
                _encPrestamo = value;
                OnPropertyChanged(nameof(EncPrestamo));
            }
        }

        private EncPrestamo _encPrestamo;

        
        /// <summary>
        /// Rounded instalment typed by the user; ValidaPrestamo uses it only while IndCuotaFija is
        /// "S".
        /// </summary>
        public decimal CuotaFija
        {
            get => _cuotaFija;
            set
            {
                if (Equals(_cuotaFija, value)) return;
                _cuotaFija = value;
                OnPropertyChanged(nameof(CuotaFija));
            }
        }

        private decimal _cuotaFija;

        
        /// <summary>
        /// Starts at "N", which makes ValidaPrestamo offer rounding after a calculation;
        /// RegistroDePrestamos sets "S" before it recalculates with CuotaFija.
        /// </summary>
        public string IndCuotaFija
        {
            get => _indCuotaFija;
            set
            {
                if (Equals(_indCuotaFija, value)) return;
                _indCuotaFija = value;
                OnPropertyChanged(nameof(IndCuotaFija));
            }
        }
        private string _indCuotaFija = "N";

        
        public IAsyncCommand ValidaPrestamoCommand
        {
            get => _validaPrestamoCommand;
            set
            {
                if (Equals(_validaPrestamoCommand, value)) return;
                _validaPrestamoCommand = value;
                OnPropertyChanged(nameof(ValidaPrestamoCommand));
            }
        }

        private IAsyncCommand _validaPrestamoCommand;

        
        public IAsyncCommand ValidarCuotaFijaCommand
        {
            get => _validarCuotaFijaCommand;
            set
            {
                if (Equals(_validarCuotaFijaCommand, value)) return;
                _validarCuotaFijaCommand = value;
                OnPropertyChanged(nameof(ValidarCuotaFijaCommand));
            }
        }

        private IAsyncCommand _validarCuotaFijaCommand;

        
        public IAsyncCommand ConsultarClientesCommand
        {
            get => _consultarClientesCommand;
            set
            {
                if (Equals(_consultarClientesCommand, value)) return;
                _consultarClientesCommand = value;
                OnPropertyChanged(nameof(ConsultarClientesCommand));
            }
        }

        private IAsyncCommand _consultarClientesCommand;

        
        
        
        public IAsyncCommand SalvarPrestamoCommand
        {
            get => _salvarPrestamoCommand;
            set
            {
                if (Equals(_salvarPrestamoCommand, value)) return;
                _salvarPrestamoCommand = value;
                OnPropertyChanged(nameof(SalvarPrestamoCommand));
            }
        }

        private IAsyncCommand _salvarPrestamoCommand;

        
        public IAsyncCommand TablaPrestamoCmd
        {
            get => _tablaPrestamoCmd;
            set
            {
                if (Equals(_tablaPrestamoCmd, value)) return;
                _tablaPrestamoCmd = value;
                OnPropertyChanged(nameof(TablaPrestamoCmd));
            }
        }

        private IAsyncCommand _tablaPrestamoCmd;

        
        public Persona Persona
        {
            get => _persona;
            set
            {
                if (Equals(_persona, value)) return;
                _persona = value;
                OnPropertyChanged(nameof(Persona));
            }
        }

        private Persona _persona;


        
        public string NombreCompleto
        {
            get => _nombreCompleto;
            set
            {
                if (Equals(_nombreCompleto, value)) return;
                _nombreCompleto = value;
                OnPropertyChanged(nameof(NombreCompleto));
            }
        }

        private string _nombreCompleto;



        
        public decimal TotalAPagar
        {
            get => _totalAPagar;
            set
            {
                if (Equals(_totalAPagar, value)) return;
                _totalAPagar = value;
                OnPropertyChanged(nameof(TotalAPagar));
            }
        }

        private decimal _totalAPagar;

        
        public decimal MontoInteres
        {
            get => _montoInteres;
            set
            {
                if (Equals(_montoInteres, value)) return;
                _montoInteres = value;
                OnPropertyChanged(nameof(MontoInteres));
            }
        }

        private decimal _montoInteres;


        
        /// <summary>
        /// Instalment from the latest calculation; when IndCuotaFija is "S", the next run measures
        /// CuotaFija against this value.
        /// </summary>
        public decimal Cuota
        {
            get => _cuota;
            set
            {
                if (Equals(_cuota, value)) return;
                _cuota = value;
                OnPropertyChanged(nameof(Cuota));
            }
        }

        private decimal _cuota;

        
        
        /// <summary>
        /// Holds one Tasas entry such as "5.00", read as a percentage: ValidaPrestamo divides it by
        /// 100.
        /// </summary>
        public string TasaSelected
        {
            get => _tasaSelected;
            set
            {
                if (Equals(_tasaSelected, value)) return;
                _tasaSelected = value;
                OnPropertyChanged(nameof(TasaSelected));
            }
        }

        private string _tasaSelected;

        
        
        /// <summary>
        /// Holds one Plazos entry; ValidaPrestamo parses it as the number of instalments.
        /// </summary>
        public string PlazoSelected
        {
            get => _plazoSelected;
            set
            {
                if (Equals(_plazoSelected, value)) return;
                _plazoSelected = value;
                OnPropertyChanged(nameof(PlazoSelected));
            }
        }

        private string _plazoSelected;

        
        
        public DateTime? Fecha
        {
            get => _fecha;
            set
            {
                if (Equals(_fecha, value)) return;
                _fecha = value;
                OnPropertyChanged(nameof(Fecha));
            }
        }

        private DateTime? _fecha;

        
        
        public DateTime? FechaConclusion
        {
            get => _fechaConclusion;
            set
            {
                if (Equals(_fechaConclusion, value)) return;
                _fechaConclusion = value;
                OnPropertyChanged(nameof(FechaConclusion));
            }
        }

        private DateTime? _fechaConclusion;

        #endregion

        public PrestamosViewModel()
        {
            // The lists have to exist before GetTasas and GetPlazos add to them.
            Tasas = new List<string>();
            Plazos = new List<string>();
            EncPrestamo = new EncPrestamo();
            prestamoEndPonit = RestService.For<IPrestamoEndPonit>(OdinHttpContext.OdinHttpConfig);


            GetTasas();
            GetPlazos();

            ValidaPrestamoCommand = new AsyncCommand(ValidaPrestamo);
            ValidarCuotaFijaCommand = new AsyncCommand(ValidarCuotaFija);
            ConsultarClientesCommand = new AsyncCommand(ConsultarClientes);
            SalvarPrestamoCommand = new AsyncCommand(SalvarPrestamo);
            TablaPrestamoCmd = new AsyncCommand(TablaPrestamo);
            TipoPrestamos = new ObservableCollection<TipoPrestamo>();
            CuotaFija = 0.00M;
        }

        private async Task ValidarCuotaFija()
        {
            // The rounded value sits in the window's txtCuotaFija box, so the window parses it and
            // reruns ValidaPrestamo.
            var window = MetodosWindow.GetWindowInstance<RegistroDePrestamos>();
            await window.ValidarCuotaFija();
        }

        private async Task TablaPrestamo()
        {
            // Opened modeless, for viewing only; its accept button then just closes it and nothing
            // is saved.
            Views.TablaPrestamo tablaPrestamo = new Views.TablaPrestamo(EncPrestamo, Persona, TipoPrestamoSelected);
            tablaPrestamo.Show();
        }

        /// <summary>
        /// Resets the form after a save. It swaps in a new loan object and clears the client, so
        /// anything still reading the old schedule has to finish before this runs.
        /// </summary>
        private void Cancel()
        {
            NombreCompleto = null;
            Fecha = null;
            Cuota = default;
            CuotaFija = default;
            TotalAPagar = default;
            MontoInteres = default;
            EncPrestamo = new EncPrestamo();
            Persona = null;
        }

        private async Task SalvarPrestamo()
        {
            if (Persona == null)
                throw new ExceptionOdin("Debe de seleccionar una persona.");

            // An empty DetPrestamo means ValidaPrestamo produced no schedule, for instance because
            // the type's TipoInteres is not "CO".
            if(EncPrestamo.DetPrestamo.Count == 0)
                throw new ExceptionOdin("No se ha calculado ningún préstamo. Favor de verificar...");

            try
            {
                Views.TablaPrestamo tablaPrestamo = new Views.TablaPrestamo(EncPrestamo, Persona, TipoPrestamoSelected);
                // The dialog returns true only through its accept button; closing or cancelling
                // gives false or null, GetValueOrDefault turns null into false, and nothing is
                // sent.
                var modal = tablaPrestamo.ShowDialog();

                if(modal.GetValueOrDefault())
                {
                    MessageBoxResult result = MessageBox.Show("¿Seguro que desea registrar el préstamo?", "Pregunta",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);

                    if (result == MessageBoxResult.Yes)
                    {
                        // Data carries the saved loan back; its Letra, IdPrestamo and Fecha feed
                        // the report header instead of the local EncPrestamo.
                        var response = (await prestamoEndPonit.CreatePrestamo(EncPrestamo)).Data;
                        MessageBox.Show("Préstamo registrado correctamente.", "Información",
                            MessageBoxButton.OK, MessageBoxImage.Information);

                        var window = MetodosWindow.GetWindowInstance<RegistroDePrestamos>();

                        ImpresionReporte.SettingsReport settings = new ImpresionReporte.SettingsReport()
                        {
                            ReportPath = ".\\Reportes\\ReportePrestamo.repx",
                            DataSource = EncPrestamo.DetPrestamo,
                            Window = window
                        };

                        List<DevExpress.XtraReports.Parameters.Parameter> parameters = new List<DevExpress.XtraReports.Parameters.Parameter>
                        {
                            new DevExpress.XtraReports.Parameters.Parameter
                            {
                                // IdPrestamo is zero-padded to eight digits, so letter A with id
                                // 42 prints as A-00000042; the ! on Fecha asserts that the
                                // response carries a date.
                                Name = "prestamo",
                                Value = $"Préstamo No.: {response.Letra}-{response.IdPrestamo:00000000}"
                            },
                            new DevExpress.XtraReports.Parameters.Parameter
                            {
                                Name = "fechaprestamo",
                                Value = $"Fecha.: {response.Fecha!.Value.Date:dd/MM/yyyy}"
                            },
                            new DevExpress.XtraReports.Parameters.Parameter
                            {
                                Name = "whatsapp",
                                Value = $"WhatsApp: 555-010-0199"
                            },
                            new DevExpress.XtraReports.Parameters.Parameter
                            {
                                Name = "nombrec",
                                Value = $"Nombre: {Persona.NombreCompleto}"
                            },
                            new DevExpress.XtraReports.Parameters.Parameter
                            {
                                Name = "tipo",
                                Value = $"Tipo: {TipoPrestamoSelected.Descripcion}"
                            }
                        };

                        ImpresionReporte.MostrarReporte(settings, 1, parameters);

                        // Reached only after a confirmed save; declining the review or the
                        // question leaves the form and the schedule as they were.
                        Cancel();
                    }
                }
            }
            catch(ValidationApiException)
            {
                throw;
            }
        }

        public async Task GetDatos()
        {
            var tipoPrestamo = await prestamoEndPonit.TipoPrestamos();
            // Assigning a new collection raises the TipoPrestamos change, so the bound list
            // refreshes.
            TipoPrestamos = tipoPrestamo.Data.ToObservableCollection();
        }

        private async Task ConsultarClientes()
        {
            await Task.Delay(1);
            var window = new ConsultaDeClientes();

            window.Instance.DesdeRegistro = Visibility.Visible;
            var modal = window.ShowDialog();

            // Only an accepted dialog changes the client; the display name is rebuilt from Nombres
            // and Apellidos.
            if (modal.GetValueOrDefault())
            {
                Persona = window.Instance.PersonaSelected;
                NombreCompleto = Persona.Nombres + " " + Persona.Apellidos;
            }
        }

        private void OnDatosPrestamosDtoChanged()
        {

        }

        public async Task GetTipoPrestamos()
        {
            
        }

        public void GetTasas()
        {
            // Counts with a decimal so each entry keeps two places in its text: 1.00M gives
            // "1.00", up to "100.00". The text uses the current culture's separator, and
            // Convert.ToDecimal in ValidaPrestamo reads it back with the same culture.
            decimal contador = 1.00M;

            while(contador <= 100)
            {
                Tasas.Add(contador.ToString());
                contador = contador + 1.00M;
            }
        }

        public void GetPlazos()
        {
            // Produces "1" through "30".
            int contador = 1;

            while (contador <= 30)
            {
                Plazos.Add(contador.ToString());
                contador = contador + 1;
            }
        }

        /// <summary>
        /// Builds a flat-interest schedule. Every instalment carries the same interest, equal to
        /// the amount times the rate, plus an equal share of the capital. A term and a loan type
        /// must already be selected; with no rate picked the rate is zero.
        /// </summary>
        public async Task ValidaPrestamo()
        {
            if(EncPrestamo.MontoPrestamo <= 0.00M)
                throw new ExceptionOdin("Monto debe ser mayor a cero.");

            if(Persona == null)
                throw new ExceptionOdin("Debe de elegir un cliente.");

            // The checks run in order, so only the first missing item is reported.
            if(TipoPrestamoSelected == null || PlazoSelected == null)
                throw new ExceptionOdin("Debe de elegir el tipo de préstamo y el plazo.");

            // Replaced before the type check, so a type whose TipoInteres is not "CO" leaves an
            // empty schedule and changes no totals.
            EncPrestamo.DetPrestamo = new List<DetPrestamo>();

            decimal calculo = 0.00M;
            decimal totalCuota = 0.00M;
            // Rate as a fraction: "5.00" becomes 0.05.
            var tasa = Convert.ToDecimal(TasaSelected) / 100.00M;
            int plazo = int.Parse(PlazoSelected);

            if (TipoPrestamoSelected.TipoInteres == "CO")
            {
                // The same interest for every instalment, always worked on the whole amount: 10000
                // at 0.05 gives 500.
                calculo = EncPrestamo.MontoPrestamo * tasa;
                if(IndCuotaFija == "S")
                {
                    // Folds the rounding into the interest: with Cuota 3000 from the previous run
                    // and CuotaFija 3100, the interest becomes 600 and the instalment 3100, while
                    // the capital share stays the same.
                    calculo += CuotaFija - Cuota;
                }
                // Example: 10000 over 4 instalments with 500 interest gives 2500 + 500 = 3000.
                totalCuota = (EncPrestamo.MontoPrestamo / plazo) + calculo;


                EncPrestamo.IdTipoPrestamo = TipoPrestamoSelected.Id;
                EncPrestamo.Letra = TipoPrestamoSelected.Letra;
                EncPrestamo.IdPersona = Persona.Idpersona;
                EncPrestamo.Tasa = tasa;
                EncPrestamo.Plazo = plazo;
                // The header totals are zeroed; the figures for each instalment live in
                // DetPrestamo.
                EncPrestamo.MontoCapital = 0.00M;
                EncPrestamo.MontoInteres = 0.00M;
                EncPrestamo.Fecha = EncPrestamo.Fecha?.ToUniversalTime();
                EncPrestamo.Usuario = Odin.Core.Global.Usuario.CodUsuario;
                EncPrestamo.Estado = true;

                for (int i = 1; i <= plazo; i++)
                {
                    // MontoCapital is the balance owed before this instalment: the first gets the
                    // full amount, and each later one takes the previous balance minus the capital
                    // share, so 10000 with a 2500 share runs 10000, 7500, 5000, 2500. Dates count
                    // from today, not from Fecha. Loan type 3 puts every instalment on 1 December
                    // of this year. Otherwise, when Fecha falls before the 15th or is empty,
                    // instalment 1 is due today and instalment i i-1 months later; from the 15th
                    // on, each is i months later.
                    DetPrestamo det = new DetPrestamo
                    {
                        IdCuota = i,
                        IdPrestamo = 0,
                        Letra = EncPrestamo.Letra,
                        MontoCapital = EncPrestamo.DetPrestamo.Sum(x => x.MontoCapital) <= 0.00M
                                            ? EncPrestamo.MontoPrestamo
                                            : EncPrestamo.DetPrestamo.Where(e => e.IdCuota == (i - 1)).Sum(x => x.MontoCapital)
                                                - (totalCuota - calculo),
                        MontoInteres = calculo,
                        Cuota = totalCuota,
                        CapitalCuota = totalCuota - calculo,
                        MontoPago = 0.00M,

                        Fecha = TipoPrestamoSelected.Id == 3
                                        ? new DateTime(DateTime.Now.Year, 12, 1).ToUniversalTime()
                                        : 
                                            (!(EncPrestamo.Fecha?.Day >= 15)
                                            ? (DateTime.Now.Date.AddMonths(i== 1 ? 0 : (i - 1)).ToUniversalTime())
                                            : DateTime.Now.Date.AddMonths(i).ToUniversalTime())
                                        ,
                        Pagada = false
                    };
                    EncPrestamo.DetPrestamo.Add(det);
                }

                // Total interest is the instalment interest times the term: 500 x 4 = 2000, giving
                // TotalAPagar 12000 on 10000.
                MontoInteres = EncPrestamo.DetPrestamo.Sum(e => e.MontoInteres);
                TotalAPagar = MontoInteres + EncPrestamo.MontoPrestamo;
                Cuota = totalCuota;
                Fecha = EncPrestamo.Fecha;
                // FechaConclusion is copied from EncPrestamo; this method does not set it.
                FechaConclusion = EncPrestamo.FechaConclusion;

                // Focus moves to the window's add-client control, but only if the window is open.
                var registroDePrestamos = System.Windows.Application.Current.Windows
                    .OfType<RegistroDePrestamos>()
                    .FirstOrDefault();

                if (registroDePrestamos != null)
                    registroDePrestamos.AgregarCliente.Focus();
                // Rounding is offered only on an unrounded run; answering yes enables txtCuotaFija
                // for the value that ValidarCuotaFijaCommand applies later.
                if(IndCuotaFija == "N")
                {
                    MessageBoxResult result = MessageBox.Show($"¿Desea cambiar las cuotas del préstamo {Cuota:N2} por una cuota redondeada?", "Pregunta",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        var window = MetodosWindow.GetWindowInstance<RegistroDePrestamos>();
                        window.txtCuotaFija.IsEnabled = true;
                        window.txtCuotaFija.Focus();
                    }
                }
            }
        }

        public async Task GenerarPrestamo()
        {
            
        }

        public async Task GenerarTablaAmortizacion()
        {
            
        }
    }

    public class SeleccionGenerica
    {
        public int Indice { get; set; }
        public string Opcion { get; set; }
    }
}
