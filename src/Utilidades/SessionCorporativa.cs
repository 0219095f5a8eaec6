/*
 * Keeps the branch and company ids as static, process-wide session state.
 */
namespace SybeNix.Utilidades
{
    public static class SessionCorporativa
    {
        public static int IdSucursal { get; set; }
        public static int IdEmpresa { get; set; }

    }
}
