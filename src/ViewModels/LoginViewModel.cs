/*
 * The sign-in: the user and password typed in Login, checked by the API. A successful sign-in
 * sets the signed-in user of Odin.Core.Global; a missing field or a refused password throws, and
 * the program shows the message.
 */
using Odin.Core.endpoints;
using Odin.Core.Entities;
using Odin.Core.Exceptions;
using Odin.Core.Global;
using Odin.Core.Metodos;

namespace SybeNix.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private UserLogin _userLogin;

        public UserLogin UserLogin
        {
            get { return _userLogin; }
            set
            {
                if (Equals(_userLogin, value)) return;
                _userLogin = value;
                OnPropertyChanged(nameof(UserLogin));
            }
        }

        public IPersonaEndPoint PersonaEndPoint { get; }

        public LoginViewModel()
        {
            UserLogin = new UserLogin();
            PersonaEndPoint = MetodosGenerales.StartServiceApi<IPersonaEndPoint>();
        }

        public async Task IniciarSesion()
        {
            if (string.IsNullOrWhiteSpace(UserLogin.CodUsuario) || string.IsNullOrEmpty(UserLogin.Password))
                throw new ExceptionOdin("Debe de completar el usuario y la contraseña.");

            var respuesta = await PersonaEndPoint.Login(UserLogin);
            Usuario.CodUsuario = respuesta.Data.CodUsuario;
        }
    }
}
