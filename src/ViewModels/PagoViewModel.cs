/*
 * Takes a payment on the loan selected in MantPrestamoViewModel and prints a receipt. The
 * constructor starts a background load of the loan's latest data and of the amount still owed on
 * its next unpaid instalment; GetDatos and ProcesarPago both await that same task before relying
 * on EncPrestamo. ProcesarPago checks the amount, asks for confirmation, sends a PagoDto through
 * the loan endpoint and, on SUCCESS, closes PagoView, refreshes the maintenance window's loan and
 * shows the receipt report built from the response. The endpoint and the selected loan are reached
 * through MantPrestamoViewModel.PrestamoVM throughout.
 */
using AsyncAwaitBestPractices.MVVM;
using SybeNix.Utilities;
using SybeNix.Views;
using Odin.Core.Dtos;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using Odin.Core.Global;
using Odin.Core.Metodos;
using DevExpress.XtraReports.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class PagoViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Shared with the maintenance window; its PrestamoVM supplies the endpoint and
        /// EncPrestamoSelected, which must be non-null before this class is constructed.
        /// </summary>
        public MantPrestamoViewModel MantPrestamoViewModel { get; }
        /// <summary>
        /// Awaiting a finished task again is cheap and, if the task faulted, rethrows the same
        /// exception each time, so every later ProcesarPago fails the same way.
        /// </summary>
        readonly Task _cargaPrestamo;
        EncPrestamo? _encPrestamo;
        public EncPrestamo? EncPrestamo
        {
            get => _encPrestamo; set
            {
                if (Equals(_encPrestamo, value))
                {
                    return;
                }

                _encPrestamo = value;
                OnPropertyChanged();
            }
        }

        List<TipoPago>? _tipoPagos;
        public List<TipoPago>? TipoPagos
        {
            get => _tipoPagos; set
            {
                if (Equals(_tipoPagos, value))
                {
                    return;
                }

                _tipoPagos = value;
                OnPropertyChanged();
            }
        }

        TipoPago? _tipoPagoSelected;
        public TipoPago? TipoPagoSelected
        {
            get => _tipoPagoSelected; set
            {
                if (Equals(_tipoPagoSelected, value))
                {
                    return;
                }

                _tipoPagoSelected = value;
                OnPropertyChanged();
            }
        }

        Pago? _pago;
        public Pago? Pago
        {
            get => _pago; set
            {
                if (Equals(_pago, value))
                {
                    return;
                }

                _pago = value;
                OnPropertyChanged();
            }
        }

        IAsyncCommand? _procesarPagoCmd;
        public IAsyncCommand? ProcesarPagoCmd
        {
            get => _procesarPagoCmd; set
            {
                if (Equals(_procesarPagoCmd, value))
                {
                    return;
                }

                _procesarPagoCmd = value;
                OnPropertyChanged();
            }
        }

        decimal? _monto;
        public decimal? Monto
        {
            get => _monto; set
            {
                if (Equals(_monto, value))
                {
                    return;
                }

                _monto = value;
                OnPropertyChanged();
            }
        }

        string? _notaPago;
        public string? NotaPago
        {
            get => _notaPago; set
            {
                if (Equals(_notaPago, value))
                {
                    return;
                }

                _notaPago = value;
                OnPropertyChanged();
            }
        }

        decimal? _otrosCargos;
        public decimal? OtrosCargos
        {
            get => _otrosCargos; set
            {
                if (Equals(_otrosCargos, value))
                {
                    return;
                }

                _otrosCargos = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Amount left on the next unpaid instalment, written by the background load; until then it
        /// stays null.
        /// </summary>
        decimal? _cuota;
        public decimal? Cuota
        {
            get => _cuota; set
            {
                if (Equals(_cuota, value))
                {
                    return;
                }

                _cuota = value;
                OnPropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Properties are first given empty instances, so anything reading them before the load
        /// completes gets objects rather than null; EncPrestamo is replaced once the load finishes.
        /// </summary>
        public PagoViewModel(MantPrestamoViewModel mantPrestamoViewModel)
        {
            MantPrestamoViewModel = mantPrestamoViewModel;
            EncPrestamo = new();
            TipoPagos = new List<TipoPago> { };
            TipoPagoSelected = new();
            Pago = new();
            ProcesarPagoCmd = new AsyncCommand(ProcesarPago);

            // The constructor returns before this finishes, so EncPrestamo and Cuota are set later
            // from a thread-pool thread. GetDatos and ProcesarPago await the task, so its exception
            // reaches the user and no payment is sent before the loan is loaded.
            _cargaPrestamo = Task.Run(async () =>
            {
                //Optiene datos mas frescos del préstamo
                var response = await mantPrestamoViewModel.PrestamoVM.PrestamoEndPonit!
                    .GetPrestamos(new PrestamoFilter
                    {
                        IdPrestamo = mantPrestamoViewModel.PrestamoVM.EncPrestamoSelected!.IdPrestamo.ToString(),
                        Letra = mantPrestamoViewModel.PrestamoVM.EncPrestamoSelected.Letra.ToString()
                    });

                // If the filter matches more than one loan, the first is used; a match of none
                // leads to the exception below, which faults _cargaPrestamo.
                EncPrestamo = response.Data.FirstOrDefault();
                if (EncPrestamo is null)
                {
                    throw new Exception("Error obteniendo préstamo");
                }

                // The next instalment due is the unpaid one with the lowest IdCuota.
                var cuotaPorPagar = EncPrestamo!.DetPrestamo!.Where(e => e.Pagada == false)
                    .OrderBy(e => e.IdCuota)
                    .FirstOrDefault();
                if (cuotaPorPagar is null)
                {
                    throw new ExceptionOdin("Este préstamo no tiene cuotas pendientes.");
                }

                // On a partly paid instalment, the amount left is interest plus capital minus what
                // was paid. For example, 500 + 1000 - 800 = 700. If nothing has been paid, the
                // full Cuota is shown.
                Cuota = (cuotaPorPagar!.MontoPago > 0 ?
                    (
                        (cuotaPorPagar.MontoInteres + cuotaPorPagar.CapitalCuota) - cuotaPorPagar.MontoPago
                    ) : cuotaPorPagar.Cuota);
            });
        }

        /// <summary>
        /// Runs through ProcesarPagoCmd. The pay button is turned off for the whole operation, so a
        /// second click cannot send the payment twice, and is turned back on in finally on every
        /// path, including a No answer and a non-SUCCESS response.
        /// </summary>
        async Task ProcesarPago()
        {
            var instancePagoView = MetodosWindow.GetWindowInstance<PagoView>();
            try
            {
                instancePagoView.btnPagar.IsEnabled = false;
                await _cargaPrestamo;

                // Amounts at or below zero are refused here, before the question is asked.
                if (MetodosGenerales.Nvl(Pago!.Monto, 0) <= 0)
                {
                    throw new Exception("El monto debe ser mayor a cero.");
                }

                var result = MessageBox.Show(
                    $"¿Seguro que desea procesar pago tipo {TipoPagoSelected!.Descripcion}?",
                    "Pregunta",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // The type, loan keys and current user are written onto Pago only after
                    // confirmation, overwriting whatever it held, and that same Pago object is
                    // sent in the DTO.
                    Pago.IdTipoPago = TipoPagoSelected.IdTipoPago;
                    Pago.IdPrestamo = EncPrestamo!.IdPrestamo;
                    Pago.Letra = EncPrestamo.Letra;
                    Pago.Usuario = Usuario.CodUsuario;

                    var responseApi = await MantPrestamoViewModel
                        .PrestamoVM.PrestamoEndPonit!.ProcesarPago(new PagoDto
                        {
                            EncPrestamo = EncPrestamo,
                            TipoPago = TipoPagoSelected,
                            Pago = Pago,
                            NotaPago = NotaPago,
                        });
                    // Any other status shows nothing, keeps PagoView open and lets the user try
                    // again.
                    if (responseApi.Status == "SUCCESS")
                    {
                        MessageBox.Show("Pago registrado correctamente", "Información",
                        MessageBoxButton.OK, MessageBoxImage.Information);

                        //Cerrando PagoView.
                        MetodosWindow.GetWindowInstance<PagoView>().Close();

                        //Actualizando datos de préstamo y cuotas, luego imprimir
                        var windowMant = MetodosWindow.GetWindowInstance<MantPrestamoView>();
                        // The loan in the maintenance window is reloaded before the receipt is
                        // built, and that window, not the closed PagoView, is given as the
                        // report's Window.
                        await windowMant.Instance!.GetCurrentPrestamo();

                        // The file name combines the current date and time with the client's
                        // Cedula; the receipt lists the response's DetPrestamos, with its Pagos as
                        // the sub-report data.
                        ImpresionReporte.SettingsReport settingsReport = new()
                        {
                            ReportPath = @$".\Reportes\ReporteComprobante.repx",
                            Name = $"Comprobante - {DateTime.Now.ToString("ddMMyyyy hhmmss")}-{responseApi.Data!.EncPrestamo!.Persona!.Cedula}",
                            DataSource = responseApi.Data.DetPrestamos,
                            DataSourceSubReport = responseApi.Data.Pagos,
                            Window = windowMant,
                        };
                        //Datos del préstamo
                        Parameter parametroPrestamo = new()
                        {
                            Name = "prestamo",
                            Value = $"Préstamo No.: {responseApi.Data.EncPrestamo.Letra}-{responseApi.Data.EncPrestamo.IdPrestamo:00000000}"
                        };
                        // Like the loan number above, which pads IdPrestamo to eight digits (42
                        // becomes 00000042), this value is fixed text around data; Fecha must have
                        // a value or .Value throws InvalidOperationException.
                        Parameter parametrofecha = new()
                        {
                            Name = "fechaprestamo",
                            Value = $"Fecha.: {responseApi.Data.EncPrestamo.Fecha!.Value.Date.ToString("dd/MM/yyyy")}"
                        };
                        // The receipt number pads the first payment's IdPago to seven digits and
                        // adds the loan type's letter, so IdPago 315 with letter A gives
                        // 0000315-A; it assumes the response holds at least one payment.
                        List<Parameter> parameters = new()
                        {
                            parametroPrestamo,
                            parametrofecha,
                            new Parameter
                            {
                                Name = "whatsapp",
                                Value = "WhatsApp: 555-010-0100"
                            },
                            new Parameter
                            {
                                Name = "nombrec",
                                Value = $"Nombre: {responseApi.Data.EncPrestamo.Persona.NombreCompleto}"
                            },
                            new Parameter
                            {
                                Name = "tipo",
                                Value = $"Tipo: {responseApi.Data.EncPrestamo.TipoPrestamo!.Descripcion}"
                            },
                            new Parameter{
                                Name = "recibono",
                                Value = $"No. Recibo: {responseApi.Data.Pagos!.FirstOrDefault()!.IdPago:0000000}-{responseApi.Data.EncPrestamo.TipoPrestamo.Letra}"
                            }
                        };
                        ImpresionReporte.MostrarReporte(settingsReport, 1, parameters);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrowing passes the error on to the command's own handling; finally still runs
                // afterwards and sets the same flag.
                instancePagoView.btnPagar.IsEnabled = true;
                throw;
            }
            finally
            {
                instancePagoView.btnPagar.IsEnabled = true;
            }
        }

        /// <summary>
        /// Loads the payment types, then waits for the loan load so the caller sees its errors,
        /// such as a loan with no pending instalments, at load time.
        /// </summary>
        public async Task GetDatos()
        {
            var response = await MantPrestamoViewModel.PrestamoVM.PrestamoEndPonit!.GetTipoPago();
            TipoPagos = response.Data;
            await _cargaPrestamo;
        }
    }

}
