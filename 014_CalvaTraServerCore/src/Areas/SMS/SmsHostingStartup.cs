/*
 * Uses an assembly-level hosting startup to add SMSHub and SMSService to the web host's services.
 * The host runs this registration when the assembly is loaded as a hosting startup assembly.
 */
using CalvaTra.Server.Core.Areas.SMS.Hubs;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.UI;
using Microsoft.AspNetCore.Identity.UI.Services;
using CalvaTra.Server.Core.Areas.SMS.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OpenIddict.Abstractions;

[assembly: HostingStartup(typeof(CalvaTra.Server.Core.Areas.SMS.SMSHostingStartup))]
namespace CalvaTra.Server.Core.Areas.SMS
{
    public class SMSHostingStartup : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) =>
            {
                 // Transient registration means each resolution of SMSHub or SMSService builds a
                 // new instance.
                 services.AddTransient<SMSHub>();
                    services.AddTransient<SMSService>();
                    
            });
        }
    }
}
