/*
 * Plain SMTP connection values: server host, port and login credentials, all settable.
 */
namespace BRAVONO.MassMail.Model
{
    public class MailSenderSettings
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
