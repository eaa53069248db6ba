/*
 * Supplies the delete-confirmation dialog for stylesheets: a Kendo template with the question and
 * Yes/No buttons, plus prepareDeleteWindow. That function compiles the template and turns the
 * #deleteWindow element into a hidden modal window. It has to run after both elements exist in the
 * DOM and before anything renders the template or opens the window, because it is what sets the
 * globals delWinTemplate and deleteWindow.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_StylesheetDeleteWindow), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/StylesheetDeleteWindow.cshtml")]
#pragma checksum "/Areas/Companies/Pages/Reports/StylesheetDeleteWindow.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "88270ff9ed5ab655e2efecb55c293108227c32de"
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
#line 1 "/Areas/Companies/Pages/Reports/StylesheetDeleteWindow.cshtml"
using Kendo.Mvc.UI;

#line default
#line hidden
    using Microsoft.AspNetCore.Mvc.Rendering;
    /// <summary>
    /// These hashes of this view's source and of the shared imports let Razor tell whether the
    /// class still matches its files.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"88270ff9ed5ab655e2efecb55c293108227c32de", @"/Areas/Companies/Pages/Reports/StylesheetDeleteWindow.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_StylesheetDeleteWindow : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Emits the template and script as one fixed block. Nothing is awaited and nothing depends
        /// on a model.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // The text/x-kendo-template type keeps the browser from running or showing the block,
            // and kendo.template reads it by its id. In the template, #: name # writes the item's
            // name HTML-encoded, so a name such as A<b> appears as those literal characters. The
            // Yes and No buttons carry only ids, and those ids are how click handling gets tied to
            // them. In the script, delWinTemplate and deleteWindow are assigned without var, so in
            // non-strict script they become globals. The .data("kendoWindow") call stores the
            // widget itself rather than its jQuery wrapper.
            WriteLiteral(@"<script type=""text/x-kendo-template"" id=""deleteWindowTemplate"">
    <p> Delete <strong>#: name #</strong>?</p>
    <div class=""flex-row"">
        <div class=""flex-grow-1""></div>
        <button class=""k-button k-primary"" id=""yesButton"">Yes</button>
        <button class=""k-button"" id=""noButton""> No</button>
    </div>
</script>
<script type=""text/javascript"">
    function prepareDeleteWindow() {
        delWinTemplate = kendo.template($(""#deleteWindowTemplate"").html());

        deleteWindow = $(""#deleteWindow"").kendoWindow({
            title: ""Delete Stylesheet?"",
            visible: false, //the window will not appear before its .open method is called
            modal: true,
            width: ""400px"",
            resizable: false
        }).data(""kendoWindow"");
    }
</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// These helpers are filled from dependency injection when the view is activated, and their
        /// private setters stop the page from replacing them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
