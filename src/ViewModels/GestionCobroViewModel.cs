/*
 * Drives a collection-management screen: it loads installments due from the loan API, lets the
 * user pick one to prefill a payment-commitment form, sends that form as a new collection action
 * and lists recorded actions that match a set of filters. Picking an installment through
 * CuotaSeleccionada splits its PrestamoNo into the letter and loan-id filters and computes the
 * amount still owed, so both the action search and the registration depend on that selection. Each
 * command wraps a private async method that catches its own exceptions and shows them in a
 * MessageBox rather than letting them propagate. After a successful registration the action list
 * is reloaded with the current filters and only then is the form cleared.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.Dtos;
using Odin.Core.endpoints;
using Odin.Core.Filters;
using Odin.Core.Metodos;
using Odin.Core.dto_s;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.ViewModels
{
    /// <summary>
    /// Lists are replaced with new collections after each search rather than filled in place, so
    /// the setters' change notifications are what refresh bound controls.
    /// </summary>
    public class GestionCobroViewModel : ViewModelBase
    {
        #region ----PROPERTIES
        /// <summary>
        /// Backing field for CuotaSeleccionada; registration reads the installment through the
        /// property and refuses to run while it is null.
        /// </summary>
        private CobroMesDto _cuotaSeleccionada;
        private IPrestamoEndPonit _PrestamoEndPoint;
        /// <summary>
        /// Loan API client created in the constructor; both searches and the registration call go
        /// through it, so replacing it redirects all three.
        /// </summary>
        public IPrestamoEndPonit PrestamoEndPoint
        {
            get { return _PrestamoEndPoint; }
            set
            {
                if (Equals(_PrestamoEndPoint, value))
                    return;

                _PrestamoEndPoint = value;
                OnPropertyChanged(nameof(PrestamoEndPoint));
            }
        }

        private ObservableCollection<CobroMesDto> _CuotasPendientes;
        public ObservableCollection<CobroMesDto> CuotasPendientes
        {
            get { return _CuotasPendientes; }
            set
            {
                if (Equals(_CuotasPendientes, value))
                    return;

                _CuotasPendientes = value;
                OnPropertyChanged(nameof(CuotasPendientes));
            }
        }

        private ObservableCollection<GestionCobroDto> _GestionesCobro;
        public ObservableCollection<GestionCobroDto> GestionesCobro
        {
            get { return _GestionesCobro; }
            set
            {
                if (Equals(_GestionesCobro, value))
                    return;

                _GestionesCobro = value;
                OnPropertyChanged(nameof(GestionesCobro));
            }
        }

        private GestionCobroDto _GestionCobroDtoSelected;
        public GestionCobroDto GestionCobroDtoSelected
        {
            get { return _GestionCobroDtoSelected; }
            set
            {
                if (Equals(_GestionCobroDtoSelected, value))
                    return;

                _GestionCobroDtoSelected = value;
                OnPropertyChanged(nameof(GestionCobroDtoSelected));
            }
        }

        /// <summary>
        /// Setting a non-null installment also overwrites the filters and the form fields below;
        /// setting null leaves them as they were.
        /// </summary>
        public CobroMesDto CuotaSeleccionada
        {
            get => _cuotaSeleccionada;
            set
            {
                if (Equals(_cuotaSeleccionada, value)) return;
                _cuotaSeleccionada = value;
                OnPropertyChanged(nameof(CuotaSeleccionada));

                if (_cuotaSeleccionada != null)
                {
                    // PrestamoNo is split on '-', with the last part taken as loan id and the
                    // first as letter; for "A-125" that gives "A" and "125", and a value with no
                    // dash puts the whole string in both filters.
                    IdPrestamoFiltro = _cuotaSeleccionada.PrestamoNo?.Split('-').LastOrDefault();
                    LetraFiltro = _cuotaSeleccionada.PrestamoNo?.Split('-').FirstOrDefault();
                    IdCuotaFiltro = _cuotaSeleccionada.CuotaNo.ToString();

                    // Amount still owed, rounded to two places: 1500.00 due with 1000.456 paid
                    // gives 499.544, shown as 499.54; a fully paid or overpaid installment gives
                    // 0.
                    var pendiente = _cuotaSeleccionada.MontoCuota - _cuotaSeleccionada.MontoPagado;
                    MontoCompromiso = pendiente > 0 ? Math.Round(pendiente, 2) : 0m;
                    // Each new selection resets the commitment date to today, dropping any date
                    // already entered.
                    FechaCompromisoPago = DateTime.Now.Date;
                }
            }
        }
        private DateTime _FechaCorte;
        /// <summary>
        /// Cutoff date sent as Fecha in the installment search; its time part is dropped before
        /// sending.
        /// </summary>
        public DateTime FechaCorte
        {
            get { return _FechaCorte; }
            set
            {
                if (DateTime.Equals(_FechaCorte, value))
                    return;

                _FechaCorte = value;
                OnPropertyChanged(nameof(FechaCorte));
            }
        }

        /// <summary>
        /// Sent as EnAtraso in the installment search; starts as true.
        /// </summary>
        private bool _SoloAtraso = true;
        public bool SoloAtraso
        {
            get { return _SoloAtraso; }
            set
            {
                if (_SoloAtraso == value)
                    return;

                _SoloAtraso = value;
                OnPropertyChanged(nameof(SoloAtraso));
            }
        }

        /// <summary>
        /// Registration rejects default(DateTime), so this must hold a real date; the constructor
        /// and the clearing step set it to today.
        /// </summary>
        private DateTime _FechaCompromisoPago;
        public DateTime FechaCompromisoPago
        {
            get { return _FechaCompromisoPago; }
            set
            {
                if (DateTime.Equals(_FechaCompromisoPago, value))
                    return;

                _FechaCompromisoPago = value;
                OnPropertyChanged(nameof(FechaCompromisoPago));
            }
        }

        /// <summary>
        /// Optional: null after clearing and sent as null, since registration does not check it.
        /// </summary>
        private decimal? _MontoCompromiso;
        public decimal? MontoCompromiso
        {
            get { return _MontoCompromiso; }
            set
            {
                if (Nullable.Equals(_MontoCompromiso, value))
                    return;

                _MontoCompromiso = value;
                OnPropertyChanged(nameof(MontoCompromiso));
            }
        }

        private string _CanalContacto;
        public string CanalContacto
        {
            get { return _CanalContacto; }
            set
            {
                if (string.Equals(_CanalContacto, value, StringComparison.Ordinal))
                    return;

                _CanalContacto = value;
                OnPropertyChanged(nameof(CanalContacto));
            }
        }

        private string _TelefonoContacto;
        public string TelefonoContacto
        {
            get { return _TelefonoContacto; }
            set
            {
                if (string.Equals(_TelefonoContacto, value, StringComparison.Ordinal))
                    return;

                _TelefonoContacto = value;
                OnPropertyChanged(nameof(TelefonoContacto));
            }
        }

        private string _Resultado;
        public string Resultado
        {
            get { return _Resultado; }
            set
            {
                if (string.Equals(_Resultado, value, StringComparison.Ordinal))
                    return;

                _Resultado = value;
                OnPropertyChanged(nameof(Resultado));
            }
        }

        private string _Observacion;
        public string Observacion
        {
            get { return _Observacion; }
            set
            {
                if (string.Equals(_Observacion, value, StringComparison.Ordinal))
                    return;

                _Observacion = value;
                OnPropertyChanged(nameof(Observacion));
            }
        }

        /// <summary>
        /// Choices for Resultado; the first entry is the default used by the constructor and by
        /// LimpiarGestion.
        /// </summary>
        private List<string> _ResultadosGestion;
        public List<string> ResultadosGestion
        {
            get { return _ResultadosGestion; }
            set
            {
                if (Equals(_ResultadosGestion, value))
                    return;

                _ResultadosGestion = value;
                OnPropertyChanged(nameof(ResultadosGestion));
            }
        }

        /// <summary>
        /// Starts one month before today; sent as-is to the action search, so null leaves that
        /// bound unset in the filter.
        /// </summary>
        private DateTime? _DesdeFiltro;
        public DateTime? DesdeFiltro
        {
            get { return _DesdeFiltro; }
            set
            {
                if (Equals(_DesdeFiltro, value))
                    return;

                _DesdeFiltro = value;
                OnPropertyChanged(nameof(DesdeFiltro));
            }
        }

        private DateTime? _HastaFiltro;
        public DateTime? HastaFiltro
        {
            get { return _HastaFiltro; }
            set
            {
                if (Equals(_HastaFiltro, value))
                    return;

                _HastaFiltro = value;
                OnPropertyChanged(nameof(HastaFiltro));
            }
        }

        /// <summary>
        /// Free text; the action search sends it only when it parses as an integer.
        /// </summary>
        private string _IdPrestamoFiltro;
        public string IdPrestamoFiltro
        {
            get { return _IdPrestamoFiltro; }
            set
            {
                if (string.Equals(_IdPrestamoFiltro, value, StringComparison.Ordinal))
                    return;

                _IdPrestamoFiltro = value;
                OnPropertyChanged(nameof(IdPrestamoFiltro));
            }
        }

        /// <summary>
        /// Sent to the action search exactly as typed, with no parsing or trimming.
        /// </summary>
        private string _LetraFiltro;
        public string LetraFiltro
        {
            get { return _LetraFiltro; }
            set
            {
                if (string.Equals(_LetraFiltro, value, StringComparison.Ordinal))
                    return;

                _LetraFiltro = value;
                OnPropertyChanged(nameof(LetraFiltro));
            }
        }

        private string _IdCuotaFiltro;
        public string IdCuotaFiltro
        {
            get { return _IdCuotaFiltro; }
            set
            {
                if (string.Equals(_IdCuotaFiltro, value, StringComparison.Ordinal))
                    return;

                _IdCuotaFiltro = value;
                OnPropertyChanged(nameof(IdCuotaFiltro));
            }
        }

        /// <summary>
        /// Sent as SoloActivos in the action search; starts as true.
        /// </summary>
        private bool _SoloActivos = true;
        public bool SoloActivos
        {
            get { return _SoloActivos; }
            set
            {
                if (_SoloActivos == value)
                    return;

                _SoloActivos = value;
                OnPropertyChanged(nameof(SoloActivos));
            }
        }

        private IAsyncCommand _BuscarCuotasCmd;
        public IAsyncCommand BuscarCuotasCmd
        {
            get { return _BuscarCuotasCmd; }
            set
            {
                if (Equals(_BuscarCuotasCmd, value))
                    return;

                _BuscarCuotasCmd = value;
                OnPropertyChanged(nameof(BuscarCuotasCmd));
            }
        }

        private IAsyncCommand _RegistrarGestionCmd;
        public IAsyncCommand RegistrarGestionCmd
        {
            get { return _RegistrarGestionCmd; }
            set
            {
                if (Equals(_RegistrarGestionCmd, value))
                    return;

                _RegistrarGestionCmd = value;
                OnPropertyChanged(nameof(RegistrarGestionCmd));
            }
        }

        private IAsyncCommand _BuscarGestionesCmd;
        public IAsyncCommand BuscarGestionesCmd
        {
            get { return _BuscarGestionesCmd; }
            set
            {
                if (Equals(_BuscarGestionesCmd, value))
                    return;

                _BuscarGestionesCmd = value;
                OnPropertyChanged(nameof(BuscarGestionesCmd));
            }
        }

        private IAsyncCommand _LimpiarGestionCmd;
        public IAsyncCommand LimpiarGestionCmd
        {
            get { return _LimpiarGestionCmd; }
            set
            {
                if (Equals(_LimpiarGestionCmd, value))
                    return;

                _LimpiarGestionCmd = value;
                OnPropertyChanged(nameof(LimpiarGestionCmd));
            }
        }
        #endregion

        #region ----CONSTRUCTOR
        /// <summary>
        /// The order matters: ResultadosGestion must be filled before Resultado takes its first
        /// entry, since First throws on an empty list.
        /// </summary>
        public GestionCobroViewModel()
        {
            // Resolves the loan API client through the shared helper; every later call depends on
            // it.
            PrestamoEndPoint = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            CuotasPendientes = new ObservableCollection<CobroMesDto>();
            GestionesCobro = new ObservableCollection<GestionCobroDto>();
            FechaCorte = DateTime.Now.Date;
            FechaCompromisoPago = DateTime.Now.Date;
            SoloAtraso = true;
            SoloActivos = true;
            // AddMonths clamps to the end of a shorter month, so the 31st of a month that follows
            // a 30-day month gives the 30th.
            DesdeFiltro = DateTime.Now.Date.AddMonths(-1);
            HastaFiltro = DateTime.Now.Date;

            ResultadosGestion = new List<string>
            {
                "COMPROMISO",
                "NO CONTACTADO",
                "REPROGRAMADO",
                "PAGO REALIZADO",
                "NEGOCIACION"
            };
            Resultado = ResultadosGestion.First();

            // Each command runs one of the private methods below; the AsyncCommand wrapper
            // supplies the async execution.
            BuscarCuotasCmd = new AsyncCommand(BuscarCuotasPendientes);
            RegistrarGestionCmd = new AsyncCommand(RegistrarGestionCobro);
            BuscarGestionesCmd = new AsyncCommand(BuscarGestionesCobro);
            LimpiarGestionCmd = new AsyncCommand(LimpiarGestion);
        }
        #endregion

        #region ----METODOS
        /// <summary>
        /// Runs the installment search and then the action search; each catches its own errors, so
        /// a failed first search still lets the second one run.
        /// </summary>
        public async Task GetDatos()
        {
            await BuscarCuotasPendientes();
            await BuscarGestionesCobro();
        }

        private async Task BuscarCuotasPendientes()
        {
            try
            {
                // Only the arrears flag and the cutoff date come from the screen; ConOposicion and
                // IdTipoPrestamo are always sent as null.
                var filtro = new CuotaACobrarFilter
                {
                    ConOposicion = null,
                    EnAtraso = SoloAtraso,
                    IdTipoPrestamo = null,
                    Fecha = FechaCorte.Date
                };

                // A response whose Data is null becomes an empty list, so the grid is cleared
                // rather than the call throwing.
                var cuotas = (await PrestamoEndPoint.GetCuotasACobrar(filtro)).Data ?? new List<CobroMesDto>();
                // Ordered by installment date, and by loan number within the same date.
                CuotasPendientes = new ObservableCollection<CobroMesDto>(
                    cuotas.OrderBy(e => e.FechaCuota).ThenBy(e => e.PrestamoNo)
                );
            }
            catch (Exception ex)
            {
                // On error the previous CuotasPendientes stays on screen unchanged.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Validation failures throw into the method's own catch, so each one reaches the user as
        /// an error box and nothing is sent.
        /// </summary>
        private async Task RegistrarGestionCobro()
        {
            try
            {
                if (CuotaSeleccionada == null)
                    throw new Exception("Debe seleccionar una cuota para registrar la gestion.");

                if (FechaCompromisoPago == default(DateTime))
                    throw new Exception("Debe indicar la fecha compromiso de pago.");

                if (string.IsNullOrWhiteSpace(Resultado))
                    throw new Exception("Debe indicar el resultado de la gestion.");

                // Loan number must be letter, dash, number: "A-125" gives letter "A" and id 125,
                // while "125" (one part) or "A-X" (no number) stops here with an error; this reads
                // part [1], where the selection filter reads the last part.
                var partesPrestamo = (CuotaSeleccionada.PrestamoNo ?? string.Empty).Split('-');
                if (partesPrestamo.Length < 2 || !int.TryParse(partesPrestamo[1], out var idPrestamo))
                    throw new Exception("No se pudo determinar el numero de prestamo de la cuota seleccionada.");

                // Letra and IdPrestamo come from the split above, and the user code comes from the
                // global session user.
                var item = new GestionCobroCreateDto
                {
                    IdPrestamo = idPrestamo,
                    Letra = partesPrestamo[0],
                    IdCuota = CuotaSeleccionada.CuotaNo,
                    FechaCompromisoPago = FechaCompromisoPago.Date,
                    MontoCompromiso = MontoCompromiso,
                    UsuarioRegistro = Odin.Core.Global.Usuario.CodUsuario,
                    CanalContacto = CanalContacto,
                    TelefonoContacto = TelefonoContacto,
                    Resultado = Resultado,
                    Observacion = Observacion
                };

                var oResult = await PrestamoEndPoint.RegistrarGestionCobro(item);
                // Any status other than "SUCCESS" shows the server's message and leaves the form
                // untouched, so the entered data is kept for another try.
                if (oResult.Status == "SUCCESS")
                {
                    MessageBox.Show("Gestion de cobro registrada correctamente.", "Informacion", MessageBoxButton.OK, MessageBoxImage.Information);
                    // The reload runs before clearing and uses the loan, letter and installment
                    // filters left by the selection, so the new action shows in the list.
                    await BuscarGestionesCobro();
                    await LimpiarGestion();
                }
                else
                    throw new Exception(oResult.Message ?? "No se pudo registrar la gestion de cobro.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds the filter from the screen and replaces GestionesCobro with the result; IdPersona
        /// and UsuarioRegistro are always sent as null.
        /// </summary>
        private async Task BuscarGestionesCobro()
        {
            try
            {
                int? idPrestamo = null;
                int? idCuota = null;

                // Blank or non-numeric text such as "12a" leaves the id null instead of failing
                // the search.
                if (!string.IsNullOrWhiteSpace(IdPrestamoFiltro) && int.TryParse(IdPrestamoFiltro, out var prestamo))
                    idPrestamo = prestamo;

                if (!string.IsNullOrWhiteSpace(IdCuotaFiltro) && int.TryParse(IdCuotaFiltro, out var cuota))
                    idCuota = cuota;

                var filtro = new GestionCobroFilter
                {
                    IdPrestamo = idPrestamo,
                    Letra = LetraFiltro,
                    IdCuota = idCuota,
                    IdPersona = null,
                    Desde = DesdeFiltro,
                    Hasta = HastaFiltro,
                    SoloActivos = SoloActivos,
                    UsuarioRegistro = null
                };

                // Null Data becomes an empty list; on error the catch leaves the previous list in
                // place.
                var resultados = (await PrestamoEndPoint.GetGestionesCobro(filtro)).Data ?? new List<GestionCobroDto>();
                GestionesCobro = new ObservableCollection<GestionCobroDto>(resultados);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Synchronous; it returns a completed Task so it can serve as an AsyncCommand and be
        /// awaited after registration. Only form fields are reset, so the selected installment and
        /// the filters stay.
        /// </summary>
        private Task LimpiarGestion()
        {
            FechaCompromisoPago = DateTime.Now.Date;
            MontoCompromiso = null;
            CanalContacto = string.Empty;
            TelefonoContacto = string.Empty;
            // FirstOrDefault yields null if the choice list is ever empty, instead of throwing as
            // First would.
            Resultado = ResultadosGestion.FirstOrDefault();
            Observacion = string.Empty;
            return Task.CompletedTask;
        }
        #endregion
    }
}
