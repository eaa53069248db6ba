/*
 * Renders the rental item log window: a style block and window markup with action buttons, then
 * the SurchargesEdit and _Camera partials, then a script that turns #wnd into a modal Kendo window
 * holding a grid of item logs. openLogWindow has to run first. It sets the page-global rentalId,
 * itemId, type and isRental that autoSetState, itemEditor, getSignature and saveAndCapture read
 * later, and it rebuilds the grid and its DataSource against either a rental's or a single item's
 * log endpoints. Completing a pickup or delivery goes through autoSetState, a confirm dialog, and
 * then a scheduler request that refreshes the host page's rental grids and closes the window.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Shared.Areas_Rentals_Pages_Shared_RentalItemLogEdit), @"mvc.1.0.view", @"/Areas/Rentals/Pages/Shared/RentalItemLogEdit.cshtml")]

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Shared
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/Areas/Rentals/Pages/Shared/RentalItemLogEdit.cshtml"
using CalvaTra.Server.Core;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Record SHA1 checksums of the markup file and of the area's shared imports file that this
    /// page depends on.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"e3354ce6e7b8832d3599c0ea4bcd4b88d19666c9", @"/Areas/Rentals/Pages/Shared/RentalItemLogEdit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages_Shared_RentalItemLogEdit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        /// <summary>
        /// Static name attributes for the two partial tags; each is copied into
        /// PartialTagHelper.Name and also added to its tag's attribute list, so the partial
        /// rendered is the one named here.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "SurchargesEdit.cshtml", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "_Camera.cshtml", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0649
        /// <summary>
        /// Context of the tag being rendered; Begin assigns it and End replaces it, so it is only
        /// meaningful between those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0649
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Created on first access with the page's StartTagHelperWritingScope and
        /// EndTagHelperWritingScope, so tag helper output is buffered in its own writing scope
        /// before being written.
        /// </summary>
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
        /// <summary>
        /// Reused for both partial tags; CreateTagHelper makes a fresh instance before each tag, so
        /// no state carries from the surcharges partial to the camera partial.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page top to bottom in one pass: markup, the surcharges partial, the camera
        /// partial, then the script. The inline onclick handlers name functions defined further
        /// down, or openChargeWindow from the surcharges partial; this works because they are only
        /// looked up when clicked.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The hidden .photoButton and .newPhotoButton are never clicked in place;
            // activateImageCapture and activateNewImageCapture clone them into the popup editor's
            // button bar. Open Charge Window passes the global rentalId, so it opens the charges
            // of the rental last loaded by openLogWindow. #autobutton starts with no label until
            // openLogWindow sets it or hides it.
            WriteLiteral("<style>\r\n    .k-grid .k-master-row [role=gridcell] {\r\n        text-overflow: initial;\r\n    }\r\n</style>\r\n\r\n<div id=\"wnd\">\r\n    <div id=\"logs-grid\"></div>\r\n    <div class=\"xs-mt-10 flex-row\">\r\n        <div class=\"flex-grow-1\"></div>\r\n        <div class=\"hidden\">\r\n            <button type=\"button\" class=\"k-button photoButton\" style=\"width: 100px; margin-right:10px;\" onclick=\"openImageCapture(event)\">Photos</button>\r\n            <button type=\"button\" class=\"k-button newPhotoButton\" style=\"width: 100px; margin-right:10px;\" onclick=\"saveAndCapture(event)\">Photos</button>\r\n        </div>\r\n        <button type=\"button\" class=\"k-button\" style=\"width: 150px; margin-right:10px; display:none\" onclick=\"getSignature()\" id=\"signatureButton\">Get Signature</button>\r\n        <button type=\"button\" class=\"k-button\" style=\"width: 150px; margin-right:10px;\" onclick=\"openChargeWindow(rentalId)\">Open Charge Window</button>\r\n        <button type=\"button\" class=\"k-button\" style=\"width: 150px; margin-right:10px;\" onclick=\"autoSetState(");
            // Close goes through closeLogWindow, which destroys the grid before closing the
            // window.
            WriteLiteral(")\" id=\"autobutton\"></button>\r\n        <button type=\"button\" class=\"k-button k-primary\" style=\"width: 100px;\" onclick=\"closeLogWindow()\">Close</button>\r\n    </div>\r\n</div>\r\n\r\n");
            // Opens a self-closing partial tag with an empty body; the id string passed to Begin
            // only keys this tag occurrence.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "e3354ce6e7b8832d3599c0ea4bcd4b88d19666c95400", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 38 "/Areas/Rentals/Pages/Shared/RentalItemLogEdit.cshtml"
// SurchargesEdit.cshtml supplies #chargeWindow and openChargeWindow, which the Open Charge Window
// button above calls.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // When the helper leaves the content untouched, the tag's own child content is
            // rendered instead; with this empty body that adds nothing.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // End pops this context and restores the previous one, so every Begin must be matched
            // by exactly one End.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "e3354ce6e7b8832d3599c0ea4bcd4b88d19666c96516", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 39 "/Areas/Rentals/Pages/Shared/RentalItemLogEdit.cshtml"
// Renders _Camera.cshtml ahead of the script. The script calls intializeCameraWindow and
// initializeCamera and opens the Kendo window on #camera-window without defining any of them
// itself.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Script state is page-global and shared by every openLogWindow call. rentalId is
            // the passed rental's, and null when the window is opened for an item.
            // hasMaintenanceNotesTemplate returns an empty string for null or empty notes.
            // autoSetState counts view(), which is the current page after the status filter, so
            // rows hidden by the filter don't count.
            WriteLiteral(@"

<div id=""text-dialog""></div>
<script>
    var logWindow = $(""#wnd"").kendoWindow({
        width: 700,
        visible: false,
        modal: true,
        title: ""Item Logs""
    }).data(""kendoWindow"");

    var logsDataSource;
    var rentalId = null;
    var itemId = null;
    var type = """";
    var logsGrid = null;
    var currentLogId = null;
    //where we are editing a rental or just an item
    var isRental = true;

    function hasMaintenanceNotesTemplate(data) {
        if (data.maintenanceNotes)
            return `<i class=""fal fa-tools"" title=""Has maintenance notes.""></i>`;
        else
            return """";
    }

    $(document).ready(function () {
        intializeCameraWindow();
    });

    function autoSetState() {
        console.log($(""#logs-grid"").data(""kendoGrid""));
        if ($(""#logs-grid"").data(""kendoGrid"").dataSource.view().length != 0) {
            $(""#text-dialog"").kendoDialog({
                width: ""450px"",
                title: ""Confirm ");
            // The dialog is built only when the current view has at least one log; otherwise only
            // the alert shows and nothing is sent. Both dialog actions set text and then call
            // finallySend, with text true only for "Yes, Send Message". finallySend targets state
            // 3 for "Delivery" and 4 otherwise. For example, rentalId 12, Delivery and Yes give
            // /api/rentals/scheduler/12/setrentalstate/3?text=true.
            WriteLiteral(@"Message"",
                closable: false,
                modal: false,
                content: ""<p>Do you REALLY want to send a message to this customer?<p>"",
                actions: [
                    { text: 'No, Changed My Mind', action: sendWithout },
                    { text: 'Yes, Send Message', primary: true, action: sendMessage }
                ]
            });
        }
        else {
            alert(""Logs must be added for equipment before completing pickup/delivery!"");
        }

        var text = false;
        function sendMessage() {
            text = true;
            finallySend();
        }

        function sendWithout() {
            text = false;
            finallySend();
        }

        function finallySend() {
            $.ajax({
                url: ""/api/rentals/scheduler/"" + rentalId + ""/setrentalstate/"" + (type === ""Delivery"" ? 3 : 4) + ""?text="" + text,
                success: function () {
                    $(""#logs-grid"").data(""ke");
            // On success the log grid is reread, then #grid if the host page has one, otherwise
            // both #deliveries and #pickups. destroyMessagingDialog then replaces #text-dialog so
            // the next autoSetState builds on a fresh element. In openLogWindow, any previous grid
            // is destroyed and emptied first so widgets don't stack on #logs-grid. Status 3 or 5
            // makes type "Pickup", status 1 makes it "Delivery", and anything else or a null
            // rental leaves it empty.
            WriteLiteral(@"ndoGrid"").dataSource.read();
                    if ($(""#grid"").data(""kendoGrid"") === undefined) {
                        $(""#deliveries"").data(""kendoGrid"").dataSource.read();
                        $(""#pickups"").data(""kendoGrid"").dataSource.read();
                    }
                    else {
                        $(""#grid"").data(""kendoGrid"").dataSource.read();
                    }

                    logWindow.close();
                    destroyMessagingDialog();
                }
            });
        }
    }

    function openLogWindow(rental, item) {
        if ($(""#logs-grid"").data(""kendoGrid"") !== undefined) {
            $(""#logs-grid"").data(""kendoGrid"").destroy(); // Destroy the Grid.
            $(""#logs-grid"").empty(); // Empty the Grid content (inner HTML)
        }

        var crudServiceBaseUrl = """";
        type = rental?.status === 3 || rental?.status === 5 ? ""Pickup"" : (rental?.status === 1 ? ""Delivery"" : """");

        if (rental != null) {
            ");
            // A rental selects rental mode with base /api/rentals/rentalitemlogs/{rentalId}.
            // Otherwise item is taken as an item id, rentalId is cleared, and the base becomes
            // /api/rentals/rentalitemlogs/item/{itemId}.
            WriteLiteral(@"isRental = true;
            rentalId = rental.rentalId;
            crudServiceBaseUrl = ""/api/rentals/rentalitemlogs/"" + rentalId;
        }
        else {
            isRental = false;
            rentalId = null;
            itemId = item;
            crudServiceBaseUrl = ""/api/rentals/rentalitemlogs/item/"" + itemId;
        }

        logsDataSource = new kendo.data.DataSource({
            transport: {
                read: {
                    url: crudServiceBaseUrl
                },
                update: {
                    url: crudServiceBaseUrl + ""/items"",
                    contentType: ""application/json"",
                    method: ""PUT""
                },
                destroy: {
                    url: crudServiceBaseUrl + ""/items"",
                    contentType: ""application/json"",
                    method: ""DELETE""
                },
                create: {
                    url: crudServiceBaseUrl + ""/items"",
                    contentType: ""application/json"",
           ");
            // Writes go to base plus "/items", for example PUT
            // /api/rentals/rentalitemlogs/12/items for rental 12. For writes, parameterMap sends a
            // shallow copy whose added value is formatted with kendo.toString's "s" format, so the
            // model keeps its Date; for reads it returns nothing. New rows default rentalId to
            // rental?.rentalId, which is undefined in item mode.
            WriteLiteral(@"         method: ""POST""
                },
                parameterMap: function (data, operation) {
                    if (operation !== ""read"") {
                        var payload = { ...data };
                        payload.added = kendo.toString(payload.added, 's');
                        return kendo.stringify(payload);
                    }
                }
            },
            pageSize: 15,
            schema: {
                model: {
                    id: ""id"",
                    fields: {
                        id: { type: ""string"" },
                        rentalId: { defaultValue: rental?.rentalId },
                        itemId: { type: ""string"" },
                        itemDescription: { type: ""string"" },
                        hours: { type: ""number"" },
                        miles: { type: ""number"" },
                        isClean: { type: ""boolean"" },
                        isTankFull: { type: ""boolean"" },
                        added: { ty");
            // Sorting is single-column and can't return to unsorted; the Item column starts
            // ascending, edits through itemEditor and displays "itemId | itemDescription". Add Log
            // opens the popup editor.
            WriteLiteral(@"pe: ""date"" },
                        status: { type: ""int"" }
                    }
                }
            }
        });

        logsGrid = $(""#logs-grid"").kendoGrid({
            dataSource: logsDataSource,
            height: 250,
            selectable: true,
            resizable: true,
            sortable: {
                mode: ""single"",
                allowUnsort: false
            },
            toolbar: [{ name: ""create"", text: ""Add Log"" }],
            columns: [
                {
                    field: ""itemId"",
                    title: ""Item"",
                    sortable: {
                        initialDirection: ""asc""
                    },
                    editor: itemEditor,
                    template: ""#=itemId + ' | ' + itemDescription#""
                },
                {
                    field: ""hours"",
                    title: ""Hrs"",
                    width: ""100px""
                },
                //{ field: ""miles"", title");
            WriteLiteral(@": ""Miles"" },
                {
                    field: ""isTankFull"",
                    template: '<input type=""checkbox"" #=isTankFull ? ""checked=checked"": """" # disabled=""disabled"">',
                    title: ""Fueled"",
                    width: ""40px""
                },
                {
                    field: ""isClean"",
                    template: '<input type=""checkbox"" #=isClean ? ""checked=checked"": """" # disabled=""disabled"">',
                    title: ""Clean"",
                    width: ""40px""
                },
                {
                    field: ""condition"",
                    title: ""Condition""
                },
                {
                    field: ""maintenanceNotes"",
                    title: ""Maintenance Notes"",
                    template: '#=hasMaintenanceNotesTemplate(data,""maintenanceNotes"")#',
                    width: ""40px""
                },
                {
                    field: ""added"",
                    title: ""Timestamp""");
            // The edit link also calls activateImageCapture. beforeEdit stamps added with the
            // current time only for new rows, which have no id, and stores the edited row's id in
            // currentLogId.
            WriteLiteral(@",
                    editor: timestampEditor,
                    template: ""<span>#=added.toLocaleDateString()# #= itemId #</span>""
                },
                {
                    editor: ""<button class='k-button'>Add Image</button""
                },
                {
                    command: {
                        template: ""<a class='k-grid-edit' onclick=\""activateImageCapture(event)\""><span class='k-icon k-i-edit'></span></a>""
                    },
                    width: ""35px""
                }
            ],
            editable: ""popup"",
            beforeEdit: function (e) {
                if (!e.model.id) {
                    e.model.added = new Date();
                }

                currentLogId = e.model.id;
            }
        }).data(""kendoGrid"");

        if (rental !== null) {
            if (type !== """") {
                $(""#autobutton"").text(""Complete "" + type);
                $(""#autobutton"").css(""display"", """");
            } else {
                $(""#autobutton"").css(""display"", ""no");
            // With a rental, #autobutton reads "Complete Pickup" or "Complete Delivery", or is
            // hidden when type is empty. The signature button is shown for deliveries, and the
            // title shows the rental number; in item mode autobutton is hidden. The Pickup filter
            // keeps statuses 4, 0, 1 or null, and the Delivery filter keeps 3, 1, 0 or null.
            WriteLiteral(@"ne"");
            }

            if (type === ""Delivery"") {
                $(""#signatureButton"").css(""display"", ""initial"");
            }

            $(""#wnd_wnd_title"").text(""Rental #"" + rental.number + "" Logs"");
        } else {
            $(""#autobutton"").css(""display"", ""none"");
        }

        var pickups = {
            logic: ""or"",
            filters: [
                { field: ""status"", operator: ""eq"", value: 4 },
                { field: ""status"", operator: ""eq"", value: 0 },
                { field: ""status"", operator: ""eq"", value: 1 },
                { field: ""status"", operator: ""eq"", value: null }
            ]
        };

        var delivery = {
            logic: ""or"",
            filters: [
                { field: ""status"", operator: ""eq"", value: 3 },
                { field: ""status"", operator: ""eq"", value: 1 },
                { field: ""status"", operator: ""eq"", value: 0 },
                { field: ""status"", operator: ""eq"", value: null }
            ]
    ");
            // Item mode and rentals with an empty type get no filter. The Add click hook is
            // attached after the grid is rebuilt, so it binds to the new toolbar button.
            // itemEditor's combo box lists the agreement items of the global rentalId, stores
            // itemId and shows the description.
            WriteLiteral(@"    };

        if (type === ""Delivery"") {
            logsGrid.dataSource.filter(delivery);
        }
        else if (type === ""Pickup"") {
            logsGrid.dataSource.filter(pickups);
        }

        logWindow.center().open();

        console.log($("".k-window .k-button.k-button-icontext.k-grid-add""));
        $("".k-window .k-button.k-button-icontext.k-grid-add"").on(""click"", function (e) {
            activateNewImageCapture();
        });
    }

    function itemEditor(container, options) {
        $('<input data-bind=""value:' + options.field + '""/>')
            .appendTo(container)
            .kendoComboBox({
                dataTextField: ""itemDescription"",
                dataValueField: ""itemId"",
                template: '<span class=""k-state-default"">#: data.itemId#</span><br/><span class=""k-state-default"">#: data.itemDescription#</span>',
                dataSource: {
                    type: ""json"",
                    transport: {
                        read: ");
            // closeLogWindow destroys and empties the grid so the next openLogWindow starts from a
            // bare #logs-grid. destroyMessagingDialog appends the fresh #text-dialog at the end of
            // body, not where the old one stood.
            WriteLiteral(@"{
                            url: ""/api/rentals/agreements/"" + rentalId + ""/items""
                        }
                    }
                }
            });
    }

    function timestampEditor(container, options) {
        $('<input data-bind=""value:' + options.field + '""/>')
            .appendTo(container)
            .kendoDateTimePicker({
                dateInput: true
            });
    }

    function getSignature() {
        window.open('/rentals/guest/customersign/' + rentalId + ""?ns=true"");
    }

    function closeLogWindow() {
        $(""#logs-grid"").data(""kendoGrid"").destroy();
        $(""#logs-grid"").empty();

        logWindow.close();
    }

    function destroyMessagingDialog() {
        $(""#text-dialog"").data(""kendoDialog"").destroy();
        $(""#text-dialog"").empty();
        $(""#text-dialog"").remove();

        $(""body"").append(""<div id='text-dialog'></div>"");
    }

    function openCamera() {
        $(""#camera-window"").data(""kendoWindow"").ce");
            // openImageCapture uses editingLogId, which activateImageCapture captures from the
            // clicked row. saveAndCapture clicks the first button in its own button bar, waits 1
            // s, then fetches /api/rentals/rentalitemlogs/rental/{rentalId} and opens the camera
            // for the returned id. activateNewImageCapture waits 500 ms so the popup's button bar
            // exists before .newPhotoButton is cloned into it.
            WriteLiteral(@"nter().open();
    }

    function openImageCapture(e) {
        openCamera();
        initializeCamera(editingLogId);
    }

    function saveAndCapture(e) {
        $(e.target).parent().children().first().click();
        setTimeout(function () {
            $.ajax({
                method: ""GET"",
                url: ""/api/rentals/rentalitemlogs/rental/"" + rentalId,
                success: function (data) {
                    openCamera();
                    initializeCamera(data.id);
                }
            })
        }, 1000);
        //save
    }

    function activateNewImageCapture(itemId) {
        setTimeout(function () {
            $("".newPhotoButton"").clone().appendTo("".k-edit-buttons.k-state-default"");
        }, 500);
    }

    var editingLogId = null;

    function activateImageCapture(e) {
        var tr = $(e.target).closest(""tr"");
        var data = $(""#logs-grid"").data(""kendoGrid"").dataItem(tr);
        editingLogId = data.id;
        console.lo");
            // The same 500 ms delay lets the popup render; .photoButton is cloned into every
            // matching button bar present when the timer fires.
            WriteLiteral("g(data);\r\n        setTimeout(function () {\r\n            $(\".photoButton\").clone().appendTo(\".k-edit-buttons.k-state-default\");\r\n        }, 500);\r\n    }\r\n</script>\r\n");
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Injected properties are set from dependency injection before ExecuteAsync runs; default!
        /// only satisfies nullable checks until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
