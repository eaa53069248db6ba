/*
 * Builds and runs the web host. Main sets a process-wide Npgsql switch, builds the app through
 * CreateApp, stores it in HostInstance and blocks in Run. CreateApp registers configuration, NLog
 * logging, the application and per-company EF contexts, Identity with its cookie, JWT and two
 * custom schemes, authorization policies and handlers, and the application services. It also
 * registers HTTP clients, the forwarder, MVC, SignalR, Hangfire, a map service chosen from
 * configuration and the HotChocolate GraphQL server. It then sets the middleware order: static
 * files, short-link rewriting, routing, CORS, authentication, authorization, then the endpoints,
 * with a 404 fallback for paths nothing else matches.
 */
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
using CalvaTra.Server.Core.Services.SalesOrders;
using CalvaTra.Server.Core.Services.StatementReconciliation;
using CalvaTra.Server.Data.Repositories;
using CalvaTra.Server.Data.Repositories.Users;
using CalvaTra.Server.Data.Services;
using CalvaTra.Server.Features.Mapping;
using GQL = CalvaTra.Server.Core.GraphQL;
using Hangfire;
using Hangfire.PostgreSql;
using NLog;
using NLog.Web;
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
    /// <summary>
    /// CreateApp is public and returns the app without running it, so code other than Main can
    /// build the same configured host.
    /// </summary>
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
            // HostInstance is assigned before Run, so it is already set while the host serves
            // requests. Run blocks until shutdown.
            var app = CreateApp(args);
            HostInstance = app;
            app.Run();
        }

        public static WebApplication CreateApp(string[] args)
        {
            // CreateBuilder loads the appsettings files, environment variables and the
            // command-line args into builder.Configuration. AddDbConfiguration below then adds to
            // that.
            var builder = WebApplication.CreateBuilder(args);
            // The files of the packages' pages (the Identity UI's css, js and lib) in any environment, not only in Development.
            builder.WebHost.UseStaticWebAssets();

            // Each company's connection strings come from the application database, which this
            // source migrates first.
            builder.Configuration.AddDbConfiguration();

            var services = builder.Services;

            // Logging through NLog (nlog.config); its InternalHandler target passes the services' events on
            // to the GraphQL subscriptions and the notifications hub.
            LogManager.Setup().SetupExtensions(e => e.RegisterTarget<NLogInternalHandlerTarget>("InternalHandler"));
            // The InternalHandler target type is registered before this call, so its name resolves
            // when nlog.config is loaded.
            builder.Host.UseNLog();

            // Data
            // The context has two one-argument constructors, so the scoped context is made by the
            // factory (which takes the options constructor).
            services.AddDbContextFactory<ApplicationDbContext>((provider, options) =>
                options.UseNpgsql(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")));
            // Each request scope gets one ApplicationDbContext made by the factory. The container
            // disposes it when the scope ends.
            services.AddScoped(provider => provider.GetRequiredService<IDbContextFactory<ApplicationDbContext>>().CreateDbContext());
            services.AddHttpContextAccessor();
            services.AddSingleton<CompanyDbConfigurationService>();
            services.AddSingleton<CompanyDbFactory>();
            // CompanyDbFactory is a singleton and is also exposed as
            // IDbContextFactory<CompanyDbContext>, so both registrations resolve to the same
            // instance.
            services.AddSingleton<IDbContextFactory<CompanyDbContext>>(provider => provider.GetRequiredService<CompanyDbFactory>());
            // The scoped company context is not built from fixed options. Each scope's options are
            // set by CompanyDbConfigurationService from the current request's HttpContext.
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
            // AddIdentity above already made the Identity cookie the default scheme. These calls
            // add named schemes next to it. In the JWT options, the issuer and audience are
            // checked only when Jwt:Issuer and Jwt:Audience are configured; a missing key turns
            // that check off.
            services.AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, LegacyServerAuthenticationHandler>(LegacyServerAuthenticationHandler.SchemeName, null)
                .AddScheme<AuthenticationSchemeOptions, AuthedRedirectAuthenticationHandler>(AuthedRedirectAuthenticationHandler.SchemeName, null)
                // The token the GraphQL sign-in hands back (JwtService), sent as "Authorization: Bearer ..."
                .AddJwtBearer(options => options.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
                {
                    IssuerSigningKey = JwtService.SigningKey(builder.Configuration),
                    ValidIssuer = builder.Configuration["Jwt:Issuer"],
                    ValidateIssuer = builder.Configuration["Jwt:Issuer"] != null,
                    ValidAudience = builder.Configuration["Jwt:Audience"],
                    ValidateAudience = builder.Configuration["Jwt:Audience"] != null
                });
            // A request that carries the token is signed in by it rather than by the cookie.
            services.ConfigureApplicationCookie(options => options.ForwardDefaultSelector = context =>
                context.Request.Headers.Authorization.ToString().StartsWith("Bearer ") ? Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme : null);

            // Authorization: every policy the code names
            services.AddAuthorization(options =>
            {
                // Only a claim value of exactly "true" passes (ordinal comparison). A user without
                // the claim, or with any other value, fails.
                options.AddPolicy("SystemAdmin", policy => policy.RequireClaim(CompanyClaim.SystemAdmin, "true"));
                options.AddPolicy("AdminOrAssociate", policy => policy.AddRequirements(new AdminOrAssociateReq()));
                options.AddPolicy("Reports", policy => policy.AddRequirements(new ReportsReq()));
                // The assertion ignores its context and there is no sign-in requirement, so every
                // caller passes, including one not signed in.
                options.AddPolicy("AllowAnonymous", policy => policy.RequireAssertion(_ => true));
                // Each policy in the tree, children included, gets its own named policy holding an
                // AccessPolicyReq for its id. AddPolicy overwrites a name that already exists, so
                // a repeated id keeps only the last registration.
                foreach (var id in PolicyIds(Helpers.GetAuthorizationPolicies()))
                {
                    // id is the foreach variable, so each lambda captures its own value rather
                    // than the last one.
                    options.AddPolicy(id, policy => policy.AddRequirements(new AccessPolicyReq(id)));
                }
            });
            // Authorization handlers are singletons: one instance of each serves all requests. The
            // framework runs every registered handler for each evaluation.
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
            services.AddHostedService<LegacyServersHostedService>();
            services.AddSingleton<TokenVerificationService>();
            services.AddSingleton<AuthedRedirectsService>();
            services.AddSingleton<PsqlService>();
            services.AddSingleton<SeedDataService>();
            // These singletons live for the whole process, so they must not take scoped services
            // such as the contexts directly. Development builds check this when resolving. The
            // scoped registrations that follow get one instance per request.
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
            // Registered so that services can take the hub as a dependency and call
            // RecordsChanged, which sends through the hub context.
            services.AddTransient<NotificationsHub>();

            services.AddHttpClient();
            services.AddHttpClient("ClientStaticFiles");
            // Redirects from the legacy server go back to the browser instead of being followed.
            // Cookies are not kept in a container shared by the pooled handler, so each request's
            // own Cookie header is what gets sent.
            services.AddHttpClient("ClientLegacyServerProxy").ConfigurePrimaryHttpMessageHandler(() => new System.Net.Http.SocketsHttpHandler
            {
                AllowAutoRedirect = false,
                UseCookies = false
            });
            services.AddHttpForwarder();
            // AddHttpForwarder supplies the IHttpForwarder that HttpProxy wraps. The adapter is a
            // singleton as well.
            services.AddSingleton<Microsoft.ReverseProxy.Service.Proxy.IHttpProxy, Microsoft.ReverseProxy.Service.Proxy.HttpProxy>();
            // The "Client" policy echoes any origin and allows credentials. AllowAnyOrigin cannot
            // be combined with AllowCredentials, so SetIsOriginAllowed is used here.
            services.AddCors(options => options.AddPolicy("Client", policy => policy.AllowAnyHeader().AllowAnyMethod().AllowCredentials().SetIsOriginAllowed(_ => true)));
            // Kendo's data sources send jQuery-style query keys (filter[filters][0][value]); the SMS pickers bind them.
            services.AddControllers(options => options.ValueProviderFactories.Add(new Microsoft.AspNetCore.Mvc.ModelBinding.JQueryQueryStringValueProviderFactory())).AddNewtonsoftJson(options => options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);
            // The SMS and Rentals areas need a signed-in user (but for their [AllowAnonymous] pages and actions).
            services.AddRazorPages(options => options.Conventions.AuthorizeAreaFolder("SMS", "/").AuthorizeAreaFolder("Rentals", "/"));
            services.AddSignalR();
            services.AddMemoryCache();
            // Background jobs (the Geocoding page's batch) in the application database
            services.AddHangfire((provider, configuration) => configuration.UsePostgreSqlStorage(options =>
                options.UseNpgsqlConnection(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection"))));
            // The Hangfire server runs in this process and polls the same PostgreSQL database that
            // stores the jobs.
            services.AddHangfireServer();
            // GraphQL (/graphql) and the services its resolvers take
            services.AddScoped<MigrationsService>();
            services.AddScoped<GroupAuthorizationService>();
            services.AddScoped<JwtService>();
            services.AddScoped<UserGroupsRepository>();
            services.AddScoped<DriversRepository>();
            services.AddScoped<VehiclesRepository>();
            services.AddScoped<BankStatementReconciliationService>();
            services.AddScoped<SalesOrderService>();
            services.AddScoped<SalesOrderLineItemViewMapper>();
            services.AddScoped<GQL.Mutations.SalesOrders.Mappers.SalesOrderInputMapper>();
            services.AddScoped<GQL.Queries.BankStatementRec.BankStatementRec>();
            services.AddScoped<EmailService>();
            services.Configure<PlaidOptions>(builder.Configuration.GetSection("Plaid"));
            // The Plaid section is bound as IOptions<PlaidOptions>. PlaidService is a typed
            // client, so it is registered transient and gets an HttpClient from the factory each
            // time.
            services.AddHttpClient<PlaidService>();
            // The map integration named by "Map:Provider" (an integration id of 004, e.g. "google", with its
            // settings in the same section); without one, the default integration (no map).
            var mapIntegrations = typeof(CalvaTra.Server.Integrations.IntegrationDescriptor).Assembly.GetTypes()
                .Where(t => typeof(IMapService).IsAssignableFrom(t) && !t.IsInterface)
                .Select(t => (CalvaTra.Server.Features.IIntegrationDescriptor)t.GetProperty("IntegrationDescriptor").GetValue(null))
                .ToList();
            // The integration list is built once at startup by reflection. Each non-interface
            // IMapService type in the integrations assembly must have a static
            // IntegrationDescriptor property, or GetProperty returns null and startup fails. This
            // factory runs once per scope, so the Map section is read again for each request.
            services.AddScoped<IMapService>(provider =>
            {
                var settings = provider.GetRequiredService<IConfiguration>().GetSection("Map");
                // Matches Map:Provider against the descriptor ids with ordinal, case-sensitive
                // equality: "google" picks Id "google", but "Google" does not. A missing or
                // unknown provider falls back to the descriptor marked IsDefault. If none is
                // marked, First throws.
                var integration = mapIntegrations.FirstOrDefault(i => i.Id == settings["Provider"]) ?? mapIntegrations.First(i => i.IsDefault);
                // When the configuration type implements IIntegrationConfig, the whole Map section
                // is bound to that type and passed as an extra constructor argument. Otherwise the
                // service is built from DI alone.
                return typeof(CalvaTra.Server.Features.IIntegrationConfig).IsAssignableFrom(integration.ConfigurationType)
                    ? (IMapService)ActivatorUtilities.CreateInstance(provider, integration.Type, settings.Get(integration.ConfigurationType))
                    : (IMapService)ActivatorUtilities.CreateInstance(provider, integration.Type);
            });
            // Each type extension merges its fields into the root or entity type it extends, and
            // each data loader listed here can be injected into resolvers. In-memory subscriptions
            // mean events only reach clients connected to this same process.
            services.AddGraphQLServer()
                .AddQueryType<GQL.Queries.Queries>()
                .AddMutationType<GQL.Mutations.Mutations>()
                .AddSubscriptionType<GQL.Subscriptions.Subscriptions>()
                .AddTypeExtension<GQL.Queries.DispatcherQueries>()
                .AddTypeExtension<GQL.Queries.Invoices.InvoiceQueries>()
                .AddTypeExtension<GQL.Queries.BankStatementRec.BankStatementRec>()
                .AddTypeExtension<GQL.Queries.Companies.CompaniesQueries>()
                .AddTypeExtension<GQL.Queries.Companies.CompanyExtensions>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.CustomerExtension>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.CustomerInvoiceExtension>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.EmployeeExtension>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.LocationExtension>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.NameExtension>()
                .AddTypeExtension<GQL.Queries.Contacts.Extensions.VendorExtension>()
                .AddTypeExtension<GQL.Queries.Dispatching.Extensions.LoadExtension>()
                .AddTypeExtension<GQL.Queries.Dispatching.Extensions.ShipmentsExtension>()
                .AddTypeExtension<GQL.Queries.Dispatching.Extensions.SalesTransactionShipmentExtension>()
                .AddTypeExtension<GQL.Queries.Dispatching.Extensions.WorkOrderShipmentExtension>()
                .AddTypeExtension<GQL.Mutations.DispatcherMutations>()
                .AddTypeExtension<GQL.Mutations.BankStatementRec.BankStatementRecMutations>()
                .AddTypeExtension<GQL.Mutations.Companies.CompanyMutations>()
                .AddTypeExtension<GQL.Mutations.Companies.CompanyReportMutations>()
                .AddTypeExtension<GQL.Mutations.SalesOrders.SalesOrderMutations>()
                .AddTypeExtension<GQL.Mutations.Systems.NLogMutations>()
                .AddTypeExtension<GQL.Mutations.Systems.SystemBackupsMutations>()
                .AddTypeExtension<GQL.Mutations.Users.UserGroupsMutations>()
                .AddTypeExtension<GQL.Mutations.Users.UsersMutations>()
                .AddTypeExtension<GQL.Mutations.WorkOrders.WorkOrderMutations>()
                .AddType<GQL.Queries.ItemType>()
                .AddType<GQL.Queries.BankStatementRec.Descriptors.StatementType>()
                .AddType<GQL.Types.PointType>()
                // DateTime arguments are read as HotChocolate 12 read them (an offset may be left out).
                .AddType(() => new HotChocolate.Types.DateTimeType(disableFormatCheck: true))
                .AddType<HotChocolate.Types.UploadType>()
                .AddType<CalvaTra.DataModels.Dispatching.InvoiceShipment>()
                .AddType<CalvaTra.DataModels.Dispatching.WorkOrderShipment>()
                .AddType<CalvaTra.DataModels.Dispatching.RentalShipment>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.CustomerByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.CustomerTypeByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.EmployeeByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.NameByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.SalespersonByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.VendorByIdDataloader>()
                .AddDataLoader<GQL.Queries.Contacts.Dataloaders.ZipCodeByIdDataloader>()
                .AddDataLoader<GQL.Queries.Items.Dataloaders.ItemByIdDataloader>()
                .AddDataLoader<GQL.Queries.DataLoaders.GetShipmentByIdDataLoader>()
                .AddDataLoader<GQL.Queries.Sales.WorkOrders.Dataloaders.WorkOrderByIdDataloader>()
                .AddFiltering()
                .AddSorting()
                .AddProjections()
                .AddAuthorizationCore()
                .AddAuthorizationHandler<GQL.AspNetCoreAuthorizationHandler>()
                // Requests are accepted as HotChocolate 12 accepted them: no cost limits.
                .ModifyCostOptions(options => options.EnforceCostLimits = false)
                // The legacy servers' status events (and the services' progress) go out through the
                // subscriptions' sender.
                .AddInMemorySubscriptions();

            // Build locks the service collection. Registering services after this point throws.
            var app = builder.Build();

            // Static files are served before routing and authentication, so wwwroot files and the
            // packages' static web assets need no sign-in.
            app.UseStaticFiles();
            // Short links are rewritten before routing, so the rewritten path is the one routed.
            app.UseMiddleware<ShortLinksMiddleware>();
            app.UseRouting();
            // With no name given, UseCors applies the default policy, and none is added, plus any
            // endpoint's own CORS metadata. So "Client" only affects endpoints that name it.
            app.UseCors();
            // Authentication sits after routing and CORS and before authorization, which needs
            // both the selected endpoint and the user set here.
            app.UseAuthentication();
            app.UseAuthorization();
            // Likewise the two areas' controllers; one that names its own scheme (the legacy server's InvoicingController) keeps just that.
            app.MapControllers().Add(endpoint =>
            {
                // The area is matched exactly against the lowercase names. An action marked
                // [AllowAnonymous] still gets the attribute added, but the authorization
                // middleware lets IAllowAnonymous metadata override it.
                if (endpoint.Metadata.OfType<Microsoft.AspNetCore.Mvc.AreaAttribute>().FirstOrDefault()?.RouteValue is "sms" or "rentals" && !endpoint.Metadata.OfType<IAuthorizeData>().Any())
                    endpoint.Metadata.Add(new AuthorizeAttribute());
            });
            app.MapRazorPages();
            app.MapHub<NotificationsHub>("/api/hubs/data");
            app.MapHub<CalvaTra.Server.Core.Areas.SMS.Hubs.SMSHub>("/api/hubs/sms/hub");
            // Map calls add endpoints, not middleware, and the endpoint middleware runs after
            // everything added here. So WebSocket support is in place before GraphQL subscriptions
            // execute, even though this comes after the hub mappings.
            app.UseWebSockets();
            // Multipart requests (uploads) without the GraphQL-preflight header, as HotChocolate 12 accepted them.
            app.MapGraphQL("/graphql").WithOptions(new HotChocolate.AspNetCore.GraphQLServerOptions { EnforceMultipartRequestsPreflightHeader = false });
            // Any other path gets the 404 page.
            app.MapFallbackToPage("{*path}", "/NotFound");
            return app;
        }

        /// <summary>
        /// Flattens the policy tree depth-first: each policy's id comes before its children's, and
        /// null ChildPolicies counts as no children. For example, A with children B (which has
        /// child C) and D gives A, B, C, D.
        /// </summary>
        private static IEnumerable<string> PolicyIds(IEnumerable<Policy> policies)
        {
            return policies.SelectMany(p => new[] { p.Id }.Concat(PolicyIds(p.ChildPolicies ?? new List<Policy>())));
        }
    }
}
