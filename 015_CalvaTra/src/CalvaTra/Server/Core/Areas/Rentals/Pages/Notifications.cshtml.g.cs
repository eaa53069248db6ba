#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Areas_Rentals_Pages_Notifications), @"mvc.1.0.razor-page", @"/Areas/Rentals/Pages/Notifications.cshtml")]

namespace CalvaTra.Server.Core.Areas.Rentals.Pages
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    #nullable restore
    #line 1 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core;

    #line default
    #line hidden
    #line 2 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/_ViewImports.cshtml"

    #line default
    #line hidden
    #line 4 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/_ViewImports.cshtml"

    #line default
    #line hidden
    #line 5 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/_ViewImports.cshtml"

    #line default
    #line hidden

#line default
#line hidden
#nullable restore
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"819aec4f5393fb0e5fe301a0b8098470a6b62fbe", @"/Areas/Rentals/Pages/Notifications.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages_Notifications : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 2 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/Notifications.cshtml"
  
    ViewData["Title"] = "Rentals - Notifications";

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n<style>\r\n    .tabbed-content {\r\n        margin: 15px;\r\n    }\r\n\r\n    fieldset {\r\n        margin: 0 20px 10px 0;\r\n        border: solid #bfbfbf;\r\n        border-width: 1px 0 0 0;\r\n    }\r\n\r\n    .fluid {\r\n        width: 100%;\r\n    }\r\n\r\n    [role=gridcell] {\r\n        text-overflow: unset !important;\r\n    }\r\n</style>\r\n\r\n<div class=\"tabbed-content\">\r\n    <div class=\"flex-row\">\r\n        <div>\r\n            <fieldset class=\"k-fieldset\">\r\n                <legend>Unread SMS</legend>\r\n                <div id=\"sms-grid\" class=\"grid\"></div>\r\n            </fieldset>\r\n            <fieldset class=\"k-fieldset\">\r\n                <legend>Unbilled Surcharges</legend>\r\n                <div id=\"unbilled-grid\" class=\"grid\"></div>\r\n            </fieldset>\r\n            <fieldset class=\"k-fieldset\">\r\n                <legend>Unbilled Rentals</legend>\r\n                <div id=\"unbilled-rentals\" class=\"grid\"></div>\r\n            </fieldset>\r\n        </div>\r\n        <fieldset class=\"k-fieldset\">\r\n            <legend>Returned/Maintenance Items</legend>\r\n            <div id=\"maintenance-grid\" class=\"grid\"></div>\r\n        </fieldset>\r\n    </div>\r\n</div>\r\n\r\n<div id=\"maintenance-text-dialog\"></div>\r\n");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "819aec4f5393fb0e5fe301a0b8098470a6b62fbe5255", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n\r\n<script>\r\n    function onChange() {\r\n        $.map(this.select(), function (item) {\r\n            window.location.href = \'/rentals/scheduler/rentalEdit?id=\' + $(item)[0].cells[0].innerHTML;\r\n        });\r\n    }\r\n\r\n    $(document).ready(function () {\r\n        $(\"#sms-grid\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/notifications/sms\"\r\n                }\r\n            },\r\n            selectable: true,\r\n            columns: [\r\n                {\r\n                    field: \"transactionId\",\r\n                    title: \"Code\",\r\n                    width: 80\r\n                },\r\n                {\r\n                    field: \"fromName\",\r\n                    title: \"Name\"\r\n                },\r\n                {\r\n                    field: \"body\",\r\n                    title: \"Message\"\r\n                }\r\n            ],\r\n            change: function () {\r\n                $.map(this.select(), function (item) {\r\n          ");
            WriteLiteral("          window.location.href = '/sms/legacy?tableName=customer&id=' + $(item)[0].cells[0].innerHTML;\r\n                });\r\n            }\r\n        });\r\n\r\n        $(\"#unbilled-grid\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/notifications/unbilledSurcharges\"\r\n                },\r\n                schema: {\r\n                    model: {\r\n                        fields: {\r\n                            pickupDate: { type: \"Date\" }\r\n                        }\r\n                    }\r\n                }\r\n            },\r\n            selectable: true,\r\n            columns: [\r\n                {\r\n                    field: \"number\",\r\n                    title: \"Number\",\r\n                    width: 100\r\n                },\r\n                {\r\n                    field: \"name\",\r\n                    title: \"Name\"\r\n                },\r\n                {\r\n                    field: \"charges\",\r\n                    title: \"Charges\"\r\n      ");
            WriteLiteral("          },\r\n                { command: [{ text: \"Charges\", click: openCharges, className: \"fluid\", iconClass: \"k-icon k-i-dollar\" }], width: \"130px\" }\r\n            ]\r\n        });\r\n\r\n        $(\"#unbilled-rentals\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/notifications/unbilledRentals\"\r\n                }\r\n            },\r\n            selectable: true,\r\n            columns: [\r\n                {\r\n                    field: \"number\",\r\n                    title: \"Number\",\r\n                    width: 100\r\n                },\r\n                {\r\n                    field: \"name\",\r\n                    title: \"Customer\",\r\n                },\r\n                {\r\n                    field: \"pickupDate\",\r\n                    title: \"Pickup Date\"\r\n                },\r\n                { command: [{ text: \"To Rental\", click: goToRental, className: \"fluid\", iconClass: \"k-icon k-i-redo\" }], width: \"150px\" }\r\n            ]\r\n      ");
            WriteLiteral("  });\r\n\r\n        function goToRental(e) {\r\n            e.preventDefault();\r\n            var dataItem = this.dataItem($(e.currentTarget).closest(\"tr\"));\r\n            window.location.href = '/rentals/scheduler/rentalEdit?id=' + dataItem.rentalId;\r\n        }\r\n\r\n       var maintenanceGrid = $(\"#maintenance-grid\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/notifications/maintenance\"\r\n                }\r\n            },\r\n            selectable: true,\r\n            columns: [\r\n                {\r\n                    field: \"itemId\",\r\n                    title: \"Id\",\r\n                    template: \"#: rentalNumber # - #: itemId #\"\r\n                },\r\n                {\r\n                    field: \"rentalId\",\r\n                    title: \"rentalId\",\r\n                    hidden: true\r\n                },\r\n                {\r\n                    field: \"itemDescription\",\r\n                    title: \"Item\"\r\n                },\r\n    ");
            WriteLiteral("            {\r\n                    field: \"hours\",\r\n                    title: \"Hours\"\r\n                },\r\n                {\r\n                    field: \"maintenanceNotes\",\r\n                    title: \"Notes\"\r\n                },\r\n                {\r\n                    command: [\r\n                        {\r\n                            text: \"Completed\",\r\n                            click: markCompleted,\r\n                            className: \"fluid\",\r\n                            iconClass: \"k-icon k-i-check\"\r\n                        },\r\n                        {\r\n                            text: \"Charges\",\r\n                            click: openCharges,\r\n                            className: \"fluid\",\r\n                            iconClass: \"k-icon k-i-dollar\"\r\n                        },\r\n                        {\r\n                            text: \"Logs\",\r\n                            click: function (e) {\r\n                                e.preventDefault();\r\n                                var tr = $(e.ta");
            WriteLiteral("rget).closest(\"tr\");\r\n                                var data = maintenanceGrid.dataItem(tr);\r\n                                openLogWindow({ rentalId: data.rentalId, status: 4, number: data.rentalNumber });\r\n                            },\r\n                            className: \"fluid\",\r\n                            iconClass: \"k-icon k-i-redo\"\r\n                        }\r\n                    ],\r\n                    width: \"130px\"\r\n                }\r\n            ]\r\n        }).data(\"kendoGrid\");\r\n    });\r\n\r\n    var item;\r\n    function markCompleted(e) {\r\n        e.preventDefault();\r\n        item = this.dataItem($(e.currentTarget).closest(\"tr\"));\r\n\r\n        $(\"#maintenance-text-dialog\").kendoDialog({\r\n            width: \"450px\",\r\n            title: \"Confirm Message\",\r\n            closable: false,\r\n            modal: false,\r\n            content: \"<p>Do you REALLY want to send a message to this customer?<p>\",\r\n            actions: [\r\n                { text: 'No, Changed My Mind', action: sendWithout },\r\n        ");
            WriteLiteral("        { text: 'Yes, Send Message', primary: true, action: sendMessage }\r\n            ]\r\n        });\r\n    }\r\n\r\n    function sendWithout(dataItem) {\r\n        $.ajax({\r\n            url: \"/api/rentals/agreements/\" + item.rentalId + \"/inservice/\" + item.itemId,\r\n            success: function () {\r\n                $(\"#maintenance-grid\").data(\"kendoGrid\").dataSource.read();\r\n                destroyMessagingDialog();\r\n            }\r\n        });\r\n    }\r\n\r\n    function sendMessage(dataItem) {\r\n        $.ajax({\r\n            url: \"/api/rentals/agreements/\" + item.rentalId + \"/inservice/\" + item.itemId + \"?message=true\",\r\n            success: function () {\r\n                $(\"#maintenance-grid\").data(\"kendoGrid\").dataSource.read();\r\n                destroyMessagingDialog();\r\n            }\r\n        });\r\n    }\r\n\r\n    function destroyMessagingDialog() {\r\n        $(\"#maintenance-text-dialog\").data(\"kendoDialog\").destroy();\r\n        $(\"#maintenance-text-dialog\").empty();\r\n        $(\"#maintenance-text-dialog\").remove();\r\n\r\n  ");
            WriteLiteral("      $(\"body\").append(\"<div id='maintenance-text-dialog'></div>\");\r\n    }\r\n\r\n    function openCharges(e) {\r\n        e.preventDefault();\r\n        var dataItem = this.dataItem($(e.currentTarget).closest(\"tr\"));\r\n\r\n        $.ajax({\r\n            url: \"/api/rentals/agreements/\" + dataItem.rentalId + \"/checkoverages\",\r\n            success: function () {\r\n                openChargeWindow(dataItem.rentalId);\r\n            }\r\n        });\r\n    }\r\n</script>\r\n");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<NotificationsModel> Html { get; private set; }
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<NotificationsModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<NotificationsModel>)PageContext?.ViewData;
        public NotificationsModel Model => ViewData.Model;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/RentalItemLogEdit.cshtml", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
