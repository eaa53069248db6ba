/*
 * Fetches a URL with a GET and parses the whole UTF-8 body as JSON, logging the request and
 * response at debug level. On a WebException it logs the server's error body, or the innermost
 * exception message when there is no response. It then rethrows, so failures always reach the
 * caller.
 */
namespace CalvaTra.Cayan
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using NLog;
    using Newtonsoft.Json.Linq;
    using CalvaTra.Server;
    using CalvaTra.Server.Interfaces;

    public class httpHelpers
    {
        static private Logger logger = LogManager.GetCurrentClassLogger();

        public JToken GetJToken(IUser user, string url)
        {
            // Sets TLS 1.2 as the only protocol for the whole process on every call, not just this
            // request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var request = (HttpWebRequest) WebRequest.Create(url);
            
            try
            {
                // a webexception is thrown here if forbidden
                using (var responseStream = request.GetResponse().GetResponseStream())
                {
                    if (logger.IsDebugEnabled) logger.Debug($"User {user.Number} accessing: {url}");

                    // A body that isn't valid JSON raises a parse exception that is not a
                    // WebException, so it skips the error logging below.
                    var json = JToken.Parse(new StreamReader(responseStream, Encoding.UTF8).ReadToEnd());
                    
                    if (logger.IsDebugEnabled) logger.Debug($"User {user.Number} response: {json.ToString()} from {url}");
                    
                    return json;
                }
            }
            catch (WebException E)
            {
                var data = string.Empty;
                var response = E.Response;
                if (response != null)
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        data = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"))
                            .ReadToEnd();    
                    }
                }
                else
                {
                    Exception err = E;
                    while(err.InnerException != null) err = err.InnerException;
                    data = err.Message;
                }                  
                if (logger.IsErrorEnabled) logger.Error($"User {user.Number} Error: {data} while accessing: {url}");
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }

}
