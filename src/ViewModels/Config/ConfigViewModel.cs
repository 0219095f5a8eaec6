/*
 * The settings window's view model: the shared display state of ViewModelBase.
 */
namespace SybeNix.ViewModels.Config
{
    public class ConfigViewModel : ViewModelBase
    {
    }
}
