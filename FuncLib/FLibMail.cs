using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace FuncLib
{
    /// <summary>
    /// Contains the Mail Functions class.
    /// </summary>
    public sealed class FLibMail
    {
        #region DataVariables
        /// <summary>
        /// Recipients returns this list itself, so entries added through it skip the check in
        /// AddRecipient. Send checks every entry again for that reason.
        /// </summary>
        private readonly List<string> m_RecipientList;
        private readonly FLibProvider m_flibProvider;

        private string strServer;
        /// <summary>
        /// Gets or sets the FLibModuleMail Server.
        /// </summary>
        public string Server
        {
            get => strServer;
            set => strServer = value;
        }

        private string strUsername;
        /// <summary>
        /// Gets or sets the Username for Login.
        /// </summary>
        public string Username
        {
            get => strUsername;
            set => strUsername = value;
        }

        private string strPassword;
        /// <summary>
        /// Gets or sets the Password for Login.
        /// </summary>
        public string Password
        {
            get => strPassword;
            set => strPassword = value;
        }

        private string strSubject;
        /// <summary>
        /// Gets or sets the Subject.
        /// </summary>
        public string Subject
        {
            get => strSubject;
            set => strSubject = value;
        }

        private string strHeader;
        /// <summary>
        /// Gets or sets the Mail Header.
        /// </summary>
        public string Header
        {
            get => strHeader;
            set => strHeader = value;
        }

        private string strBody;
        /// <summary>
        /// Gets or sets the Mail Body.
        /// </summary>
        public string Body
        {
            get => strBody;
            set => strBody = value;
        }

        private string strFooter;
        /// <summary>
        /// Gets or sets the Mail Footer.
        /// </summary>
        public string Footer
        {
            get => strFooter;
            set => strFooter = value;
        }

        private string strSender;
        /// <summary>
        /// Gets or sets the Mail Sender.
        /// </summary>
        public string Sender
        {
            get => strSender;
            set => strSender = value;
        }

        private bool boIsBodyHtml;
        /// <summary>
        /// Gets or sets if the body content is html or not.
        /// </summary>
        public bool IsBodyHtml
        {
            get => boIsBodyHtml;
            set => boIsBodyHtml = value;
        }
        /// <summary>
        /// Gets the Mail Recipients.
        /// </summary>
        public List<string> Recipients => m_RecipientList;
        #endregion

        #region Methods
        /// <summary>
        /// Creates new instance of the FLibModuleMail class. 
        /// </summary>
        public FLibMail(FLibProvider flibProvider)
        {
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;
            IsBodyHtml = false;
        }

        /// <summary>
        /// Creates new instance of the FLibModuleMail class with overloaded parameter. 
        /// </summary>
        /// <param name="Server">FLibModuleMail Server.</param>
        /// <param name="Sender">Mail Sender.</param>
        public FLibMail(FLibProvider flibProvider, string Server, string Sender)
        {
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;

            this.Server = Server;
            this.Sender = Sender;

            IsBodyHtml = false;
        }

        /// <summary>
        /// Creates new instance of the FLibModuleMail class with overloaded parameter. 
        /// </summary>
        /// <param name="Server">FLibModuleMail Server.</param>
        /// <param name="Sender">Mail Sender.</param>
        /// <param name="Subject">Mail Subject.</param>
        /// <param name="Body">Mail Body.</param>
        public FLibMail(FLibProvider flibProvider, string Server, string Sender, string Subject, string Body)
        {
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;

            this.Server = Server;
            this.Sender = Sender;
            this.Subject = Subject;
            this.Body = Body;

            IsBodyHtml = false;
        }

        /// <summary>
        /// Creates new instance of the FLibModuleMail class with overloaded parameter. 
        /// </summary>
        /// <param name="Server">FLibModuleMail Server.</param>
        /// <param name="Sender">Mail Sender.</param>
        /// <param name="Subject">Mail Subject.</param>
        /// <param name="Body">Mail Body.</param>
        public FLibMail(FLibProvider flibProvider, string Server, string Username, string Password, string Sender, string Subject, string Body)
        {
            m_RecipientList = new List<string>();
            m_flibProvider = flibProvider;

            this.Server = Server;
            this.Username = Username;
            this.Password = Password;
            this.Sender = Sender;
            this.Subject = Subject;
            this.Body = Body;

            IsBodyHtml = false;
        }

        /// <summary>
        /// Adds new Mail Recipient.
        /// </summary>
        /// <param name="Recipient">Mail Recipient.</param>
        public bool AddRecipient(string Recipient)
        {
            // The method is captured before the try so the catch can pass its handle to the shared
            // logger.
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                // A failed check is thrown on purpose so it reaches the same logging path as other
                // errors. The caller gets false and the list is unchanged. Duplicates are not
                // rejected.
                if (FLibValidation.IsMailAddress(Recipient))
                {
                    m_RecipientList.Add(Recipient);
                    return true;
                }
                else
                    throw new Exception("Recipient is not a valid mailadress: " + Recipient);
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return false;
            }

        }

        /// <summary>
        /// Removes all Mail Recipients.
        /// </summary>
        public void RemoveAllRecipients()
        {
            this.m_RecipientList.Clear();
        }

        /// <summary>
        /// Removes a specific Mail Recipient.
        /// </summary>
        /// <param name="Recipient">Mail Recipient.</param>
        public void RemoveRecipient(string Recipient)
        {
            // List.Remove drops only the first entry that matches exactly, with case-sensitive
            // ordinal comparison. An absent address is ignored.
            this.m_RecipientList.Remove(Recipient);
        }

        /// <summary>
        /// Sends the Mail.
        /// </summary>
        public bool Send()
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                using SmtpClient client = new SmtpClient(this.Server);

                // Without a username accepted by IsString, the client logs in with the default
                // network credentials of the running process, and Password is ignored.
                if (FLibValidation.IsString(this.Username))
                    client.Credentials = new NetworkCredential(this.Username, this.Password);
                else
                    client.Credentials = CredentialCache.DefaultNetworkCredentials;

                MailMessage message = new MailMessage();
                // A null or malformed Sender makes MailAddress throw, so Send logs the error and
                // returns false without contacting the server.
                message.From = new MailAddress(this.Sender);
                // Entries added directly through Recipients are checked here, and invalid ones are
                // skipped without logging. If none remain, SmtpClient.Send throws and Send returns
                // false.
                foreach (string mailadress in this.m_RecipientList)
                    if (FLibValidation.IsMailAddress(mailadress))
                        message.To.Add(mailadress);

                // The body is built as Header, Body, Footer, each followed by Environment.NewLine.
                // A part IsString rejects is left out along with its line break. Header "Hi" and
                // Body "Text" with no Footer give "Hi" + NewLine + "Text" + NewLine.
                string strBodyFinal = string.Empty;

                if (FLibValidation.IsString(this.Header))
                    strBodyFinal += this.Header + Environment.NewLine;

                if (FLibValidation.IsString(this.Body))
                    strBodyFinal += this.Body + Environment.NewLine;

                if (FLibValidation.IsString(this.Footer))
                    strBodyFinal += this.Footer + Environment.NewLine;

                message.Subject = this.Subject;
                // When IsBodyHtml is true, the joining line breaks do not render as visible
                // breaks, so Header and Footer need their own HTML markup.
                message.IsBodyHtml = this.IsBodyHtml;
                message.BodyEncoding = Encoding.UTF8;
                message.Body = strBodyFinal;

                client.Send(message);
                return true;
            }
            catch (Exception e)
            {
                // Every failure, from connection to rejection by the server, ends here and is
                // reported only as false plus a log entry.
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
        #endregion
    }
}
