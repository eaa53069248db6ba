/*
 * Writes a reusable delete-confirmation fragment: a Kendo template that shows "Delete <name>?"
 * with Yes and No buttons, plus a prepareDeleteWindow script function. The fragment runs nothing
 * on its own. A page that includes it must call prepareDeleteWindow and must contain a
 * #deleteWindow element for the window to attach to.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_ReportDeleteWindow), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/ReportDeleteWindow.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports {
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b860871dfe4a18d8a7e840cb13974384fc01a07e", @"/Areas/Companies/Pages/Reports/ReportDeleteWindow.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_ReportDeleteWindow : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Writes only literal markup and does not use the dynamic model.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // prepareDeleteWindow assigns delWinTemplate and deleteWindow without var, so in
            // non-strict script they become page-wide globals. Callers must run it before
            // rendering the template or opening the window. The template's "#: name #"
            // HTML-encodes the item's name field, so every data item passed in needs a name. The
            // window starts hidden, modal, 400px wide and not resizable, and appears only when
            // open is called.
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
            title: ""Delete Report?"",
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
        /// Filled by framework injection after activation; the private setters keep outside code
        /// from replacing these helpers.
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
        /// Typed to dynamic because this view declares no model type.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
