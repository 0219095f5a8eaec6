/*
 * Declares a plain window whose constructor has an empty body.
 */
using System.Windows;

namespace TestDesigner
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
        }
    }
}
