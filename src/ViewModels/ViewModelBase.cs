/*
 * Base class for the view models. It raises property change notifications and holds the display
 * state they share: a message, message queues, an icon and a form name. Every setter here skips
 * the notification when the new value equals the old one. Subclasses follow the same pattern and
 * call OnPropertyChanged with nameof. The class also offers a command that moves keyboard focus to
 * the next control.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using Odin.Core.Entities;
using SybeNix.Utilities;


namespace SybeNix.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised only through OnPropertyChanged; WPF bindings subscribe to it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region PublicFields

        private string _Msj;

        public string Msj
        {
            get { return _Msj; }
            set
            {
                // Ordinal comparison skips the notification only for character-identical strings,
                // so "a" to "A" still raises it.
                if (string.Equals(_Msj, value, StringComparison.Ordinal)) return;
                _Msj = value;
                OnPropertyChanged(nameof(Msj));
            }
        }

        private string _MessageQueue;

        public string MessageQueue
        {
            get { return _MessageQueue; }
            set
            {
                if (string.Equals(_MessageQueue, value, StringComparison.Ordinal)) return;
                _MessageQueue = value;
                // The hook runs before the change notification, so whatever it does is finished
                // before bindings refresh.
                OnMessageQueueChanged();
                OnPropertyChanged(nameof(MessageQueue));
            }
        }

        private string _ErrorMessageQueue;

        public string ErrorMessageQueue
        {
            get { return _ErrorMessageQueue; }
            set
            {
                if (string.Equals(_ErrorMessageQueue, value, StringComparison.Ordinal)) return;
                _ErrorMessageQueue = value;
                OnPropertyChanged(nameof(ErrorMessageQueue));
            }
        }

        private PackIcon _packIcon;

        public PackIcon packIcon
        {
            get { return _packIcon; }
            set
            {
                if (Equals(_packIcon, value)) return;
                _packIcon = value;
                OnPropertyChanged(nameof(packIcon));
            }
        }

        private string _NombreFormulario;

        public string NombreFormulario
        {
            get { return _NombreFormulario; }
            set
            {
                if (string.Equals(_NombreFormulario, value, StringComparison.Ordinal)) return;
                _NombreFormulario = value;
                OnPropertyChanged(nameof(NombreFormulario));
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand whose second argument is null.
        /// </summary>
        public ICommand SkipToNextControlCommand
        {
            get
            {
                return new RelayCommand(SkipToNextControl, null);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves focus from the focused element to the next one in tab order. If nothing is
        /// focused, or the focused element is not a UIElement, the as-cast gives null and nothing
        /// happens; the parameter is ignored.
        /// </summary>
        private void SkipToNextControl(object parameter)
        {
            (Keyboard.FocusedElement as UIElement)
                ?.MoveFocus(
                    new TraversalRequest(
                        FocusNavigationDirection.Next));
        }

        private void OnMessageQueueChanged()
        {
        }

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the calling member's name. With no
        /// subscribers, the null-conditional makes this a no-op.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
