/*
 * Backs the loan schedule window: it keeps the loan, client and loan type it was built with and
 * works out the display totals once, in the constructor. The totals reflect DetPrestamo as it
 * stood at that moment, and later changes to the loan do not update them.
 */
using Microsoft.Win32;
using Odin.Core.Entities;
using System.Linq;

namespace SybeNix.ViewModels
{
    public class TablaPrestamoViewModel : ViewModelBase
    {
        public EncPrestamo EncPrestamo { get; }
        public Persona Persona { get; }
        public TipoPrestamo TipoPrestamo { get; }

        public decimal? TotalInteres
        {
            get => _totalInteres;
            set
            {
                if (Equals(_totalInteres, value)) return;
                _totalInteres = value;
                OnPropertyChanged(nameof(TotalInteres));
            }
        }

        private decimal? _totalInteres;

        public decimal? TotalPrestamo
        {
            get => _totalPrestamo;
            set
            {
                if (Equals(_totalPrestamo, value)) return;
                _totalPrestamo = value;
                OnPropertyChanged(nameof(TotalPrestamo));
            }
        }

        private decimal? _totalPrestamo;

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


        public TablaPrestamoViewModel(EncPrestamo encPrestamo, Persona persona, TipoPrestamo tipoPrestamo)
        {
            this.EncPrestamo = encPrestamo;
            this.Persona = persona;
            this.TipoPrestamo = tipoPrestamo;
            // Sums the interest of every instalment and adds it to the amount: 2000 on 10000 gives
            // 12000. The loan, its DetPrestamo and the person must not be null.
            TotalInteres = encPrestamo.DetPrestamo.Sum(e => e.MontoInteres);
            TotalPrestamo = encPrestamo.MontoPrestamo + TotalInteres;
            NombreCompleto = persona.Nombres + " " + persona.Apellidos;
        }
    }
}
