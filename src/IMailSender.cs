/*
 * Contract for senders addressed one recipient at a time, with a total count set beforehand.
 */
using System.Net.Mail;

namespace BRAVONO.MassMail.MailSenders
{
    public interface IMailSender
    {
        int TotalAddresses { get; set; }

        void Send(string to);

        void Send(MailAddress to);
    }
}
