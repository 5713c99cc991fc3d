// Stand-in for the ERP's messaging layer, which can't be had here: one response to a message,
// the ERP's reply or the error it met.
using System;

namespace Sage.Messaging
{
    public interface IMessageResponse
    {
        /// <summary>
        /// The ERP's reply; null for an error.
        /// </summary>
        string Xml { get; }

        /// <summary>
        /// What went wrong; null for a success.
        /// </summary>
        Exception Error { get; }
    }

    public class MessageResponse : IMessageResponse
    {
        private readonly string _xml;
        private readonly Exception _error;

        public MessageResponse(string xml, Exception error)
        {
            _xml = xml;
            _error = error;
        }

        public string Xml
        {
            get { return _xml; }
        }

        public Exception Error
        {
            get { return _error; }
        }
    }
}
