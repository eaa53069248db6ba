namespace CalvaTra.Server.IO.PortHandlers
{
    /// <summary>
    /// A class that defines a e-mail message.
    /// </summary>
    class EmailMessage
    {
        /// <summary>
        /// A constructor of an e-mailmessage.
        /// </summary>
        /// <param name="address">An address of the e-mail message that defines the recipients of the message. More than one recipient is seperated with ";".</param>
        /// <param name="subject">A subject of e-mail message.</param>
        /// <param name="body">A body of e-mail message.</param>
        public EmailMessage(string address, string subject, string body)
        {
            // Values are stored as given; the recipient string is not split on ";" or checked
            // here.
            Address = address;
            Subject = subject;
            // Once built the message cannot change, since the properties have getters only.
            Body = body;
        }

        /// <summary>
        /// An address of the e-mail message that defines the recipients of the message. More than one recipient is seperated with ";".
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// A subject of e-mail message.
        /// </summary>
        public string Subject { get; }

        /// <summary>
        /// A body of e-mail message.
        /// </summary>
        public string Body { get; }
    }
}
