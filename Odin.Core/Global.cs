/*
 * The signed-in user of this process: unset until the sign-in sets it.
 */
namespace Odin.Core.Global
{
    public static class Usuario
    {
        public static string CodUsuario { get; set; }
    }
}
