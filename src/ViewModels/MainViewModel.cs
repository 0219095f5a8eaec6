/*
 * The main window's view model: the shared display state of ViewModelBase, whose Msj the menu
 * sets while a screen opens.
 */
namespace SybeNix.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
    }
}
