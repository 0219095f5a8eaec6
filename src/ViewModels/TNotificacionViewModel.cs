/*
 * Loads the notification types from the person service while the view model is being built, holds
 * the user's pick, and on command hands that pick to the opposition maintenance view model it was
 * given. It then closes the dialog with a positive result. The data goes from GetTipoNotificacion
 * into TipoNotificaciones, from the user's choice into NotificacionSelected, and then into
 * MantOpsicionVm.TipoNotificacionSelected. The list is already filled when the constructor
 * returns, because the constructor waits for the service call to finish.
 */
using AsyncAwaitBestPractices.MVVM;
using MaterialDesignThemes.Wpf;
using Odin.Core.Entities;
using Odin.Core.endpoints;
using SybeNix.Utilities;
using SybeNix.Views;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Refit;



namespace SybeNix.ViewModels
{
    public class TNotificacionViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled once in the constructor from the Data of the service response; it is the set of
        /// choices shown in the dialog.
        /// </summary>
        private List<TipoNotificacion> _TipoNotificaciones;

        public List<TipoNotificacion> TipoNotificaciones
        {
            get { return _TipoNotificaciones; }
            set
            {
                if (Equals(_TipoNotificaciones, value)) return;
                _TipoNotificaciones = value;
                OnPropertyChanged(nameof(TipoNotificaciones));
            }
        }

        /// <summary>
        /// Null until the user chooses; SeleccionarTipoNotificacion passes it on as it is, so a
        /// null pick is copied as null.
        /// </summary>
        private TipoNotificacion _NotificacionSelected;

        public TipoNotificacion NotificacionSelected
        {
            get { return _NotificacionSelected; }
            set
            {
                if (Equals(_NotificacionSelected, value)) return;
                _NotificacionSelected = value;
                OnPropertyChanged(nameof(NotificacionSelected));
            }
        }

        private IPersonaEndPoint _PersonaEndPoint;

        public IPersonaEndPoint PersonaEndPoint
        {
            get { return _PersonaEndPoint; }
            set
            {
                if (Equals(_PersonaEndPoint, value)) return;
                _PersonaEndPoint = value;
                OnPropertyChanged(nameof(PersonaEndPoint));
            }
        }

        /// <summary>
        /// Read-only from outside; it is set only in the constructor and receives the chosen type.
        /// </summary>
        private MantOposicionViewModel _MantOpsicionVm;

        public MantOposicionViewModel MantOpsicionVm
        {
            get { return _MantOpsicionVm; }
        }

        private IAsyncCommand _SeleccionarNotificacionCmd;

        public IAsyncCommand SeleccionarNotificacionCmd
        {
            get { return _SeleccionarNotificacionCmd; }
            set
            {
                if (Equals(_SeleccionarNotificacionCmd, value)) return;
                _SeleccionarNotificacionCmd = value;
                OnPropertyChanged(nameof(SeleccionarNotificacionCmd));
            }
        }

        public TNotificacionViewModel(MantOposicionViewModel MantOpsicionVm)
        {
            // The client must exist before the Task.Run below, which uses it.
            PersonaEndPoint = Odin.Core.Metodos.MetodosGenerales.StartServiceApi<IPersonaEndPoint>();

            // The await runs on a thread-pool task and Wait blocks the constructor until the list
            // is assigned; a failed call surfaces from Wait as an AggregateException.
            Task.Run(async () =>
            {
                TipoNotificaciones = (await PersonaEndPoint.GetTipoNotificacion()).Data;
            }).Wait();

            this._MantOpsicionVm = MantOpsicionVm;
            SeleccionarNotificacionCmd = new AsyncCommand(SeleccionarTipoNotificacion);
        }

        public async Task SeleccionarTipoNotificacion()
        {
            // Finds the open TNotificacionView before the selection is handed over, so the same
            // window gets the result.
            var window = MetodosWindow.GetWindowInstance<TNotificacionView>();
            MantOpsicionVm.TipoNotificacionSelected = NotificacionSelected;
            await Task.Delay(100);
            // A DialogResult of true is what the opener's ShowDialog returns, telling it that a
            // type was chosen.
            window.DialogResult = true;
            window.Close();
        }
    }
}
