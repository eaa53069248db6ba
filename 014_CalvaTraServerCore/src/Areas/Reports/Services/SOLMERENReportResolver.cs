/*
 * Turns stored report records into Telerik report sources for the current request's company. The
 * constructor reads that company's connection string and provider from configuration, and its
 * display name from the application database. Resolve, called by the reporting engine, and
 * ResolveAsync look up a report record and the report stylesheet. CreateReportInstance unpacks the
 * definition and applies the stylesheet and a default document name. UpdateReportSource then walks
 * the report's parameters, items and sub-reports, pointing each SQL data source it reaches at the
 * company's connection.
 */
using System.Security.Authentication;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Core.Areas.Stylesheets.Controllers;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Services;
using Telerik.Reporting.XmlSerialization;

namespace CalvaTra.Server.Core.Areas.Reports.Services
{
    public class SOLMERENReportResolver : IReportSourceResolver
    {

        private readonly StylesheetsService stylesheetsService;
        private readonly ReportsService reportsService;
        private readonly string connectionString;
        private readonly string providerName;
        public string CompanyName { get; set; }

        public SOLMERENReportResolver(
            IConfiguration configuration, 
            IHttpContextAccessor httpContextAccessor,
            ReportsService reportsService,
            StylesheetsService stylesheetsService,
            ApplicationDbContext context)
        {
            this.stylesheetsService = stylesheetsService;
            this.reportsService = reportsService;
            // Reads the company from the current HTTP request, which selects the configuration
            // entries: company "7" reads connection strings "Telerik.Reporting.7:connectionString"
            // and "Telerik.Reporting.7:providerName".
            string companyId = httpContextAccessor.HttpContext.Request.GetCompanyId();
            string settingsPath = "Telerik.Reporting." + companyId;

            connectionString = configuration.GetConnectionString(settingsPath + ":connectionString");
            providerName = configuration.GetConnectionString(settingsPath + ":providerName");
            // Requires a company row with this id; if there is none, FirstOrDefault returns null
            // and reading Name throws.
            CompanyName = context.Companies.FirstOrDefault(c => c.Id == companyId).Name;
        }

        public Telerik.Reporting.ReportSource Resolve(string report, OperationOrigin operationOrigin,
            IDictionary<string, object> currentParameterValues)
        {


            // The engine passes the report as an encoded string; decoding yields the stored id and
            // the Custom flag, which are passed on to the record lookup.
            var reportId = ReportQueryHelpers.DecodeReportId(report, true);

            CalvaTra.DataModels.Reports.Report reportRecord
                = reportsService.GetById(reportId.Id, reportId.Custom);

            CalvaTra.DataModels.Reports.Stylesheet stylesheet = stylesheetsService.GetReportStylesheet();

            return CreateReportInstance(reportId.Id, reportRecord, stylesheet?.Styles);
        }


        /// <summary>
        /// Async counterpart of Resolve for callers that already hold a decoded id and custom flag;
        /// it does the same lookups and builds the source the same way.
        /// </summary>
        public async Task<ReportSource> ResolveAsync(string id, bool custom)
        {
            

            CalvaTra.DataModels.Reports.Report reportRecord = await reportsService.GetByIdAsync(id, custom);
                
            CalvaTra.DataModels.Reports.Stylesheet stylesheet =  await stylesheetsService.GetReportStylesheetAsync();

            return CreateReportInstance(id, reportRecord, stylesheet?.Styles);
        }

        private ReportSource CreateReportInstance(string id, DataModels.Reports.Report reportRecord, byte[] styles)
        {
            // Fails with the requested id in the message, since a missing record has no definition
            // to unpack.
            if (reportRecord == null)
                throw new ApplicationException(string.Concat("Invalid report Id: ", id));

            Report report = this.UnpackageReportBytes(reportRecord.Definition);


            // Only a report with exactly one external stylesheet has it swapped for the stored
            // styles. Reports with none or several keep theirs, and so does any report when no
            // stylesheet is stored.
            if (report.ExternalStyleSheets.Count == 1 && styles != null)
            {
                report.ExternalStyleSheets.Clear();
                report.ExternalStyleSheets.Add(
                    new ExternalStyleSheet(new MemoryStream(styles)));
            }
            // Gives exported documents a name when the definition has none: report "Aging" for
            // company "North" becomes "Aging - North".
            if(string.IsNullOrWhiteSpace(report.DocumentName))
            {
                report.DocumentName = report.Name + " - " + CompanyName;
            }

            // Wrapping the report as an instance source lets UpdateReportSource rewrite its data
            // sources in place before it is returned.
            return UpdateReportSource(new InstanceReportSource
            {
                ReportDocument = report
            });
        }





