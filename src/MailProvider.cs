/*
 * Holds one mail message built from sender, subject and body, and records whether it has been
 * built.
 */
using System.Net.Mail;

namespace BRAVONO.MassMail.Providers
{
    public class MailProvider
    {
        public bool Initialized { get; private set; }

        public MailMessage PreparedMessage { get; private set; }

        public void Prepare(string from, string subject, string body)
        {
            PreparedMessage = new MailMessage { From = new MailAddress(from), Subject = subject, Body = body };
            // Set only after the message is built, so an invalid from address makes MailAddress
            // throw and leaves this flag unchanged.
            Initialized = true;
        }
    }
}
