// Stand-in for Twilio.AspNet.Common (the NuGet package is not on the feed): the form fields of
// Twilio's inbound-message webhook, bound by name from the posted form.
namespace Twilio.AspNet.Common
{
    public class SmsRequest
    {
        public string AccountSid { get; set; }
        public string MessageSid { get; set; }
        public string SmsSid { get; set; }
        public string SmsStatus { get; set; }
        public string Body { get; set; }
        public string From { get; set; }
        public string FromCity { get; set; }
        public string FromState { get; set; }
        public string FromZip { get; set; }
        public string FromCountry { get; set; }
        public string To { get; set; }
        public string ToCity { get; set; }
        public string ToState { get; set; }
        public string ToZip { get; set; }
        public string ToCountry { get; set; }
    }
}
