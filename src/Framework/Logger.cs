/*
 * Sends every message through Write, which stamps it with the local time, a level word and the
 * company and user names held in static properties. Those properties are shared by the whole
 * process, so each line shows whatever values were last set, by any caller, and they may still be
 * unset.
 */
using System;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Writes the service's log to standard error, one line per call: time, level, company, user
    /// and message. The password is kept for the caller's sake and never written.
    /// </summary>
    public static class Logger
    {
        #region Private Member Variables

        private static string _userName;
        private static string _password;
        private static string _companyName;

        #endregion

        #region Public Properties

        public static string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public static string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public static string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        #endregion

        #region Public Methods

        public static void Debug(string message)
        {
            Write("DEBUG", message, null);
        }

        public static void Warn(string message)
        {
            Write("WARN", message, null);
        }

        public static void Error(string message)
        {
            Write("ERROR", message, null);
        }

        public static void Error(string message, Exception exception)
        {
            Write("ERROR", message, exception);
        }

        #endregion

        #region Private Methods

        private static void Write(string level, string message, Exception exception)
        {
            // The time is local, on a 24-hour clock with milliseconds; a null company or user name
            // comes out as empty brackets, so an unset pair reads "[] []".
            string line = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] [{3}] {4}",
                DateTime.Now, level, CompanyName, UserName, message);

            if (exception != null)
            {
                // The exception's full text, stack trace included, is joined with " | " so that
                // one entry stays on one line.
                line += " | " + exception.ToString().Replace(Environment.NewLine, " | ");
            }

            Console.Error.WriteLine(line);
        }

        #endregion
    }
}