        /// <summary>
        /// Uses inside the SetConnectionString methods to decide
        /// which ReportSource should be updated
        /// </summary>
        /// <param name="sourceReportSource"></param>
        /// <returns></returns>
        public ReportSource UpdateReportSource(ReportSource sourceReportSource)
        {
            // Each branch returns an InstanceReportSource whose SQL data sources use this
            // company's connection; any other source type throws NotImplementedException.
            if (sourceReportSource is UriReportSource uriReportSource)
            {
                this.ValidateReportSource(uriReportSource.Uri);
                // A file-based source is re-resolved by its file name, which is a stored report's
                // id (report ids keep the file's extension).
                string fileReportId = Path.GetFileName(uriReportSource.Uri);
                // Non-custom records are tried first, so a custom report with the same file name
                // is used only when no non-custom one exists.
                CalvaTra.DataModels.Reports.Report fileReportRecord
                    = reportsService.GetById(fileReportId, false) ?? reportsService.GetById(fileReportId, true);
                return CreateReportInstance(fileReportId, fileReportRecord, stylesheetsService.GetReportStylesheet()?.Styles);
            }

            if (sourceReportSource is XmlReportSource xmlReportSource)
            {
                this.ValidateReportSource(xmlReportSource.Xml);
                Report report = this.DeserializeReport(xmlReportSource);
                SetConnectionString(report);
                // Parameters set on the XML source are copied onto the new instance source so they
                // carry over to the rebuilt report.
                return this.CreateInstanceReportSource(report, xmlReportSource);
            }

            // An instance source already holds a live report, so it is updated in place and the
            // same object is returned.
            if (sourceReportSource is InstanceReportSource)
            {
                var instanceReportSource = (InstanceReportSource)sourceReportSource;
                SetConnectionString((ReportItemBase)instanceReportSource.ReportDocument);
                return instanceReportSource;


            }

            if (sourceReportSource is TypeReportSource typeReportSource)
            {
                string reportTypeName = typeReportSource.TypeName;
                this.ValidateReportSource(reportTypeName);
                // The type name must be resolvable by Type.GetType; otherwise reportType is null
                // and Activator.CreateInstance throws.
                Type reportType = Type.GetType(reportTypeName);
                Report report = (Report)Activator.CreateInstance(reportType);
                SetConnectionString(report);
                return this.CreateInstanceReportSource(report, typeReportSource);
            }

            throw new NotImplementedException("Handler for the used ReportSource type is not implemented.");
        }

        private ReportSource CreateInstanceReportSource(IReportDocument report, ReportSource originalReportSource)
        {
            var instanceReportSource = new InstanceReportSource() { ReportDocument = report };
            instanceReportSource.Parameters.AddRange(originalReportSource.Parameters);
            return instanceReportSource;
        }

        private void ValidateReportSource(string value)
        {
            // Values beginning with "=" after trimming, such as "= Parameters.Path.Value", are
            // rejected because they are expressions rather than a concrete file, XML or type name.
            if (value.Trim().StartsWith("="))
            {
                throw new InvalidOperationException("Expressions for ReportSource are not supported when changing the connection string dynamically");
            }
        }

        private Report UnpackageReportBytes(byte[] bytes)
        {
            var reportPackager = new ReportPackager();
            using (var reportDefinition = new MemoryStream(bytes))
            {
                var report = (Report)reportPackager.UnpackageDocument(reportDefinition);
                return report;
            }
        }

        private Report DeserializeReport(XmlReportSource xmlReportSource)
        {
            var settings = new XmlReaderSettings();
            // Whitespace-only nodes are skipped while the report XML is read into a Report object.
            settings.IgnoreWhitespace = true;

            var reader = new StringReader(xmlReportSource.Xml);

            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                var returnReportObject = new ReportXmlSerializer();
                Report report = (Report)returnReportObject.Deserialize(xmlReader);
                return report;
            }
        }



        private void SetConnectionString(ReportItemBase reportItemBase)
        {
            // A report or container with no items returns here before its own data source and
            // parameters are touched.
            if (reportItemBase.Items.Count < 1) return;

            // set connection string for the report data sources
            if (reportItemBase is Report rpt)
            {
                if (rpt.DataSource is Telerik.Reporting.SqlDataSource sqlDataSource)
                {
                    sqlDataSource.ConnectionString = this.connectionString;
                    sqlDataSource.ProviderName = this.providerName;
                }

                // set connection string for the report parameters data sources
                foreach (var parameter in rpt.ReportParameters)
                {
                    // Without this, parameters whose available values come from SQL would keep the
                    // connection stored in the definition.
                    if (parameter.AvailableValues.DataSource is Telerik.Reporting.SqlDataSource)
                    {
                        ((Telerik.Reporting.SqlDataSource)parameter.AvailableValues.DataSource).ConnectionString = this.connectionString;
                        ((Telerik.Reporting.SqlDataSource)parameter.AvailableValues.DataSource).ProviderName = this.providerName;
                    }
                }
            }

            // go through all report elements and set the connection string for the data sources
            foreach (var item in reportItemBase.Items)
            {
                // set connection string for sub-reports and check for nested sub-reports
                this.SetConnectionString(item);
                // Recursing into the item first covers panels and other nested containers. A
                // sub-report's own source is then converted through UpdateReportSource, so its
                // report gets the same connection and its nested sub-reports are handled the same
                // way.
                if (item is SubReport subReport)
                {
                    subReport.ReportSource = UpdateReportSource(subReport.ReportSource);
                }

                // set data sources for different report elements (e.g. pie chart)
                if (item is DataItem dataItem)
                {
                    if (dataItem.DataSource is Telerik.Reporting.SqlDataSource)
                    {
                        (dataItem.DataSource as Telerik.Reporting.SqlDataSource).ConnectionString = this.connectionString;
                        (dataItem.DataSource as Telerik.Reporting.SqlDataSource).ProviderName = this.providerName;
                    }
                }
            }
        }
    }
}
