// Stand-in for Twilio.AspNet.Core (the NuGet package is not on the feed): the MVC controller base
// class that Twilio webhook controllers derive from.
using Microsoft.AspNetCore.Mvc;

namespace Twilio.AspNet.Core
{
    public class TwilioController : Controller
    {
    }
}
