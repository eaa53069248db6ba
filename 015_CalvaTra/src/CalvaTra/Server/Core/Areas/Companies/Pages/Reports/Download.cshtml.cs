/*
 * Declares the Download page, whose route template "{id}" takes one id path segment and whose
 * ViewData and Model are typed to DownloadModel. Its ExecuteAsync writes nothing, so a request to
 * this page produces no markup of its own here. The remaining members are framework-injected
 * helpers.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_Download), @"mvc.1.0.razor-page", @"/Areas/Companies/Pages/Reports/Download.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports {
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"6ce40ccab044841836fd18a5a41eede8cb41b71a", @"/Areas/Companies/Pages/Reports/Download.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("RouteTemplate", "{id}")]
    public class Areas_Companies_Pages_Reports_Download : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// The empty body sets no layout and writes no output.
        /// </summary>
        public override async Task ExecuteAsync()
        {
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework assigns these injected helpers after activation; the private setters keep
        /// other code from replacing them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed to DownloadModel, matching the ViewData and Model properties below.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.DownloadModel> Html { get; private set; }
        /// <summary>
        /// Cast of PageContext.ViewData to the DownloadModel-typed dictionary; the result is null
        /// when PageContext is null.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.DownloadModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.DownloadModel>)PageContext?.ViewData;
        /// <summary>
        /// Dereferences ViewData, so reading Model requires PageContext to be set first.
        /// </summary>
        public CalvaTra.Server.Core.Areas.Reports.Pages.Manage.DownloadModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
