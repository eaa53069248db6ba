using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Core.Areas.Companies.Models;
using CalvaTra.Server.Core.Areas.Reports.Services;
using CalvaTra.Server.Core.Areas.Identity.Services;
using CalvaTra.Server.Core.Areas.Users.Models;
using CalvaTra.Server.Core.Areas.Users.Services;
using CalvaTra.Server.Core.Authentication;
using CalvaTra.Server.Core.Authorization;
using CalvaTra.Server.Core.Authorization.Attributes;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.AppConfiguration;
using CalvaTra.Server.Core.Data.Models.Users;
using CalvaTra.Server.Core.Hubs;
using CalvaTra.Server.Core.Requirements;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Core.Services.LegacyServers;
using CalvaTra.Server.Core.Services.Licensing;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;
using CalvaTra.Server.Data.Repositories.Reports;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Server.Core
{
    public class Program
    {
        /// <summary>
        /// The running host; the NLog target reads its services.
        /// </summary>
        public static IHost HostInstance { get; set; }

        public static void Main(string[] args)
        {
            // Before any Npgsql use: timestamps keep the behaviour the databases were made with.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            var app = CreateApp(args);
            HostInstance = app;
            app.Run();
        }

        public static WebApplication CreateApp(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            // Each company's connection strings come from the application database, which this
            // source migrates first.
            builder.Configuration.AddDbConfiguration();

            var services = builder.Services;

            // Data
            // The context has two one-argument constructors, so the scoped context is made by the
            // factory (which takes the options constructor).
            services.AddDbContextFactory<ApplicationDbContext>((provider, options) =>
                options.UseNpgsql(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")));
            services.AddScoped(provider => provider.GetRequiredService<IDbContextFactory<ApplicationDbContext>>().CreateDbContext());
            services.AddHttpContextAccessor();
            services.AddSingleton<CompanyDbConfigurationService>();
            services.AddSingleton<CompanyDbFactory>();
            services.AddSingleton<IDbContextFactory<CompanyDbContext>>(provider => provider.GetRequiredService<CompanyDbFactory>());
            services.AddScoped(provider =>
            {
                var options = new DbContextOptionsBuilder<CompanyDbContext>();
                provider.GetRequiredService<CompanyDbConfigurationService>()
                    .Configure(options, provider.GetRequiredService<IHttpContextAccessor>().HttpContext);
                return new CompanyDbContext(options.Options, false);
            });

            // Sign-in: ASP.NET Core Identity with its cookie and its pages (/Identity/Account/...)
            services.AddIdentity<User, IdentityRole>()
                .AddEntityFrameworkStores<ApplicationDbContext>()
                .AddDefaultTokenProviders()
                .AddDefaultUI();
            services.AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, LegacyServerAuthenticationHandler>(LegacyServerAuthenticationHandler.SchemeName, null)
                .AddScheme<AuthenticationSchemeOptions, AuthedRedirectAuthenticationHandler>(AuthedRedirectAuthenticationHandler.SchemeName, null);

            // Authorization: every policy the code names
            services.AddAuthorization(options =>
            {
                options.AddPolicy("SystemAdmin", policy => policy.RequireClaim(CompanyClaim.SystemAdmin, "true"));
                options.AddPolicy("AdminOrAssociate", policy => policy.AddRequirements(new AdminOrAssociateReq()));
                options.AddPolicy("Reports", policy => policy.AddRequirements(new ReportsReq()));
                options.AddPolicy("AllowAnonymous", policy => policy.RequireAssertion(_ => true));
                foreach (var id in PolicyIds(Helpers.GetAuthorizationPolicies()))
                {
                    options.AddPolicy(id, policy => policy.AddRequirements(new AccessPolicyReq(id)));
                }
            });
            services.AddSingleton<IAuthorizationHandler, AccessPolicyHandler>();
            services.AddSingleton<IAuthorizationHandler, IsAdminOrAssociate>();
            services.AddSingleton<IAuthorizationHandler, ReportsHandler>();
            services.AddSingleton<IAuthorizationHandler, AddRecordHandler>();
            services.AddSingleton<IAuthorizationHandler, DeleteRecordHandler>();
            services.AddSingleton<IAuthorizationHandler, ReadRecordHandler>();
            services.AddSingleton<IAuthorizationHandler, ReadRecordL1Handler>();
            services.AddSingleton<IAuthorizationHandler, ReadRecordL2Handler>();
            services.AddSingleton<IAuthorizationHandler, UpdateRecordHandler>();
            services.AddSingleton<IAuthorizationHandler, UpdateRecordL1Handler>();
            services.AddSingleton<IAuthorizationHandler, UpdateRecordL2Handler>();
            services.AddSingleton<UserAuthorizationPoliciesCache>();

            // Services
            services.AddSingleton<ServerManagerService>();
            services.AddSingleton<TokenVerificationService>();
            services.AddSingleton<AuthedRedirectsService>();
            services.AddSingleton<PsqlService>();
            services.AddSingleton<SeedDataService>();
            services.AddSingleton<LegacyServerService>();
            services.AddScoped<CompaniesService>();
            services.AddScoped<SystemBackupsService>();
            services.AddScoped<CompanyBackupsService>();
            services.AddScoped<PoliciesService>();
            services.AddScoped<UserAuthorizationService>();
            services.AddScoped<ReportAuthorizationService>();
            services.AddScoped<RecordRightsAuthorizationService>();
            services.AddScoped<SOLMERENUsersService>();
            services.AddScoped<LegacyReportAuthorizationService>();
            services.AddScoped<ReportAuthorizationRepository>();
            services.AddScoped<ShortLinksService>();
            services.AddScoped<NoticesService>();
            services.AddScoped<LicenseKeyService>();
            services.AddScoped<CompanyDTOMapper>();
            services.AddScoped<CompanySelectMapper>();
            services.AddScoped<UserDTOMapper>();
            services.AddTransient<IAccountEmailSender, AccountEmailSender>();
            services.AddTransient<NotificationsHub>();

            services.AddHttpClient();
            services.AddHttpClient("ClientStaticFiles");
            services.AddHttpClient("ClientLegacyServerProxy").ConfigurePrimaryHttpMessageHandler(() => new System.Net.Http.SocketsHttpHandler
            {
                AllowAutoRedirect = false,
                UseCookies = false
            });
            services.AddHttpForwarder();
            services.AddSingleton<Microsoft.ReverseProxy.Service.Proxy.IHttpProxy, Microsoft.ReverseProxy.Service.Proxy.HttpProxy>();
            services.AddCors(options => options.AddPolicy("Client", policy => policy.AllowAnyHeader().AllowAnyMethod().AllowCredentials().SetIsOriginAllowed(_ => true)));
            services.AddControllers().AddNewtonsoftJson(options => options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);
            services.AddRazorPages();
            services.AddSignalR();
            services.AddMemoryCache();
            // The legacy servers' status events go out through the GraphQL subscriptions' sender.
            services.AddGraphQLServer().AddInMemorySubscriptions();

            var app = builder.Build();

            app.UseStaticFiles();
            // Short links are rewritten before routing, so the rewritten path is the one routed.
            app.UseMiddleware<ShortLinksMiddleware>();
            app.UseRouting();
            app.UseCors();
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllers();
            app.MapRazorPages();
            app.MapHub<NotificationsHub>("/api/hubs/data");
            app.MapHub<CalvaTra.Server.Core.Areas.SMS.Hubs.SMSHub>("/api/hubs/sms/hub");
            app.MapGet("/health", () => "OK");
            return app;
        }

        private static IEnumerable<string> PolicyIds(IEnumerable<Policy> policies)
        {
            return policies.SelectMany(p => new[] { p.Id }.Concat(PolicyIds(p.ChildPolicies ?? new List<Policy>())));
        }
    }
}
