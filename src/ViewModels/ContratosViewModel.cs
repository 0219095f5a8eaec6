/*
 * Empty view model: the constructor does nothing and the class adds no members to ViewModelBase.
 */
using Odin.Core.Filters;
using Odin.Core.Entities;
using Odin.Core.Response;
using SybeNix.Views;
using System.Windows;

namespace SybeNix.ViewModels
{
    public class ContratosViewModel : ViewModelBase
    {
        public ContratosViewModel()
        {
        }
    }
}
