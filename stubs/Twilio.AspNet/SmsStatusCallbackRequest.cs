// Stand-in for Twilio.AspNet.Common (the NuGet package is not on the feed): the form fields of
// Twilio's message status callback, which carries the message fields plus its status.
namespace Twilio.AspNet.Common
{
    public class SmsStatusCallbackRequest : SmsRequest
    {
        public string MessageStatus { get; set; }
    }
}
