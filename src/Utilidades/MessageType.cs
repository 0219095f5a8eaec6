/*
 * The kinds of message a screen shows, and the colours that stand for them.
 */
namespace SybeNix.Utilidades
{
    public enum MsjTypeColor
    {
        Error,
        Info,
        Success,
        Warning
    }

    public enum MessageType
    {
        Error,
        Info,
        Success,
        Warning
    }
}
