// Stand-in for the ERP's messaging layer, which can't be had here: the responses to one message,
// split into successes and errors.
using System;
using System.Collections.Generic;

namespace Sage.Messaging
{
    public class MessageResponseCollection
    {
        private readonly List<IMessageResponse> _successes = new List<IMessageResponse>();
        private readonly List<IMessageResponse> _errors = new List<IMessageResponse>();

        public MessageResponseCollection(IMessageResponse[] responses)
        {
            foreach (IMessageResponse response in responses)
            {
                (response.Error == null ? _successes : _errors).Add(response);
            }
        }

        public List<IMessageResponse> Successes
        {
            get { return _successes; }
        }

        /// <summary>
        /// Throws where any response is an error; the message reads "… Error Message: reason
        /// StackTrace: where".
        /// </summary>
        public void ThrowExceptionIfErrorExists()
        {
            if (_errors.Count > 0)
            {
                Exception error = _errors[0].Error;
                throw new Exception(String.Format("The ERP answered with an error. Error Message: {0} StackTrace: {1}", error.Message, error.StackTrace));
            }
        }
    }
}
