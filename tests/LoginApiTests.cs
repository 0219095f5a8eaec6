using System.Text.Json;
using Odin.Core.dto_s;
using Odin.Core.Entities;
using Refit;
using Xunit;

namespace Tests;

public class LoginApiTests
{
    [Fact]
    public async Task SignIn_AcceptsTheRightPassword_AndRefusesAWrongOneWithAValidationBody()
    {
        var personas = await Api.Personas();

        var usuario = (await personas.Login(new UserLogin { CodUsuario = "admin", Password = "admin123" })).Data;
        Assert.Equal("admin", usuario.CodUsuario);
        Assert.Null(usuario.Password);

        var error = await Assert.ThrowsAsync<ApiException>(() => personas.Login(new UserLogin { CodUsuario = "admin", Password = "otra" }));
        // App.xaml.cs reads the content as Validation.
        var validacion = JsonSerializer.Deserialize<Validation>(error.Content, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        Assert.Equal("Usuario o contraseña incorrectos.", validacion.Message);
        // The exact type is compared, so a subclass of ApiException would fail this check.
        Assert.Equal(typeof(ApiException), error.GetType());
    }
}
