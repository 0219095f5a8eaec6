/*
 * What the API answers: Status ("SUCCESS" when the call did its work), a message and the data.
 */
namespace Odin.Core.Response
{
    public class Respuesta<T>
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }

    /// <summary>The answer of a call that only reports whether it was done.</summary>
    public class RespuestaPeticion
    {
        public bool EstadoPeticion { get; set; }
        public string Mensaje { get; set; }
    }
}
