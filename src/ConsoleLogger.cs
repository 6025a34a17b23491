/*
 * Writes each log message as one line on standard output, implementing ILogger.
 */
using System;
using BRAVONO.MassMail.Providers;

namespace BRAVONO.MassMail
{
    public class ConsoleLogger : ILogger
    {
        public void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
