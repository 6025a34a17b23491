/*
 * Contract for log sinks that take one text message per call.
 */
namespace BRAVONO.MassMail.Providers
{
    public interface ILogger
    {
        void Log(string message);
    }
}
