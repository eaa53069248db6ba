/*
 * Renders a fixed 404 "Resource Not Found" page. The assembly attribute registers Pages_NotFound
 * as the Razor page for /Pages/NotFound.cshtml. ExecuteAsync first stores the page title in
 * ViewData, then writes static HTML with inline styles, a 404 heading, an apology and a link to
 * customer support. The framework fills the RazorInject helper properties, and ViewData and Model
 * both read through PageContext, which must be set before the page runs.
 */
[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(CalvaTra.Server.Core.Pages_NotFound), @"mvc.1.0.razor-page", @"/Pages/NotFound.cshtml")]
namespace CalvaTra.Server.Core
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 3 "/Pages/NotFound.cshtml"
    using CalvaTra.Server.Shared;
    
    #line default
    #line hidden
    #line 1 "/Pages/_ViewImports.cshtml"
    using CalvaTra.Server;
    
    #line default
    #line hidden
    #line 2 "/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core;
    
    #line default
    #line hidden
    #line 3 "/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Models;
    
    #line default
    #line hidden
    #line 4 "/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Pages;
    
    #line default
    #line hidden
#pragma warning disable 1591
    /// <summary>
    /// Each attribute pairs a source path with its SHA1 checksum, one for the page and one for its
    /// imports.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"28a0e5e9554753f728909911708cf807758561d9", @"/Pages/NotFound.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"e5dadf3876187d0ee49030628dde57d852bd3f05", @"/Pages/_ViewImports.cshtml")]
    public class Pages_NotFound : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        /// <summary>
        /// Nothing is awaited, which is why warning 1998 is disabled around this method. Output is
        /// written in order: title first, then the markup.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#line 1 "/Pages/NotFound.cshtml"
  
    // This goes through the typed ViewData property below, so it fails if PageContext is not set
    // yet.
    ViewData["Title"] = "Not Found";

#line default
#line hidden
            WriteLiteral(@"
    <style>
        .large {
            font-size: 75px;
            line-height: 75px;
        }

        .large,
        .medium {
            font-weight: bold;
            color: #d2d0d0;
        }

        .details {
            color: #d2d0d0;
            max-width: 325px;
            padding-left: 25px;
        }
    </style>

    <div class=""md-pt-20 flex-column align-items-center"">
        <div");
            // The attribute has zero values, so this pair writes an empty class attribute on the
            // inner div.
            BeginWriteAttribute("class", " class=\"", 503, "\"", 511, 0);
            EndWriteAttribute();
            // The support link opens in a new tab through target="_blank".
            WriteLiteral(@">
            <div class=""flex-column align-items-center"">
                <div class=""flex-row align-items-end"">
                    <div>
                        <div class=""large"">404</div>
                        <div class=""medium"">Resource Not Found</div>
                    </div>
                    <div class=""details"">
                        <div>Sorry, we weren't expecting this to happen.<br />Our code <strong>obviously</strong> needs to be improved.</div>
                        <div>Please tell your <a target=""_blank"" href=""https://www.calvatra.example/#dealers"">customer support rep</a> about<br />this incident so we can fix it.</div>
                    </div>
                </div>
                <div class=""ui divider"" style=""width: 100%;""></div>
                <div>SOLMEREN Software: Empowering business except for when it can't be found :(</div>
            </div>
        </div>
    </div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The framework sets these RazorInject properties when it activates the page, and the
        /// private setters keep page code from replacing them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<CalvaTra.Server.Core.Pages.NotFoundModel> Html { get; private set; }
        /// <summary>
        /// This returns null when PageContext is null, and the cast throws if the dictionary is not
        /// typed for NotFoundModel.
        /// </summary>
        public ViewDataDictionary<CalvaTra.Server.Core.Pages.NotFoundModel> ViewData => (ViewDataDictionary<CalvaTra.Server.Core.Pages.NotFoundModel>)PageContext?.ViewData;
        /// <summary>
        /// This dereferences ViewData without a null check, so it throws when PageContext is
        /// missing.
        /// </summary>
        public CalvaTra.Server.Core.Pages.NotFoundModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
