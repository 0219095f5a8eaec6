/*
 * Backs a dialog that lets the user pick an Entidad and hands the choice back to a
 * MantOposicionViewModel. The constructor does three things in order: it creates the person
 * endpoint, loads all entities through it, and then wires the selection command. The load blocks
 * the constructor, so the list is already filled when the view binds to it. When the command runs,
 * it copies EntidadSelected into the maintenance view model and closes the EntidadView window with
 * a positive dialog result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Metodos;
using SybeNix.Utilities;
using SybeNix.Views;

namespace SybeNix.ViewModels;

public class EntidadViewModel:ViewModelBase
{
    #region ViewModels

    
    /// <summary>
    /// variables
    /// </summary>
    private List<Entidad> _entidades;
    /// <summary>
    /// Colección de las distintas entidades que tiene la aplicacion
    /// </summary>
    public List<Entidad> Entidades
    {
        get { return _entidades; }
        set
        {
            // The Equals check means assigning the same list again raises no PropertyChanged, so
            // bound controls are not refreshed for nothing.
            if (Equals(_entidades, value))
            {
                return;
            }

            _entidades = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Entidad seleccionada por el cliente
    /// </summary>
    private Entidad _entidadSelected;

    public Entidad EntidadSelected
    {
        get { return _entidadSelected; }
        set
        {
            if (Equals(_entidadSelected, value))
            {
                return;
            }

            _entidadSelected = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// EndPoint de persona
    /// </summary>
    private IPersonaEndPoint _personaEndPoint;

    public IPersonaEndPoint PersonaEndPoint
    {
        get { return _personaEndPoint; }
        set
        {
            if (Equals(_personaEndPoint, value))
            {
                return;
            }

            _personaEndPoint = value;
            OnPropertyChanged();
        }
    }
    

    #endregion
    public MantOposicionViewModel MantOpsicionVm { get; }
    #region commands

    private IAsyncCommand _seleccionarEntidadCmd;

    public IAsyncCommand SeleccionarEntidadCmd
    {
        get { return _seleccionarEntidadCmd; }
        set
        {
            if (Equals(_seleccionarEntidadCmd, value))
            {
                return;
            }

            _seleccionarEntidadCmd = value;
            OnPropertyChanged();
        }
    }

    #endregion
    
    public EntidadViewModel(MantOposicionViewModel MantOpsicionVm)
    {
        
        PersonaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
        // Wait blocks the caller until GetEntidades finishes, so Entidades holds response.Data
        // before the constructor returns.
        Task.Run(async () =>
        {
            var response= await PersonaEndPoint.GetEntidades();
            Entidades = response.Data;
        }).Wait();
        this.MantOpsicionVm=MantOpsicionVm;
        
        SeleccionarEntidadCmd = new AsyncCommand(SeleccionarEntidad);
    }

    /// <summary>
    /// Metodo que pasa la entidad seleccionada por el cliente al ViewModel de Mantenimiento de Oposiciones
    /// </summary>
    public async Task SeleccionarEntidad()
    {
        var window = MetodosWindow.GetWindowInstance<EntidadView>();
        // The choice is copied before the window closes, so the opener can read it once the dialog
        // returns. It is null if nothing was selected.
        MantOpsicionVm.EntidadSelected = EntidadSelected;
        // A true DialogResult tells the code that opened the window with ShowDialog that an entity
        // was confirmed.
        window.DialogResult = true;
        window.Close();
        
    }
}
