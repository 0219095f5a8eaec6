/*
 * The one HttpClient every endpoint uses. Its base address is the setting ODIN_API_URL, by
 * default the API on this machine.
 */
namespace Odin.Core.HttpConfig
{
    public static class OdinHttpContext
    {
        public static HttpClient OdinHttpConfig { get; } = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("ODIN_API_URL") ?? "http://127.0.0.1:5080/")
        };
    }
}
