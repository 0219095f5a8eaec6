/*
 * Creates a ConfigViewModel and sets it as DataContext, so the window's XAML bindings resolve
 * against that object.
 */
using MahApps.Metro.Controls;
using SybeNix.ViewModels.Config;

namespace SybeNix.Views.Config
{
    /// <summary>
    /// Interaction logic for ConfigView.xaml
    /// </summary>
    public partial class ConfigView : MetroWindow
    {
        public ConfigViewModel Instance { get; set; }
        public ConfigView()
        {
            InitializeComponent();
            Instance = new ConfigViewModel();
            DataContext = Instance;
        }
    }
}
