/*
 * Stand-in for the MaterialDesignThemes package, which no registry here serves: PackIcon, the
 * icon control ViewModelBase holds, as a plain control.
 */
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class PackIcon : Control
    {
    }
}
