/*
 * The notification type picker of the holds window: its view model hands the chosen type to the
 * hold being edited and closes the dialog.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels;

namespace SybeNix.Views
{
    public partial class TNotificacionView : MetroWindow
    {
        public TNotificacionViewModel Instance { get; }

        public TNotificacionView(MantOposicionViewModel mantOposicionViewModel)
        {
            InitializeComponent();
            Instance = new TNotificacionViewModel(mantOposicionViewModel);
            DataContext = Instance;
        }
    }
}
