/*
 * Supplies the edit dialog for a stylesheet: a Kendo template whose form shows the type, name,
 * notes and a categories area, with Update and Cancel buttons. It also defines prepareEditWindow,
 * which compiles the template into the global editWindowTemplate and turns #editWindow into a
 * hidden modal window stored in the global editWindow. The form fields bind through data-bind to
 * the item the template is rendered for. The buttons act on a global grid's data source, so grid,
 * editWindow and the #editWindow element must all exist before a button is clicked.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_StylesheetEditWindow), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/StylesheetEditWindow.cshtml")]
#pragma checksum "/Areas/Companies/Pages/Reports/StylesheetEditWindow.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "fc9aa55f327bcc297276d1a61bd2878cdb42af78"
namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports
{
    #line hidden
    using System;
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
#line 1 "/Areas/Companies/Pages/Reports/StylesheetEditWindow.cshtml"
using Kendo.Mvc.UI;

#line default
#line hidden
    using Microsoft.AspNetCore.Mvc.Rendering;
    /// <summary>
    /// These hashes of the view source and shared imports let Razor tell whether this class is out
    /// of date.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"fc9aa55f327bcc297276d1a61bd2878cdb42af78", @"/Areas/Companies/Pages/Reports/StylesheetEditWindow.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_StylesheetEditWindow : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the template and script as three consecutive fixed chunks. A chunk can end
        /// mid-word, so the calls must stay in this order.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // The style block lives inside the template, so its sizes apply only once the template
            // is rendered into the page: labels take 20% and fields 70%, with inputs stretched to
            // full width. The isCustom test picks the type row. A truthy value shows the blue code
            // icon with Custom Stylesheet, while false, null or a missing property falls through
            // to the disabled icon with Standard Stylesheet.
            WriteLiteral("<script type=\"text/x-kendo-template\" id=\"editWindowTemplate\">\r\n    <style>\r\n        .k-window-content {\r\n            padding: 1em 0;\r\n        }\r\n        .k-edit-label {\r\n            width:20%;\r\n        }\r\n        .k-edit-field {\r\n            width:70%;\r\n            padding-right:15px;\r\n        }\r\n        .k-edit-field > input,\r\n        .k-edit-field > textarea {\r\n            width:100%;\r\n        }\r\n\r\n        .k-edit-field > textarea {\r\n            padding: .571em;\r\n        }\r\n    </style>\r\n    <div class=\"k-edit-form-container\">\r\n        #if(data.isCustom) {#\r\n            <div class=\"k-edit-label\">\r\n                <label for=\"isCustom\">Type</label>\r\n            </div>\r\n            <div class=\"k-edit-field k-no-editor\">\r\n                <i class=\"i big blue file code outline icon\" title=\"Custom\"></i><span>Custom Stylesheet</span>\r\n            </div>\r\n        #} else {#\r\n            <div class=\"k-edit-label\">\r\n                <label for=\"isCustom\">Type</label>\r\n            </div>\r\n            <div class=\"k-edi");
            // The value:name and value:notes bindings tie the inputs two-way to the bound item's
            // fields, so typing changes the item directly. The required attribute marks the name
            // as mandatory for any validation run over the form, and autocomplete is off so the
            // browser offers no earlier entries.
            WriteLiteral(@"t-field k-no-editor"">
                <i class=""i big disabled file alternate outline icon"" title=""Standard""></i><span>Standard Stylesheet</span>
            </div>
        #}#
        <div class=""k-edit-label"">
            <label for=""name"">Name</label>
        </div>
        <div data-container-for=""name"" class=""k-edit-field"">
            <input data-lpignore=""true"" type=""text"" class=""k-textbox"" name=""name"" title=""Name"" required=""required"" autocomplete=""off"" data-bind=""value:name"">
        </div>
        <div class=""k-edit-label"">
            <label for=""notes"">Notes</label>
        </div>
        <div data-container-for=""notes"" class=""k-edit-field"">
            <textarea type=""text"" class=""k-textarea k-textbox"" name=""notes"" title=""Notes"" data-bind=""value:notes""></textarea>
        </div>
        <div class=""k-edit-label"">
            <label for=""categories"">Categories</label>
        </div>
        <div data-container-for=""categories"" class=""k-edit-field"">
            <div id=""categoryG");
            // Update sends every pending change in grid's data source with sync and closes the
            // window at once. Because sync does not block, the window is gone before the server
            // answers. Cancel discards changes not yet synced, which undoes edits made through the
            // bindings. The variables categoryGrid and Stylesheet are declared at page level, so
            // any script on the page can reach them. prepareEditWindow sets no width, so the
            // window sizes to its content.
            WriteLiteral(@"rid""></div>
        </div>
        <div class=""k-edit-buttons k-state-default"">
            <a role=""button"" class=""k-button k-button-icontext k-primary k-grid-update"" onclick=""grid.dataSource.sync(); editWindow.close();""><span class=""k-icon k-i-check""></span>Update</a>
            <a role=""button"" class=""k-button k-button-icontext k-grid-cancel"" onclick=""grid.dataSource.cancelChanges(); editWindow.close();""><span class=""k-icon k-i-cancel""></span>Cancel</a>
        </div>
    </div>
</script>
<script type=""text/javascript"">
    var categoryGrid;
    var Stylesheet;
    function prepareEditWindow() {
        editWindowTemplate = kendo.template($(""#editWindowTemplate"").html());
        editWindow = $(""#editWindow"").kendoWindow({
            title: ""Edit Stylesheet"",
            visible: false, //the window will not appear before its .open method is called
            modal: true,
            resizable: false
        }).data(""kendoWindow"");
    }
</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Each of these helpers is filled from dependency injection when the view is activated,
        /// and its private setter keeps the page from reassigning it.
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
