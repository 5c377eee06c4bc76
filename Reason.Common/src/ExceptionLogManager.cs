using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Mail;
using System.Diagnostics;

namespace Reason.Common
{
   
    /// <summary>
    /// Helper that contains methods to log exceptions, messages, etc.  It is also used to send this information via
    /// email. Singleton can use this class by calling the 
    /// ExceptionLogManager.Instance.LogXYZ(_userMessage, _logMessage) method.
    /// </summary>
    public class ExceptionLogManager
    {
        #region Private - methods, members, etc.

        /// <summary>
        /// Created eagerly when the type is first used; with the private constructor below, this is
        /// the only instance.
        /// </summary>
        private static readonly ExceptionLogManager _instance = new ExceptionLogManager();

        private ExceptionLogManager()
        {
        }
        #endregion

        #region Public - interface,  constructors, destructors, etc.

        /// <summary>
        /// Gets an instance of this ExceptionLogManager.
        /// </summary>
        public static ExceptionLogManager Instance => _instance;

        /// <summary>
        /// Logs a critical message.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="category">Message category.</param>
        public void LogCritical(string message, string category)
        {
            // Single-category overloads wrap the category in a one-element list and pass it on.
            LogCritical(message, new List<string> { category });
        }

        /// <summary>
        /// Logs a critical message.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        public void LogCritical(string message, List<string> categories)
        {
            LogMessage(message, categories, TraceEventType.Critical);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="ex">Exception.</param>
        /// <param name="category">Message category.</param>
        /// <returns>Error message.</returns>
        public string LogError(Exception ex, string category)
        {
            // The whole exception chain is flattened into one string, returned so the caller can
            // show the same text that was logged.
            string errorMessage = GetErrorList(ex);
            LogError(errorMessage, category);
            return errorMessage;
        }

        /// <summary>
        /// Gets list of errors.
        /// </summary>
        /// <param name="ex">Exception.</param>
        /// <returns>Message.</returns>
        private string GetErrorList(Exception ex)
        {
            if (ex == null)
            {
                return string.Empty;
            }
            // Recursion ends at a null inner exception, which adds nothing. An outer "A" wrapping
            // "B" gives "A : <stack of A>B : <stack of B>", with no separator between levels.
            return $"{ex.Message} : {ex.StackTrace}{GetErrorList(ex.InnerException)}";
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="category">Message category.</param>
        public void LogError(string message, string category)
        {
            LogError(message, new List<string> { category });
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        public void LogError(string message, List<string> categories)
        {
            LogMessage(message, categories, TraceEventType.Error);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="category">Message category.</param>
        public void LogWarning(string message, string category)
        {
            LogWarning(message, new List<string> { category });
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        public void LogWarning(string message, List<string> categories)
        {
            LogMessage(message, categories, TraceEventType.Warning);
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="category">Message category.</param>
        public void LogInformation(string message, string category)
        {
            LogInformation(message, new List<string> { category });
        }

        /// <summary>
        /// Logs an information.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        public void LogInformation(string message, List<string> categories)
        {
            LogMessage(message, categories, TraceEventType.Information);
        }

        /// <summary>
        /// Logs an verbose message.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="category">Message category.</param>
        public void LogVerbose(string message, string category)
        {
            LogVerbose(message, new List<string> { category });
        }

        /// <summary>
        /// Logs an verbose message.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        public void LogVerbose(string message, List<string> categories)
        {
            LogMessage(message, categories, TraceEventType.Verbose);
        }

        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="categories">Message categories.</param>
        /// <param name="type">Message type.</param>
        private void LogMessage(string message, List<string> categories, TraceEventType type)
        {
                try
                {
                    // Opens the log in the application data folder in append mode, creating it if
                    // absent. The writer is disposed at the end of the using block.
                    using (StreamWriter w = File.AppendText($"{ApplicationConfiguration.ApplicationDataFolder}\\{Constants.ApplicationName}.log"))
                    {
                        // Splitting on '\r' and '\n' separately leaves an empty entry inside every
                        // "\r\n". The length check skips these, so each real line gets its own
                        // timestamped entry.
                        string[] lines = message.Split(new char[] { '\r', '\n' });

                        foreach (string line in lines)
                        {
                            if (line.Length > 0)
                            {
                                Log(line, w);
                            }
                        }
                        w.Close();
                    }
                }
                catch(Exception ex)
                {
                    // Any failure here, including a null message, goes only to the console, so
                    // logging never throws back into the caller.
                    Console.WriteLine(ex.ToString());
                }
        }

        /// <summary>
        /// Logs messages.
        /// </summary>
        /// <param name="logMessage">Message string.</param>
        /// <param name="w">Text writer.</param>
        private void Log(string logMessage, TextWriter w)
        {
            // Each line starts with the long time and then the short date, both in the current
            // culture. Flushing per line keeps earlier lines even if a later write fails.
            w.WriteLine("{0} {1}: {2}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToShortDateString(), logMessage);
            w.Flush();
        }

        /// <summary>
        /// Logs message as email.
        /// </summary>
        /// <param name="mailMessage">Mail message.</param>
        public void LogMessageAsEMailAsynchrounously(MailMessage mailMessage)
        {
            // A null message or a null body is logged as an error and nothing is sent.
            if (mailMessage == null || mailMessage.Body == null)
            {
                LogError("Required parameter MailMessage is either null or is missing the body text, there is nothing we can do to send the message", GetType().FullName);
                return;
            }

            // The body is written to the log before sending, so it is kept even if delivery fails.
            LogError("Sending this message via email: " + mailMessage.Body, GetType().FullName);

            //  http://msdn.microsoft.com/en-us/library/system.net.mail.smtpclient.sendcompleted.aspx
            SmtpClient smtpClient = new SmtpClient();
            // The message goes in as the user state and comes back as e.UserState in the
            // completion handler.
            object userToken = mailMessage;
            // Subscribe before SendAsync so the completion event cannot be missed.
            smtpClient.SendCompleted += smtpClient_SendCompleted;

            try
            {
                // SendAsync returns before delivery. Only errors raised while starting the send
                // reach this catch; later failures arrive in smtpClient_SendCompleted.
                smtpClient.SendAsync(mailMessage, userToken);
            }
            catch (Exception ex)
            {
                LogError("Error sending email message " + ex.ToString(), GetType().FullName);
                // No completion event follows a send that failed to start.
                smtpClient.Dispose();
            }
        }

        /// <summary>
        /// Handles the completion of an asynchronous mail send.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event argument.</param>
        private void smtpClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            MailMessage mailMessage = e.UserState as MailMessage;

            // A cancelled send has a null Error, so the message below then holds empty text for
            // the reason and stack.
            if (e.Cancelled || e.Error != null)
            {
                String emailErrorMessage = $"An error occured sending log message via email.  The reason for the error is {e.Error?.Message}, with a full stack {e.Error?.StackTrace}.  Please verify the settings to ensure that emails can be sent from this server";
                LogCritical(emailErrorMessage, GetType().FullName);
            }

            // The send is over, so the client and the message are released.
            mailMessage?.Dispose();
            (sender as SmtpClient)?.Dispose();
        }
           
        #endregion
    }
}
