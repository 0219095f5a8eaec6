/*
 * Stand-in for the MaterialDesignThemes package, which no registry here serves: PackIcon, the
 * icon control ViewModelBase holds, as a plain control with its Kind.
 */
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class PackIcon : Control
    {
        public string Kind { get; set; }
    }
}
