/*
 * Renders the reports index page by choosing a layout file, storing the title "Manage Reports" in
 * ViewData, and writing a single div with a fixed notice. The page itself builds no links and no
 * scripts, and its ExecuteAsync performs no navigation. ViewData and Model are typed to
 * IndexModel, and the helper properties are filled by framework injection.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_Index), @"mvc.1.0.razor-page", @"/Areas/Companies/Pages/Reports/Index.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports {
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"0dde4bcc2ac3990a206b09012c29747a2d50effc", @"/Areas/Companies/Pages/Reports/Index.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Runs synchronously despite async; layout and title are set before the only literal is
        /// written.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // Unlike the category page, this layout path includes the .cshtml extension; both are
            // resolved relative to this page's folder.
            Layout = "./Shared/_Layout.cshtml";
            // Stored in ViewData under "Title" for whatever view reads that key.
            ViewData["Title"] = "Manage Reports";
            // The notice text is static markup only.
            WriteLiteral("<div>This page auto redirects to Reports</div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework sets these injected helpers after the page is activated.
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
        /// Html is typed to IndexModel, the same type the ViewData and Model properties use.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.IndexModel> Html { get; private set; }
        /// <summary>
        /// Yields null when PageContext is null, because of the null-conditional access.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.IndexModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.IndexModel>)PageContext?.ViewData;
        /// <summary>
        /// Needs ViewData to be non-null, so it must not be read before PageContext is assigned.
        /// </summary>
        public CalvaTra.Server.Core.Areas.Reports.Pages.Manage.IndexModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
