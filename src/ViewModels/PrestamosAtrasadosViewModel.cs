/*
 * Loads the overdue loan instalments up to a cutoff date and exposes them to a view along with
 * their count and total outstanding amount. The constructor sets up the loan endpoint, an empty
 * list, today's date as the cutoff and a search command. Both BuscarCmd and GetDatos run the same
 * search. Each search sends a filter to the endpoint, replaces the list with the sorted result and
 * then recomputes both totals from that new list.
 */
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.dto_s;
using Odin.Core.Filters;
using Odin.Core.Metodos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using Odin.Core.endpoints;
using System.Collections.ObjectModel;

namespace SybeNix.ViewModels
{
    public class PrestamosAtrasadosViewModel : ViewModelBase
    {
        private IPrestamoEndPonit _PrestamoEndPonit;
        private ObservableCollection<CobroMesDto> _CuotasAtrasadas;
        private DateTime _FechaCorte;
        private IAsyncCommand _BuscarCmd;
        private decimal _MontoTotalAtrasado;
        private int _CantidadCuotasAtrasadas;

        public IPrestamoEndPonit PrestamoEndPonit
        {
            get { return _PrestamoEndPonit; }
            set
            {
                // Each setter returns early when the value is unchanged, so assigning the same
                // instance or value raises no PropertyChanged.
                if (Equals(_PrestamoEndPonit, value))
                    return;

                _PrestamoEndPonit = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<CobroMesDto> CuotasAtrasadas
        {
            get { return _CuotasAtrasadas; }
            set
            {
                if (Equals(_CuotasAtrasadas, value))
                    return;

                _CuotasAtrasadas = value;
                OnPropertyChanged();
            }
        }

        public DateTime FechaCorte
        {
            get { return _FechaCorte; }
            set
            {
                if (DateTime.Equals(_FechaCorte, value))
                    return;

                _FechaCorte = value;
                OnPropertyChanged();
            }
        }

        public IAsyncCommand BuscarCmd
        {
            get { return _BuscarCmd; }
            set
            {
                if (Equals(_BuscarCmd, value))
                    return;

                _BuscarCmd = value;
                OnPropertyChanged();
            }
        }

        public decimal MontoTotalAtrasado
        {
            get { return _MontoTotalAtrasado; }
            set
            {
                if (decimal.Equals(_MontoTotalAtrasado, value))
                    return;

                _MontoTotalAtrasado = value;
                OnPropertyChanged();
            }
        }

        public int CantidadCuotasAtrasadas
        {
            get { return _CantidadCuotasAtrasadas; }
            set
            {
                if (_CantidadCuotasAtrasadas == value)
                    return;

                _CantidadCuotasAtrasadas = value;
                OnPropertyChanged();
            }
        }

        public PrestamosAtrasadosViewModel()
        {
            PrestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            CuotasAtrasadas = new ObservableCollection<CobroMesDto>();
            // The cutoff starts at today's midnight, because Date drops the time part.
            FechaCorte = DateTime.Now.Date;

            // The command only forwards to the private search, so it behaves the same as GetDatos.
            BuscarCmd = new AsyncCommand(async () => await BuscarCuotasAtrasadas());
        }

        public async Task GetDatos()
        {
            await BuscarCuotasAtrasadas();
        }

        private async Task BuscarCuotasAtrasadas()
        {
            // The filter asks only for instalments in arrears as of the cutoff date and leaves the
            // opposition and loan-type criteria null.
            var filter = new CuotaACobrarFilter
            {
                ConOposicion = null,
                EnAtraso = true,
                IdTipoPrestamo = null,
                Fecha = FechaCorte.Date
            };

            var result = await PrestamoEndPonit.GetCuotasACobrar(filter);
            // A null Data becomes an empty list, so the count and total both end up 0 instead of
            // failing.
            var lista = result.Data ?? new List<CobroMesDto>();

            // A new collection is assigned instead of filling the old one, so the view learns of
            // the change through the property's setter. Rows are ordered oldest instalment first,
            // with loan number breaking ties.
            CuotasAtrasadas = lista
                .OrderBy(e => e.FechaCuota)
                .ThenBy(e => e.PrestamoNo)
                .ToObservableCollection();

            CantidadCuotasAtrasadas = CuotasAtrasadas.Count;
            // Each row adds only its unpaid remainder. For example, an instalment of 500 with 200
            // paid adds 300.
            MontoTotalAtrasado = CuotasAtrasadas.Sum(e => e.MontoCuota - e.MontoPagado);
        }
    }
}
