/*
 * Renders the report upload panel: two side-by-side drop zones, one for custom and one for
 * standard report files. Once the document is ready, an inline script turns each zone into an
 * auto-uploading Kendo Upload widget. The two widgets are configured alike and differ only in
 * their drop zone and target endpoint, so a file's category depends only on which zone or input it
 * arrives through. After either widget finishes, it calls refreshGrid, which must already exist in
 * the hosting page's global scope.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_ReportUpload), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/ReportUpload.cshtml")]
#pragma checksum "/Areas/Companies/Pages/Reports/ReportUpload.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "3d4e00872e03ae6ebba88feba2da74443c70280f"
namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
    using Microsoft.AspNetCore.Mvc.Razor;
#line 1 "/Areas/Companies/Pages/_ViewImports.cshtml"
using System.Security.Principal;

#line default
#line hidden
#line 2 "/Areas/Companies/Pages/_ViewImports.cshtml"
using System.Security.Claims;

#line default
#line hidden
#line 3 "/Areas/Companies/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#line 4 "/Areas/Companies/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core.Areas.Companies.Pages;

#line default
#line hidden
#line 5 "/Areas/Companies/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core.Pages;

#line default
#line hidden
#line 32 "/Areas/Companies/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Razor;

#line default
#line hidden
#line 1 "/Areas/Companies/Pages/Reports/ReportUpload.cshtml"
using Kendo.Mvc.UI;

#line default
#line hidden
    using Microsoft.AspNetCore.Mvc.Rendering;
    /// <summary>
    /// These checksum attributes store SHA1 hashes of the view source and the shared imports file,
    /// so Razor can tell whether this class still matches those files.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"3d4e00872e03ae6ebba88feba2da74443c70280f", @"/Areas/Companies/Pages/Reports/ReportUpload.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_ReportUpload : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page as fixed text through WriteLiteral. Nothing is awaited, which is
        /// why warning 1998 is suppressed around this method.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // The ids customFiles and standardFiles and the classes custom-drop-zone and
            // standard-drop-zone are the selectors the script below binds to, so renaming one side
            // means renaming the other. This chunk ends mid-word and the next call continues it,
            // so the two writes must stay in this order.
            WriteLiteral("\r\n<div class=\"flex-row xs-pt-20\">\r\n    <div class=\"flex-grow-1\">\r\n        <div class=\"xs-pr-10\">\r\n            <div class=\"ui segment custom-drop-zone\" style=\"border-radius: 0;\">\r\n                <div class=\"ui blue ribbon label\">Drop new CUSTOM reports here</div>\r\n                <div class=\"sm-pt-10\">\r\n                    <input id=\"customFiles\" name=\"customFiles\" type=\"file\" />\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n    <div class=\"flex-grow-1\">\r\n        <div class=\"xs-pl-10\">\r\n            <div class=\"ui segment standard-drop-zone\" style=\"border-radius: 0; \">\r\n                <div class=\"ui grey ribbon label\">Drop new STANDARD reports here</div>\r\n                <div class=\"sm-pt-10\">\r\n                    <input id=\"standardFiles\" name=\"standardFiles\" type=\"file\" />\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>\r\n<script>\r\n    $(document).ready(function () {\r\n        $(\"#customFiles\").kendoUpload({\r\n            \"async\": {\r\n                \"a");
            // With autoUpload set, each accepted file is posted as soon as it is picked or
            // dropped: custom files go to uploadcustom and standard files go to upload. The
            // extension check runs in the browser only, so sales.trdp is sent while sales.pdf is
            // refused before any request. The complete callback runs once the widget's active
            // uploads end, whether they succeed or fail, so the grid reloads after each batch.
            WriteLiteral(@"utoUpload"": true,
                ""saveUrl"": ""/api/companies/reports/manage/uploadcustom""
            },
            ""dropZone"": "".custom-drop-zone"",
            ""validation"": {
                ""allowedExtensions"": [""trdx"", ""trdp""]
            },
            complete: function () {
                refreshGrid();
            }
        });

        $(""#standardFiles"").kendoUpload({
            ""async"": {
                ""autoUpload"": true,
                ""saveUrl"": ""/api/companies/reports/manage/upload""
            },
            ""dropZone"": "".standard-drop-zone"",
            ""validation"": {
                ""allowedExtensions"": [""trdx"", ""trdp""]
            },
            complete: function () {
                refreshGrid();
            }
        });

    });
</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Each RazorInject property is filled from dependency injection when the view is
        /// activated, and its private setter stops the page from replacing it.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Url can build paths for the current request, but the upload addresses in the script are
        /// fixed strings.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed to dynamic, matching the page's dynamic model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
