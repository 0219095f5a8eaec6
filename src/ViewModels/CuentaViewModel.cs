using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AsyncAwaitBestPractices.MVVM;
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Metodos;
using SybeNix.Utilities;
using SybeNix.Views;

namespace SybeNix.ViewModels;

/// <summary>
/// Holds the bank accounts of the client being edited in ClienteVM. Accounts of a saved client go
/// to the API at once; a new client's stay in memory.
/// </summary>
public class CuentaViewModel : ViewModelBase
{
    #region viewmodels
    public ClientesViewModel ClienteVM { get; }
    #endregion

    #region variables
    private ObservableCollection<CuentaBanco> _cuentaBancos;

    /// <summary>
    /// Colección de todas las cuentas bancarias asociadas al cliente
    /// </summary>
    public ObservableCollection<CuentaBanco> CuentaBancos
    {
        get { return _cuentaBancos; }
        set
        {
            if (Equals(_cuentaBancos, value))
            {
                return;
            }

            _cuentaBancos = value;
            OnPropertyChanged();
        }
    }

    private CuentaBanco _cuentaBanco;

    /// <summary>
    /// Cuenta bancaria que esta en los textbox para añadir o modificar otra cuenta
    /// </summary>
    public CuentaBanco CuentaBanco
    {
        get { return _cuentaBanco; }
        set
        {
            if (Equals(_cuentaBanco, value))
            {
                return;
            }

            _cuentaBanco = value;
            OnPropertyChanged();
        }
    }

    private CuentaBanco _cuentaSelected;
    /// <summary>
    /// Cuenta seleccionada del datagrid para eliminar o modificar
    /// </summary>
    public CuentaBanco CuentaSelected
    {
        get { return _cuentaSelected; }
        set
        {
            if (Equals(_cuentaSelected, value))
            {
                return;
            }

            _cuentaSelected = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Commands
    private IAsyncCommand _agregarcuentaCmd;

    public IAsyncCommand AgregarcuentaCmd
    {
        get { return _agregarcuentaCmd; }
        set
        {
            if (Equals(_agregarcuentaCmd, value))
            {
                return;
            }

            _agregarcuentaCmd = value;
            OnPropertyChanged();
        }
    }

    private IAsyncCommand _deletecuentaCmd;
    public IAsyncCommand DeletecuentaCmd
    {
        get { return _deletecuentaCmd; }
        set
        {
            if (Equals(_deletecuentaCmd, value))
            {
                return;
            }

            _deletecuentaCmd = value;
            OnPropertyChanged();
        }
    }


    #endregion

    public CuentaViewModel(ClientesViewModel clienteVM)
    {
        ClienteVM = clienteVM;
        // The form, list and selection start as empty objects, so bindings are never null before
        // the first load.
        CuentaBanco = new CuentaBanco();
        CuentaBancos = new ObservableCollection<CuentaBanco>();
        CuentaSelected = new CuentaBanco();
        AgregarcuentaCmd = new AsyncCommand(AgregarCuenta);
        DeletecuentaCmd = new AsyncCommand(DeleteCuenta);
        // Runs after the constructor has filled ClienteVM and the commands, because the load reads
        // ClienteVM.Persona.
        GetDatos();
    }

    /// <summary>
    /// Metodo que agrega una cuenta a la persona, si es nueva hace la llamada la api para añadir en base de datos, sino solo añade en memoria para guardar mas adelante
    /// </summary>
    private async Task AgregarCuenta()
    {
        // An Idpersona above zero means the person already exists in the database. Zero or below
        // means a new person whose accounts are kept in memory.
        if (ClienteVM.Persona.Idpersona>0)
        {
            CuentaBanco.IdPersona = ClienteVM.Persona.Idpersona;
            // The list receives the account returned by the API, not the form object, so it
            // carries what the server stored.
            var response = await ClienteVM.PersonaEndPoint.InsertCuenta(CuentaBanco);
            var cuenta = response.Data;
            CuentaBancos.Add(cuenta);
        }
        else
        {
            CuentaBancos.Add(CuentaBanco);
            // Copies the list into the new person so the accounts are saved with that person
            // later.
            ClienteVM.Persona.CuentaBancos = CuentaBancos.ToList();
        }
        // A fresh object clears the form. Without it, the next entry would edit the account just
        // added.
        CuentaBanco = new CuentaBanco();
    }

    /// <summary>
    ///  Metodo que elimina una cuenta si la persona es nueva solo la elimina de la memoria, sino hace la llamada a la api para eliminarla de la base de datos
    /// </summary>
    public async Task DeleteCuenta()
    {
        if (ClienteVM.Persona.Idpersona>0)
        {
            CuentaBanco.IdPersona = ClienteVM.Persona.Idpersona;
            // Deletes the account chosen in the grid. The list is then reloaded from the API,
            // which drops the deleted row.
            await ClienteVM.PersonaEndPoint.DeleteCuenta(CuentaSelected);
            CuentaBancos.Clear();
            var response = await  ClienteVM.PersonaEndPoint.GetCuenta(ClienteVM.Persona.Idpersona);
            // Replaces the collection rather than filling it, so the setter raises the change for
            // the grid.
            CuentaBancos = response.Data;
        }
        else
        {
            CuentaBancos.Remove(CuentaSelected);
            ClienteVM.Persona.CuentaBancos = CuentaBancos.ToList();
        }
    }

    /// <summary>
    /// Metodo que obtiene las cuentas bancarias de las personas que existen en base de datos
    /// </summary>
    private void GetDatos()
    {
        CuentaBancos.Clear();
        // Blocks the constructor until the accounts arrive, so the view opens with the list
        // already filled. Task.Run keeps the awaited call off the UI thread's context while Wait
        // blocks.
        Task.Run(async () =>
        {
            var response = await ClienteVM.PersonaEndPoint.GetCuenta(ClienteVM.Persona.Idpersona);
            CuentaBancos = response.Data;
        }).Wait();
    }
}
