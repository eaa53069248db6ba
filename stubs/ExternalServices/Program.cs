// Stand-in for the outside web services that CalvaTra calls: the address lookup providers
// (Google geocoding, Here geocoding v1, Melissa address check) and Twilio's REST API (Messages).
// It is a loopback program: each provider has its own route group, and every answer is computed from
// the request and from the records a caller or a test gave it beforehand under /_data (never a fixed reply).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Stubs.ExternalServices
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateApp(args).Run();
        }

        public static WebApplication CreateApp(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Serves on this machine only; the address is a setting (--urls), by default port 5100.
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5100");
            builder.Services.AddSingleton<Store>();
            // Names as the providers write them (snake_case for Google/Twilio, PascalCase for Melissa).
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();

            DataRoutes.Map(app.MapGroup("/_data"), store);
            AddressLookupRoutes.MapGoogle(app.MapGroup("/google"), store);
            AddressLookupRoutes.MapHere(app.MapGroup("/here"), store);
            AddressLookupRoutes.MapMelissa(app.MapGroup("/melissa"), store);
            TwilioRoutes.Map(app.MapGroup("/twilio"), store);
            CayanRoutes.Map(app.MapGroup("/cayan"));
            PlaidRoutes.Map(app.MapGroup("/plaid"));
            return app;
        }
    }

    /// <summary>What a caller registers: address records, accepted keys, Twilio accounts; and what was sent.</summary>
    public static class DataRoutes
    {
        public static void Map(RouteGroupBuilder group, Store store)
        {
            // {"provider":"google|here|melissa","key":"...","reply":"null"} (reply "null" answers a JSON null body)
            group.MapPost("/keys", (ApiKey key) => { store.AddKey(key); return Results.NoContent(); });
            group.MapPost("/addresses", (AddressRecord record) => { store.AddAddress(record); return Results.NoContent(); });
            group.MapPost("/twilio/accounts", (TwilioAccount account) => { store.AddAccount(account); return Results.NoContent(); });
            group.MapGet("/twilio/messages", () => Results.Json(store.Messages()));
        }
    }
}
