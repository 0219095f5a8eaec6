/*
 * The exception for a user's mistake: the program shows its message as a warning.
 */
namespace Odin.Core.Exceptions
{
    public class ExceptionOdin : Exception
    {
        public string Title { get; }

        public ExceptionOdin(string message, Exception innerException = null, string title = null)
            : base(message, innerException)
        {
            Title = title;
        }
    }
}
