using System.Windows;

namespace SybeNix.Views
{
    public partial class RegistroDePrestamos : Window
    {

    }
}
