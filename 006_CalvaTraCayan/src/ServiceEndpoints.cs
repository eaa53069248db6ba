using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace CalvaTra.Cayan
{
    /// <summary>
    /// The Cayan web services' endpoints by their configuration names ("CreditSoap", "GiftcardSoap",
    /// "MustangReportingSoap", "TransportServiceSoap"). WCF on .NET reads no client endpoints from
    /// the config file, so each name is a key of the host's appSettings (server.config) whose value
    /// is the service address; the binding is plain SOAP 1.1 over HTTP, with transport security for https.
    /// </summary>
    internal static class ServiceEndpoints
    {
        public static EndpointAddress Address(string endpointConfigurationName)
        {
            var address = ConfigurationManager.AppSettings[endpointConfigurationName];
            if (string.IsNullOrWhiteSpace(address))
                throw new InvalidOperationException("No address for the endpoint " + endpointConfigurationName + " in the appSettings.");
            return new EndpointAddress(address);
        }

        public static Binding Binding(string endpointConfigurationName)
        {
            return Binding(Address(endpointConfigurationName));
        }

        public static Binding Binding(EndpointAddress address)
        {
            var secure = address.Uri.Scheme == Uri.UriSchemeHttps;
            return new BasicHttpBinding(secure ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
        }
    }
}
