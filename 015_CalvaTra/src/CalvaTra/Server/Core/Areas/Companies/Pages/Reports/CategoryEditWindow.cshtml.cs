#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_CategoryEditWindow), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/CategoryEditWindow.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports {
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"62d1f04587558da86506d048226a18867d9d7ff0", @"/Areas/Companies/Pages/Reports/CategoryEditWindow.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_CategoryEditWindow : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #line hidden
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral(@"<script type=""text/x-kendo-template"" id=""editWindowTemplate"">
    <style>
        .k-window-content {
            padding: 1em 0;
        }
        .k-edit-label {
            width:20%;
        }
        .k-edit-field {
            width:70%;
            padding-right:15px;
        }
        .k-edit-field > input,
        .k-edit-field > textarea {
            width:100%;
        }

        .k-edit-field > textarea {
            padding: .571em;
        }
    </style>
    <div class=""k-edit-form-container"">
        #if(data.isNew()) {#
            <div class=""k-edit-label"">
                <label for=""isCustom"">Is Custom</label>
            </div>
            <div class=""k-edit-field"">
                <input id=""type-switch"" aria-label=""Category Type Switch"" name=""isCustom"" data-type=""boolean"" data-bind=""isCustom"" />
            </div>
        #} else {#
            #if(data.isCustom) {#
                <div class=""k-edit-label"">
                    <label for=""isCustom"">Type");
            WriteLiteral(@"</label>
                </div>
                <div class=""k-edit-field k-no-editor"">
                    <i class=""i big blue file code outline icon"" title=""Custom""></i><span>Custom Report</span>
                </div>
            #} else {#
                <div class=""k-edit-label"">
                    <label for=""isCustom"">Type</label>
                </div>
                <div class=""k-edit-field k-no-editor"">
                    <i class=""i big disabled file alternate outline icon"" title=""Standard""></i><span>Standard Report</span>
                </div>
            #}#
        #}#
        <div class=""k-edit-label"">
            <label for=""name"">Name</label>
        </div>
        <div data-container-for=""name"" class=""k-edit-field"">
            <input data-lpignore=""true"" type=""text"" class=""k-textbox"" name=""name"" title=""Name"" required=""required"" autocomplete=""off"" data-bind=""value:name"">
        </div>
        <div class=""k-edit-label"">
            <label for=""notes"">Notes</label>
        ");
            WriteLiteral(@"</div>
        <div data-container-for=""notes"" class=""k-edit-field"">
            <textarea type=""text"" class=""k-textarea k-textbox"" name=""notes"" title=""Notes"" data-bind=""value:notes""></textarea>
        </div>
    </div>
</script>");
        }
        #pragma warning restore 1998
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
