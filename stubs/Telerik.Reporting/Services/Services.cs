// Stand-in for Telerik Reporting (licensed, not served): the REST service's configuration and report resolvers, and
// the file cache it keeps rendered documents in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;
using Telerik.Reporting.Cache.Interfaces;

namespace Telerik.Reporting.Services
{
    public enum OperationOrigin
    {
        Unknown,
        GenerateReportDocument,
        ResolveReportParameters,
        CreateReportInstance
    }

    public interface IReportSourceResolver
    {
        ReportSource Resolve(string report, OperationOrigin operationOrigin, IDictionary<string, object> currentParameterValues);
    }

    /// <summary>Resolves a report named by its assembly-qualified type; other names go to the fallback resolver.</summary>
    public class TypeReportSourceResolver : IReportSourceResolver
    {
        private IReportSourceResolver fallback;

        public TypeReportSourceResolver AddFallbackResolver(IReportSourceResolver resolver)
        {
            fallback = resolver;
            return this;
        }

        public ReportSource Resolve(string report, OperationOrigin operationOrigin, IDictionary<string, object> currentParameterValues)
        {
            Type type = null;
            try
            {
                type = Type.GetType(report, false);
            }
            catch (Exception)
            {
            }
            if (type != null && typeof(Report).IsAssignableFrom(type))
                return new TypeReportSource { TypeName = type.AssemblyQualifiedName };
            return fallback?.Resolve(report, operationOrigin, currentParameterValues)
                ?? throw new InvalidOperationException("The report '" + report + "' could not be resolved.");
        }
    }

    public interface IReportServiceConfiguration
    {
        IConfiguration ReportingEngineConfiguration { get; }

        string HostAppId { get; }

        IStorage Storage { get; }

        IReportSourceResolver ReportSourceResolver { get; }
    }

    public class ReportServiceConfiguration : IReportServiceConfiguration
    {
        public IConfiguration ReportingEngineConfiguration { get; set; }

        public string HostAppId { get; set; }

        public IStorage Storage { get; set; }

        public IReportSourceResolver ReportSourceResolver { get; set; }
    }

    public class ClientReportSource
    {
        public string Report { get; set; }

        public Dictionary<string, object> ParameterValues { get; set; }
    }
}

namespace Telerik.Reporting.Cache.Interfaces
{
    /// <summary>
    /// This stub's storage holds byte values only and offers no locking. Telerik's IStorage also
    /// has lock, string and set members.
    /// </summary>
    public interface IStorage
    {
        bool Exists(string key);

        byte[] GetBytes(string key);

        void SetBytes(string key, byte[] value);

        void Delete(string key);
    }
}

namespace Telerik.Reporting.Cache.File
{
    /// <summary>Keeps each value in a file of its own under the directory.</summary>
    public class FileStorage : IStorage
    {
        private readonly string directory;

        public FileStorage(string directory)
        {
            this.directory = directory;
            Directory.CreateDirectory(directory);
        }

        private string PathOf(string key) =>
            Path.Combine(directory, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))));

        public bool Exists(string key) => System.IO.File.Exists(PathOf(key));

        public byte[] GetBytes(string key) => Exists(key) ? System.IO.File.ReadAllBytes(PathOf(key)) : null;

        public void SetBytes(string key, byte[] value) => System.IO.File.WriteAllBytes(PathOf(key), value);

        public void Delete(string key) => System.IO.File.Delete(PathOf(key));
    }
}
