/*
 * Supplies the contract form's lists of creditors, notaries and witnesses, plus the item selected
 * from each. Each list is a List of DatoLegal fetched from IPrestamoEndPonit.GetDatosLegal with a
 * one-letter code. Loading runs synchronously inside the constructor, so the lists are filled
 * before the instance is returned, or construction throws. Both witness selections draw from the
 * one Testigos list.
 */
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Filters;
using Odin.Core.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Odin.Core.Metodos;

namespace SybeNix.ViewModels
{
    public class ContratoViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts Collapsed, and nothing in this class changes it.
        /// </summary>
        private Visibility coDeudorVisibility = Visibility.Collapsed;

        public Visibility CoDeudorVisibility
        {
            get { return coDeudorVisibility; }
            set { 
                if(coDeudorVisibility == value) return;
                coDeudorVisibility = value;
                OnPropertyChanged();
            }
        }

        private List<DatoLegal> acreedores;

        public List<DatoLegal> Acreedores
        {
            get { return acreedores; }
            set { 
                if (Equals(acreedores, value)) return;
                acreedores = value;
                OnPropertyChanged();
            }
        }
        private List<DatoLegal> notarios;

        public List<DatoLegal> Notarios
        {
            get { return notarios; }
            set { 
                if(Equals(notarios, value)) return;
                notarios = value;
                OnPropertyChanged();
            }
        }
        private List<DatoLegal> testigos;

        public List<DatoLegal> Testigos
        {
            get { return testigos; }
            set { 
                if (Equals(testigos, value)) return;
                testigos = value;
                OnPropertyChanged();
            }
        }
        private DatoLegal acreedorSelected;

        public DatoLegal AcreedorSelected
        {
            get { return acreedorSelected; }
            set { 
                if (Equals(acreedorSelected, value)) return;
                acreedorSelected = value;
                OnPropertyChanged();
            }
        }
        private DatoLegal notarioSelected;

        public DatoLegal NotarioSelected
        {
            get { return notarioSelected; }
            set { 
                if(Equals(notarioSelected, value)) return;
                notarioSelected = value;
                OnPropertyChanged();
            }
        }
        private DatoLegal testigo1Selected;

        public DatoLegal Testigo1Selected
        {
            get { return testigo1Selected; }
            set { 
                if (Equals(testigo1Selected, value)) return;
                testigo1Selected = value;
                OnPropertyChanged();
            }
        }
        private DatoLegal testigo2Selected;

        public DatoLegal Testigo2Selected
        {
            get { return testigo2Selected; }
            set { 
                if (Equals(testigo2Selected, value)) return;
                testigo2Selected = value;
                OnPropertyChanged();
            }
        }
        private IPrestamoEndPonit prestamoEndPonit;

        public IPrestamoEndPonit PrestamoEndPonit
        {
            get { return prestamoEndPonit; }
            set { 
                if (Equals(prestamoEndPonit, value)) return;
                prestamoEndPonit = value;
                OnPropertyChanged();
            }
        }


        public ContratoViewModel()
        {
            PrestamoEndPonit = MetodosGenerales.StartServiceApi<IPrestamoEndPonit>();
            // These empty lists are replaced by LlelaDatos before the constructor returns.
            Acreedores = new List<DatoLegal>();
            Notarios = new List<DatoLegal>();
            Testigos = new List<DatoLegal>();
            // Task.Run runs the awaits on the thread pool, so their continuations never need the
            // calling thread that Wait blocks. A failed request surfaces from Wait wrapped in
            // AggregateException, and the constructor then throws.
            Task.Run(async () => { await LlelaDatos(); }).Wait();
        }

        public async Task LlelaDatos()
        {
            // The three requests run one after another, each awaited before the next starts. Each
            // call's code picks the result stored in the property it is assigned to. Data is
            // assigned as returned, so a null Data leaves that list null.
            Acreedores = (await PrestamoEndPonit.GetDatosLegal("A")).Data;
            Notarios = (await PrestamoEndPonit.GetDatosLegal("N")).Data;
            Testigos = (await PrestamoEndPonit.GetDatosLegal("T")).Data;
        }
    }
}
