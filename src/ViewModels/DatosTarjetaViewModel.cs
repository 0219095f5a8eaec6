/*
 * Declares DatosTarjetaViewModel, a ViewModelBase subclass with only an empty constructor.
 */
namespace SybeNix.ViewModels
{
    public class DatosTarjetaViewModel : ViewModelBase
    {
        public DatosTarjetaViewModel()
        {
        
        }
    }
}
