#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_ReportEditWindow), @"mvc.1.0.view", @"/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports
{
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 1 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core;

    #line default
    #line hidden
    #line 1 "/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml"
    using CalvaTra.Server.Core.Areas.Companies;

    #line default
    #line hidden
    #line 2 "/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml"

    #line default
    #line hidden
    #line 1 "/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml"
    using CalvaTra.Server.Core.Areas.Companies.Models;

    #line default
    #line hidden
    #line 3 "/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml"

    #line default
    #line hidden
    #line 1 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Models;

    #line default
    #line hidden
    #line 2 "/Areas/Companies/Pages/_ViewImports.cshtml"

    #line default
    #line hidden
    #line 3 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Areas.Companies.Models;

    #line default
    #line hidden
    #line 4 "/Areas/Companies/Pages/_ViewImports.cshtml"

    #line default
    #line hidden
    #line 5 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using System.Security.Claims;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"06760dcc3c5639953f1a0c87acfc1ad8bd5406dd", @"/Areas/Companies/Pages/Reports/ReportEditWindow.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_ReportEditWindow : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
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
        #if(data.isCustom) {#
        <div class=""k-edit-label"">
            <label for=""isCustom"">Type</label>
        </div>
        <div class=""k-edit-field k-no-editor"">
            <i class=""i big blue file code outline icon"" title=""Custom""></i><span>Custom Report</span>
        </div>
        #} else {#
        <div class=""k-edit-label"">
            <label for=""isCustom"">Type</label>
        </div>
        <div class=""k-edit-field k-no-editor"">
            <i class=");
            WriteLiteral(@"""i big disabled file alternate outline icon"" title=""Standard""></i><span>Standard Report</span>
        </div>
        #}#
        <div class=""k-edit-label"">
            <label for=""cramId"">CRAM Id</label>
        </div>
        <div data-container-for=""cramId"" class=""k-edit-field"">
            <input data-lpignore=""true"" type=""text"" class=""k-textbox"" name=""cramId"" title=""CRAM Id"" data-bind=""value:cramId"" autocomplete=""off"">
        </div>
        <div class=""k-edit-label"">
            <label for=""name"">Name</label>
        </div>
        <div data-container-for=""name"" class=""k-edit-field"">
            <input data-lpignore=""true"" type=""text"" class=""k-textbox"" name=""name"" title=""Name"" required=""required"" autocomplete=""off"" data-bind=""value:name"">
        </div>
        <div class=""k-edit-label"">
            <label for=""printChannelId"">Print Channel</label>
        </div>
        <div data-container-for=""printChannelId"" class=""k-edit-field"">
            <input name=""printChannelId""
          ");
            WriteLiteral(@"  data-bind=""value:printChannelId""
            data-value-field=""id""
            data-text-field=""name""
            data-source=""printChannelsSource""
            data-role=""dropdownlist""
            data-value-primitive=""true"" />
        </div>
        <div class=""k-edit-label"">
            <label for=""defaultParameters"">Default Parameters</label>
        </div>
        <div data-container-for=""defaultParameters"" class=""k-edit-field"">
            <input data-lpignore=""true"" autocomplete=""off"" autocorrect=""off"" autocapitalize=""off"" spellcheck=""false"" type=""text"" class=""k-textbox"" name=""defaultParameters"" title=""Default Parameters"" required=""required"" autocomplete=""off"" data-bind=""value:defaultParameters"">
        </div>
        <div class=""k-edit-label"">
            <label for=""notes"">Notes</label>
        </div>
        <div data-container-for=""notes"" class=""k-edit-field"">
            <textarea type=""text"" class=""k-textarea k-textbox"" name=""notes"" title=""Notes"" data-bind=""value:notes""></texta");
            WriteLiteral(@"rea>
        </div>
        <div class=""k-edit-label"">
            <label for=""categories"">Categories</label>
        </div>
        <div data-container-for=""categories"" class=""k-edit-field"">
            <div id=""categoryGrid""></div>
        </div>
        <div class=""k-edit-buttons k-state-default"">
            <a role=""button"" class=""k-button k-button-icontext k-primary k-grid-update"" onclick=""grid.dataSource.sync(); categoryGrid.dataSource.sync(); editWindow.close();""><span class=""k-icon k-i-check""></span>Update</a>
            <a role=""button"" class=""k-button k-button-icontext k-grid-cancel"" onclick=""grid.dataSource.cancelChanges(); editWindow.close();""><span class=""k-icon k-i-cancel""></span>Cancel</a>
        </div>
    </div>
</script>
<script type=""text/javascript"">
    var categoryGrid;
    var report;

    var printChannelsSource = new kendo.data.DataSource({
                    type: ""json"",
                    transport: {
                        read: {
                      ");
            WriteLiteral(@"      url: ""/api/companies/printchannels/company"",
                        }
                    },
                    schema: {
                        model: {
                            id: ""id"",
                            fields: {
                                name: {}
                            }
                        }
                    }
                });

    function prepareEditWindow() {
        editWindowTemplate = kendo.template($(""#editWindowTemplate"").html());
        editWindow = $(""#editWindow"").kendoWindow({
            title: ""Edit Report"",
            visible: false, //the window will not appear before its .open method is called
            modal: true,
            resizable: false,
            open: function () {
                report = grid.dataItem(grid.select());
                var url = ""/api/companies/reports/manage/"" + report.id + ""/categories?custom="" + report.isCustom;

                var categoryGridDataSource = new kendo.data.DataSource({
");
            WriteLiteral(@"                    type: ""json"",
                    transport: {
                        read: {
                            url: url
                        },
                        update: {
                            url: url,
                            contentType: ""application/json"",
                            method: ""POST""
                        },
                        destroy: {
                            url: url,
                            contentType: ""application/json"",
                            method: ""DELETE""
                        },
                        parameterMap: function (data, operation) {
                            if (operation !== ""read"") {
                                return kendo.stringify(data);
                            }
                        }
                    },
                    schema: {
                        model: {
                            id: ""id"",
                            fields: {
                        ");
            WriteLiteral(@"        id: {},
                                name: {}
                            }
                        }
                    }
                });

                categoryGrid = $(""#categoryGrid"").kendoGrid({
                    dataSource: categoryGridDataSource,
                    toolbar: [{ name: ""create"", text: ""Add To Category"" }],
                    editable: ""inline"",
                    columns: [
                        { field: ""id"", title: ""Name"", width: ""180px"", editor: categoryDropDownEditor, template: ""#=name#"" },
                        { command: { template: ""<a class='k-grid-delete' title='Remove from Category'><span class='k-icon k-i-trash'></span></a>"" }, width: ""35px""}
                    ]
                }).data(""kendoGrid"");

                editWindow.center();
            }
        }).data(""kendoWindow"");

        function categoryDropDownEditor(container, options) {
            $('<input required name=""' + options.field + '""/>')
                .app");
            WriteLiteral(@"endTo(container)
                .kendoDropDownList({
                    autoBind: false,
                    dataTextField: ""name"",
                    dataValueField: ""id"",
                    dataSource: {
                        type: ""json"",
                        transport: {
                            read: ""/api/companies/reports/categories/list""
                        }
                    }
                });
        }
    }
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
