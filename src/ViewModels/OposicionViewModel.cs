/*
 * Holds the state of an opposition form: the DatosOposicion being edited, a fixed list of three
 * entities to pick from, the chosen entity and a Persona. It calls no endpoint and has no
 * commands; other code reads and writes these properties, each of which raises PropertyChanged
 * only when the new value differs under Equals.
 */
using Odin.Core.Entities;
using System.Collections.ObjectModel;

namespace SybeNix.ViewModels
{
    public class OposicionViewModel : ViewModelBase
    {
        #region Properties

        DatosOposicion? _datosOposicion;
        public DatosOposicion? DatosOposicion
        {
            get => _datosOposicion; set
            {
                if (Equals(_datosOposicion, value))
                {
                    return;
                }

                _datosOposicion = value;
                OnPropertyChanged();
            }
        }

        ObservableCollection<GenericList>? _entidades;
        public ObservableCollection<GenericList>? Entidades
        {
            get => _entidades; set
            {
                if (Equals(_entidades, value))
                {
                    return;
                }

                _entidades = value;
                OnPropertyChanged();
            }
        }

        GenericList? _entidadSelected;
        public GenericList? EntidadSelected
        {
            get => _entidadSelected; set
            {
                if (Equals(_entidadSelected, value))
                {
                    return;
                }

                _entidadSelected = value;
                OnPropertyChanged();
            }
        }

        Persona? _persona;
        public Persona? Persona
        {
            get => _persona; set
            {
                if (Equals(_persona, value))
                {
                    return;
                }

                _persona = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public OposicionViewModel()
        {
            // Starts with an empty DatosOposicion so callers can set its members without a null
            // check.
            DatosOposicion = new DatosOposicion();

            // The entity list is fixed in code with Indice 1 to 3; EntidadSelected and Persona
            // stay null until something else sets them.
            Entidades = new ObservableCollection<GenericList>
            {
                new GenericList{ Descripcion = "COOP. MAESTROS", Indice = 1 },
                new GenericList{ Descripcion = "COOP. MAIMON", Indice = 2 },
                new GenericList{ Descripcion = "COOP. NAVARRETE", Indice = 3 }
            };
        }
    }

}
