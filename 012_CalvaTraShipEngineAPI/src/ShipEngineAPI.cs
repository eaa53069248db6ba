/*
 * Wraps the ShipEngine REST API as static async calls that each take the API key. Every public
 * method builds an HttpRequestMessage against RootURL, either with PostJson or PutJson for JSON
 * bodies or by hand for GETs. It sends that message on a new HttpClient, disposed together with
 * the message, and passes the response to ReadAsJson. ReadAsJson returns the deserialized body on
 * success and throws otherwise. Every request sends the key in an api-key header.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.ShipEngine.API
{
    public class ShipEngineAPI
    {
        const string RootURL = "https://api.shipengine.com/v1";

        /// <summary>
        /// Shared logger; ReadAsJson writes successful response bodies to it only when the debug
        /// level is enabled.
        /// </summary>
        private static Logger logger = NLog.LogManager.GetLogger("CalvaTra.ShipEngine.API");

        /// <summary>
        /// Posts the request to /rates and returns the Response inside the RatesResponseBody
        /// envelope. Before returning, it writes the request and response as two JavaScript
        /// variable assignments to ./logs/last_ship_engine_rates.js, replacing that file's previous
        /// content.
        /// </summary>
        public static async Task<RatesResponse> GetRates(string apiKey, RatesRequest request)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage message = PostJson("/rates", apiKey, request))
            {
                var response = await client.SendAsync(message);
                var responseBody= await ReadAsJson<RatesResponseBody>(response);

                // Any exception in this block is swallowed, so a failure to build or write the log
                // file does not fail the rates call.
                try
                {
                    var jsData = "var Request = " + JsonConvert.SerializeObject(request)+"; var Response = " + JsonConvert.SerializeObject(responseBody.Response)+";";
                    // The logs folder is relative to the process working directory and is created
                    // on first use.
                    if (!Directory.Exists("./logs"))
                    {
                        Directory.CreateDirectory("./logs");
                    }
                    File.WriteAllText("./logs/last_ship_engine_rates.js", jsData);
                }
                catch(Exception)
                { }
                return responseBody.Response;
            }
        }

        /// <summary>
        /// GETs /carriers and unwraps the Carriers list from the CarrierResponse envelope.
        /// </summary>
        public static async Task<List<Carrier>> GetCarriers(string apiKey)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, RootURL+"/carriers"))
            {
                request.Headers.Add("api-key", apiKey);
                var response = await client.SendAsync(request);
                var data = await ReadAsJson<CarrierResponse>(response);
                return data.Carriers;
            }
        }


        /// <summary>
        /// GETs /warehouses and unwraps the list from the internal WarehousesResponse envelope.
        /// </summary>
        public static async Task<List<Warehouse>> GetWarehouses(string apiKey)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, RootURL + "/warehouses"))
            {
                request.Headers.Add("api-key", apiKey);
                var response = await client.SendAsync(request);
                var data = await ReadAsJson<WarehousesResponse>(response);
                return data.Warehouses;
            }
        }


        public static async Task<CreateLabelResponse> CreateLabel(string apiKey, CreateLabelRequest request)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage message = PostJson("/labels", apiKey, request))
            {
                var response = await client.SendAsync(message);
                var label= await ReadAsJson<CreateLabelResponse>(response);
                return label;
            }
        }

        public static async Task<Manifest> CreateManifest(string apiKey, CreateManifestRequest request)
        {
            using(HttpClient client = new HttpClient())
            using(HttpRequestMessage message = PostJson("/manifests", apiKey, request))
            {
                var response = await client.SendAsync(message);
                var manifest = await ReadAsJson<Manifest>(response);
                return manifest;
            }
        }

        /// <summary>
        /// Builds the query string by hand: warehouse_id and carrier_id always come first, then
        /// each date filter that is not null is added with a leading ampersand in its ToString
        /// form. For example, with only ShipDateStart set, the URL ends in
        /// ?warehouse_id=W&amp;carrier_id=C&amp;ship_date_start= followed by that value.
        /// </summary>
        public static async Task<ListManifestsResponse> GetManifests(string apiKey, ListManifestsRequest request)
        {
            var sb = new StringBuilder();
            if (request.CreateDateEnd != null)
                sb.Append("&create_date_end=" + request.CreateDateEnd.ToString());
            if (request.CreateDateStart != null)
                sb.Append("&create_date_start=" + request.CreateDateStart.ToString());
            if (request.ShipDateEnd != null)
                sb.Append("&ship_date_end=" + request.ShipDateEnd.ToString());
            if (request.ShipDateStart != null)
                sb.Append("&ship_date_start=" + request.ShipDateStart.ToString());

            using (HttpClient client = new HttpClient())
            using(HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Get,
                RootURL + "/manifests?warehouse_id=" + request.WarehouseId + "&carrier_id=" + request.CarrierId + sb.ToString()))
            {
                httpRequest.Headers.Add("api-key", apiKey);
                var response = await client.SendAsync(httpRequest);
                var manifests= await ReadAsJson<ListManifestsResponse>(response);
                return manifests;
            }
        }

        /// <summary>
        /// PUTs to /labels/{labelId}/void. The body is the empty string serialized to JSON, which
        /// is two quote characters, sent as application/json.
        /// </summary>
        public static async Task<VoidLabelResponse> VoidLabel(string apiKey, string labelId)
        {
            using (HttpClient client = new HttpClient())
            using(HttpRequestMessage message = PutJson("/labels/"+labelId+"/void", apiKey, string.Empty))
            {
                var response = await client.SendAsync(message);
                var voidResponse = await ReadAsJson<VoidLabelResponse>(response);
                return voidResponse;
            }
        }

        public static async Task<CreateLabelResponse> CreateLabelFromRate(string apiKey, string rateId, CreateLabelFromRateRequest request)
        {
            // The rate id is escaped with Uri.EscapeDataString so characters such as / or ? stay
            // inside one path segment.
            var url = "/labels/rates/" + Uri.EscapeDataString(rateId);
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage message = PostJson(url, apiKey, request))
            {
                var response = await client.SendAsync(message);
                var label=  await ReadAsJson<CreateLabelResponse>(response);
                return label;
            }
        }


        /// <summary>
        /// The create call answers with a single warehouse object, which is wrapped in a
        /// one-element list to match the return type.
        /// </summary>
        public static async Task<List<Warehouse>> CreateWarehouse(string apiKey, CreateWarehouseRequest request)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage message = PostJson("/warehouses", apiKey, request))
            {
                var response = await client.SendAsync(message);
                var list= await ReadAsJson<Warehouse>(response);
                return new List<Warehouse> { list };
            }
        }

        /// <summary>
        /// Builds, but does not send, a POST to RootURL plus url, so url must start with a slash.
        /// The body comes from JsonContent and the key goes in the api-key header; the caller owns
        /// and disposes the message.
        /// </summary>
        private static HttpRequestMessage PostJson<T>(string url, string apiKey, T data)
        {
            var content = JsonContent(data);
            var message = new HttpRequestMessage(HttpMethod.Post, RootURL + url)
            {
                Content = content,
                Headers =
                    {
                        { "api-key",apiKey}
                    }
            };
            return message;
        }

        /// <summary>
        /// Same as PostJson but with the PUT method.
        /// </summary>
        private static HttpRequestMessage PutJson<T>(string url, string apiKey, T data)
        {
            var content = JsonContent(data);
            var message = new HttpRequestMessage(HttpMethod.Put, RootURL + url)
            {
                Content = content,
                Headers =
                    {
                        { "api-key",apiKey}
                    }
            };
            return message;
        }
        private static async Task<T> ReadAsJson<T>(HttpResponseMessage message)
        {
            // The body is read before the status is checked so the same text serves both the
            // success path and the error parsing.
            string content = await message.Content.ReadAsStringAsync();
            if (message.IsSuccessStatusCode)
            {
                if (logger.IsDebugEnabled)
                    logger.Debug(content);
                return JsonConvert.DeserializeObject<T>(content);
            }
            else if (message.StatusCode == HttpStatusCode.Unauthorized)
            {
                // A 401 is turned into a fixed error code and message without parsing the body.
                throw new ShipEngineException("unauthorized", "Invalid API key");
            }

            // For any other failure status the body is parsed as an ErrorResponse; if that parse
            // throws, a ShipEngineException with a null error code is thrown instead.
            ErrorResponse errors;
            try
            {
                errors = JsonConvert.DeserializeObject<ErrorResponse>(content);
            }
            catch (Exception)
            {
                throw new ShipEngineException(null, "Invalid response data");
            }


            // Each ShipEngineError becomes its own ShipEngineException inside one
            // AggregateException, so callers read the error codes from InnerExceptions; two errors
            // in the body give two inner exceptions.
            throw new AggregateException(errors.Errors.Select(CreateException));
        }

        private static ShipEngineException CreateException(ShipEngineError error)
        {
            return new ShipEngineException(error.ErrorCode, error.Message);
        }

        /// <summary>
        /// Uses default Json.NET settings: enums are written through their StringEnumConverter and
        /// EnumMember values, and null properties are written as null.
        /// </summary>
        private static HttpContent JsonContent<T>(T data)
        {
            var json = JsonConvert.SerializeObject(data);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }
    }

    /// <summary>
    /// Carries the API error code next to the message. ErrorCode is null when the message-only
    /// constructor is used or when an error body could not be parsed.
    /// </summary>
    public class ShipEngineException : Exception
    {
        public ShipEngineException(string errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public ShipEngineException(string message)
            : base(message)
        { }

        public string ErrorCode { get; private set; }
    }
}
