/*
 * Collects recipient addresses and sends one prepared message per batch over SMTP, with the batch
 * placed in Bcc. The constructor builds an SSL-enabled SmtpClient from the settings and takes the
 * provider's prepared message only if the provider reports it is initialized; otherwise each Send
 * only logs an error. Send(string) parses the address and passes it to Send(MailAddress). That
 * method buffers the address and, once a batch is due, fills Bcc, sends, logs each recipient and
 * empties the buffer.
 */
using System;
using System.Collections.Generic;
using BRAVONO.MassMail.Providers;
using BRAVONO.MassMail.Model;
using System.Net.Mail;
using System.Net;

namespace BRAVONO.MassMail.MailSenders
{
    public class BccMailSender : IMailSender
    {
        private SmtpClient _client;
        private MailMessage _message;
        private ILogger _logger;
        private bool _initialized;
        private List<MailAddress> _toAddresses;

        /// <summary>
        /// Counts every address passed to Send while initialized and is never reset; it is compared
        /// with TotalAddresses to detect the final batch.
        /// </summary>
        private int _givenAddresses;

        public int TotalAddresses { get; set; }

        /// <summary>
        /// Batch size: with 25 addresses and TotalAddresses set to 25, batches of 10, 10 and 5 go
        /// out.
        /// </summary>
        private int _packageSize = 10;

        public BccMailSender(MailSenderSettings settings, ILogger logger, MailProvider mailProvider)
        {
            _client = new SmtpClient(settings.Host, settings.Port);
            _client.DeliveryMethod = SmtpDeliveryMethod.Network;
            _client.EnableSsl = true;
            _client.Credentials = new NetworkCredential { UserName = settings.UserName, Password = settings.Password };

            _logger = logger;

            _initialized = mailProvider.Initialized;
            if (mailProvider.Initialized)
            {
                _message = mailProvider.PreparedMessage;
            }
            else
            {
                _message = null;
            }

            _toAddresses = new List<MailAddress>();
        }

        public void Send(string to)
        {
            MailAddress address = new MailAddress(to);
            Send(address);
        }

        public void Send(MailAddress to)
        {
            if (_initialized)
            {
                _toAddresses.Add(to);
                ++_givenAddresses;

                // A batch is sent when it holds a multiple of ten addresses or when the count given so far
                // equals TotalAddresses, so TotalAddresses must be set before the first Send for
                // the last, smaller batch to go out.
                if (_toAddresses.Count % _packageSize == 0 || _givenAddresses == TotalAddresses)
                {
                    try
                    {
                        // The same message object is reused for every batch, so the previous
                        // batch's recipients are removed first.
                        _message.To.Clear();
                        _message.Bcc.Clear();

                        foreach (MailAddress mailTo in _toAddresses)
                        {
                            _message.Bcc.Add(mailTo);
                        }

                        _client.Send(_message);

                        _logger.Log("Package was sent to: ");
                        foreach (MailAddress mailTo in _toAddresses)
                        {
                            _logger.Log("    " + mailTo.Address);
                        }

                        _toAddresses.Clear();
                    }
                    catch (Exception ex)
                    {
                        // A failed send leaves the buffer uncleared, so those addresses stay
                        // queued and go out with a later batch.
                        _logger.Log(ex.Message);
                    }
                }
            }
            else
            {
                _logger.Log("Mail is not initialized!");
            }
        }

    }
}
