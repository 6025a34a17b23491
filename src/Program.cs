/*
 * Runs a mass mailing from command-line arguments: builds SMTP settings, prepares one message,
 * reads the recipients, then passes each address to a BccMailSender.
 */
using System.IO;
using BRAVONO.MassMail.MailSenders;
using BRAVONO.MassMail.Model;
using BRAVONO.MassMail.Providers;

namespace BRAVONO.MassMail
{
    public class Program
    {
        // Arguments: host, port, user name, password, from address, subject, body, recipients file (one address a line).
        public static void Main(string[] args)
        {
            // A non-numeric port makes int.Parse throw, and too few arguments throw before any
            // mail goes out.
            MailSenderSettings settings = new MailSenderSettings { Host = args[0], Port = int.Parse(args[1]), UserName = args[2], Password = args[3] };
            MailProvider mailProvider = new MailProvider();
            mailProvider.Prepare(args[4], args[5], args[6]);
            // Each line, blank ones included, becomes one address given to Send.
            string[] addresses = File.ReadAllLines(args[7]);

            IMailSender sender = new BccMailSender(settings, new ConsoleLogger(), mailProvider);
            sender.TotalAddresses = addresses.Length;
            foreach (string address in addresses)
            {
                sender.Send(address);
            }
        }
    }
}
