/*
 * Renders the rentals scheduler page. It sets the title, emits a Styles section and a splitter
 * layout: the left pane holds filters and an item tree, and the right pane holds the calendar. A
 * Scripts section then binds these elements to Kendo UI widgets that read and write the
 * /api/rentals endpoints. In the browser, the tree list, the text filter and the status combo box
 * all change the calendar's single data source filter. The URL's filterby parameter carries the
 * chosen customer across reloads. Dragging a tree row onto a calendar slot posts a new task and
 * rereads the calendar.
 */
#pragma checksum "/Areas/Rentals/Pages/Scheduler/Index.cshtml" "{ff1816ec-aa5e-4d10-87f7-6f4963833460}" "f94e010833cbfbd8e5e13df9c4a697cf0398939a"
[assembly:global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler.Areas_Rentals_Pages_Scheduler_Index), @"mvc.1.0.razor-page", @"/Areas/Rentals/Pages/Scheduler/Index.cshtml")]
namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler
{
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line default
    /// <summary>
    /// These attributes record SHA1 hashes of the page markup and of the area's imports file. The
    /// Razor runtime compares them to detect that a source has changed.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"f94e010833cbfbd8e5e13df9c4a697cf0398939a", @"/Areas/Rentals/Pages/Scheduler/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages_Scheduler_Index : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        /// <summary>
        /// Writes all output in one pass through WriteLiteral. The lambdas given to DefineSection
        /// contain no awaits, and they run when the layout renders their section.
        /// </summary>
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The title is stored in ViewData so the layout can read it. The indexer goes through
            // the typed ViewData property declared further down.
            ViewData["Title"] = "Rentals - Calendar";
            // Each WriteLiteral appends its text unchanged. The order of the calls is the order of
            // the markup in the response.
            WriteLiteral("\r\n");
            // The Styles section keeps pane text black and lets the splitter fill its container's
            // height. It hides vertical overflow in the drawer content and stretches combo boxes
            // and the clear button to full width.
            DefineSection("Styles", async() => {
                WriteLiteral("\r\n    <style>\r\n        #left-pane, #center-pane, #right-pane {\r\n            color: #000;\r\n            /*background-color: #eee;*/\r\n        }\r\n\r\n        #splitter {\r\n            height: 100%;\r\n        }\r\n\r\n        .pane-content {\r\n            padding: 10px;\r\n        }\r\n\r\n        #drawer-content {\r\n            overflow-y: hidden;\r\n        }\r\n\r\n        .k-combobox {\r\n            margin:10px 10px 10px 0;\r\n            width: 100%;\r\n        }\r\n\r\n        .clear-button {\r\n            width: 100%;\r\n            margin-top: 10px;\r\n        }\r\n        \r\n        /*\r\n            Only for use with SASS based Material UI:\r\n            [role=gridcell] {\r\n                height: 20px;\r\n            }\r\n        */\r\n    </style>\r\n");
            }
            );
            // Left pane top. The text box calls filterlist on every input event. The two empty
            // inputs become the status and customer combo boxes in the Scripts section. The x
            // element reloads /rentals/scheduler with no query string, which drops the filterby
            // customer filter.
            WriteLiteral(@"<div id=""splitter"">
    <div id=""left-pane"">
        <div class=""pane-content"">
            <div class=""flex-row"">
                <input class=""k-textbox"" style=""width: 200px; margin:10px 10px 10px 0"" autofocus oninput=""filterlist(event)"" placeholder=""Type to filter..."" />
                <input id=""status-combobox"" style=""width:200px"" />
            </div>
            <div class=""flex-row"">
                <input id=""customer-combobox"" style=""width:200px;"" />
                <div style=""margin-top:10px; font-size:20px; font-weight:bolder"" onclick=""window.location.href='/rentals/scheduler'"" title=""Clear customer search."">x</div>
");
            // The treelist div becomes the item and group tree. Clear Search calls
            // clearTreeViewSearch. The right pane's scheduler div becomes the calendar.
            // customerSearchWindow holds a customer combo box and a rental grid, and is created
            // hidden.
            WriteLiteral(@"            </div>
            <div id=""treelist""></div>
            <div class=""k-button clear-button"" onclick=""clearTreeViewSearch()"">Clear Search</div>
        </div>
    </div>
    <div id=""right-pane"">
        <div class=""pane-content"">
            <div id=""scheduler""></div>
        </div>
    </div>
</div>
<div id=""customerSearchWindow"">
    <div id=""customerSearchSelect""></div>
    <div id=""rentalGrid""></div>
</div>

");
            // The item template shows an icon only for rows with an ItemId, and only for Status 1,
            // 2 or 3, using the titles shown. Rows whose ItemId is null have their name in bold.
            // The header template shows ItemId when set and falls back to Id.
            DefineSection("Scripts", async() => {
                WriteLiteral("\r\n    <script id=\"item-template\" type=\"text/x-kendo-template\">\r\n        <span>\r\n            # if(data.ItemId) { #\r\n                # if(data.Status == 1) { #\r\n                    <i class=\"fas fa-tools\" title=\"Needs Serviced\"></i>\r\n                # } else if (data.Status == 2) { #\r\n                    <i class=\"fas fa-times\" title=\"Out of Service\"></i>\r\n                # } else if (data.Status == 3) { #\r\n                    <i class=\"fas fa-construction\" title=\"Out on Rental\"></i>\r\n                # } #\r\n            # } #\r\n        </span>\r\n        <span>\r\n            # if (data.ItemId !== null) { #\r\n            <span>#:data.Name#</span>\r\n            # } else { #\r\n            <b>#:data.Name#</b>\r\n            # } #\r\n        </span>\r\n    </script>\r\n\r\n    <script id=\"header-template\" type=\"text/x-kendo-template\">\r\n        <span>\r\n            # if(data.ItemId) { #\r\n            <span>#:data.ItemId#</span>\r\n            # } else { #\r\n            <span>#:data.Id#</span>\r\n            # } #\r\n        </span>\r\n    </scri");
                // Page state shared by the handlers. dragging holds the tree row being dragged:
                // dragstart sets it and a drop clears it. firstLoad makes onResize ignore the
                // first resize event it receives. getPane returns undefined for a non-numeric or
                // out-of-range index. Later resizes store the left pane's clientWidth, for example
                // 320, in localStorage. The next load reads that string back as the first pane's
                // size. With nothing stored, getItem gives null.
                WriteLiteral(@"pt>

    <script>
        var splitterPosition = 0;
        var dragging = null;
        var searchWindow;
        var searchWindowGrid;
        var firstLoad = true;

        function getPane(index) {
            index = Number(index);
            var panes = $(""#splitter"").children("".k-pane"");

            if (!isNaN(index) && index < panes.length) {
                return panes[index];
            }
        }

        function onResize(e) {
            var pane = getPane(0);

            if (firstLoad) {
                firstLoad = false;
                return;
            }

            splitterPosition = pane.clientWidth;
            localStorage.setItem(""splitterPosition"", splitterPosition);
        }

        $(document).ready(function () {
            splitterPosition = localStorage.getItem(""splitterPosition"");
            var splitter = $(""#splitter"").kendoSplitter({
                panes: [
                    { size: splitterPosition },
                    { coll");
                // Inside the ready handler, the splitter's second pane cannot be collapsed. The
                // search window starts hidden. The grid's date templates add 1 to getMonth because
                // it counts months from 0, so dates show as month/day/year.
                WriteLiteral(@"apsible: false }
                ],
                resize: onResize
            }).data(""kendoSplitter"");

            searchWindow = $(""#customerSearchWindow"").kendoWindow({
                width: ""600px"",
                title: ""Search Rentals by Customer"",
                visible: false
            }).data(""kendoWindow"");

            searchWindowGrid = $(""#rentalGrid"").kendoGrid({
                selectable: true,
                height: 230,
                columns: [
                    {
                        field: ""number"",
                        title: ""#"",
                        width: ""50px""
                    },
                    {
                        field: ""address"",
                        title: ""Address""
                    },
                    {
                        field: ""delivery"",
                        title: ""Delivery"",
                        template: ""<span>#: (delivery.getMonth() + 1) + '/' + delivery.getDate() + '/' + delivery.getFullYear() ");
                // Selecting a grid row opens rentalEdit with that row's number as the id. The
                // customer search combo box uses server filtering from the first typed character.
                // autoBind false means no request is sent until the user types.
                WriteLiteral(@"#</span>""
                    },
                    {
                        field: ""pickup"",
                        title: ""Pickup"",
                        template: ""<span>#: (pickup.getMonth() + 1) + '/' + pickup.getDate() + '/' + pickup.getFullYear() #</span>""
                    }
                ],
                change: function (e) {
                    window.location.href = '/rentals/scheduler/rentalEdit?id=' + this.dataItem(this.select()).number;
                }
            }).data(""kendoGrid"");

            $(""#customerSearchSelect"").kendoComboBox({
                dataTextField: ""name"",
                dataValueField: ""id"",
                filter: ""contains"",
                placeholder: ""Type to Search Customers"",
                autoBind: false,
                minLength: 1,
                dataSource: {
                    type: ""json"",
                    serverFiltering: true,
                    transport: {
                        read: {
                         ");
                // Selecting a customer gives the grid a new data source that reads that customer's
                // rentals from the reports endpoint. The schema types delivery and pickup as
                // dates, which the grid templates need to call getMonth, getDate and getFullYear.
                // The new source is then read at once.
                WriteLiteral(@"   url: ""/api/rentals/scheduler/customers/search"",
                        }
                    }
                },
                select: function (e) {
                    searchWindowGrid.setDataSource(new kendo.data.DataSource({
                        transport: {
                            read: {
                                url: ""/api/rentals/reports?customerId="" + e.dataItem.id
                            }
                        },
                        schema: {
                            model: {
                                id: ""rentalId"",
                                fields: {
                                    address: ""address"",
                                    number: ""number"",
                                    delivery: { type: ""date"" },
                                    pickup: { type: ""date"" }
                                }
                            }
                        }
                    }));

                    searchWindowGr");
                // The tree list is created when the script runs, outside the ready handler.
                // dragstart stores the source row in dragging, which createDropArea reads on drop.
                // The schema builds the hierarchy from Id and ParentId, with every node expanded.
                WriteLiteral(@"id.dataSource.read();
                }
            });
        });

        var list = $(""#treelist"").kendoTreeList({
            dragAndDrop: true,
            dragstart: function (e) {
                dragging = e.source;
            },
            dataSource: {
                transport: {
                    read: {
                        url: ""/api/rentals/scheduler/RentalItemsGroups"",
                        dataType: ""json""
                    }
                },
                schema: {
                    model: {
                        id: ""Id"",
                        parentId: ""ParentId"",
                        expanded: true,
                        fields: {
                            ItemId: { field: ""ItemId"", type: ""string"" },
                            Name: { field: ""Name"", type: ""string"" },
                            ParentId: { field: ""ParentId"", nullable: true }
                        }
                    }
                }
            },
        ");
                // Selecting a row sets the calendar filter to events whose title contains that
                // row's Name. Setting a filter replaces any status or default filter. Because
                // filtering is server-side, the new filter reaches the server through
                // parameterMap.
                WriteLiteral(@"    selectable: ""single row"",
            height: 750,
            editable: {
                move: true
            },
            change: function (e) {
                var selectedRows = this.select();
                var dataItem = this.dataItem(selectedRows[0]);

                if (dataItem !== null) {
                    var filter = {
                        logic: ""contains"",
                        filters: [
                            { field: ""title"", operator: ""contains"", value: dataItem.Name }
                        ]
                    };

                    scheduler.dataSource.filter(filter);
                }
            },
            columns: [
                { field: ""Name"", title: ""Name"", width: 75, template: $(""#item-template"").html() }
            ]
        }).data(""kendoTreeList"");

        var filter = (new URL(window.location.href)).searchParams.get(""filterby"");

        $(""#customer-combobox"").kendoComboBox({
            dataTextField: ""name"",
   ");
                // The customer combo box placeholder shows the current filterby value, a customer
                // id, when the URL has one. Choosing a customer reloads the page with filterby set
                // to that id, and that id is then added to every calendar read.
                WriteLiteral(@"         dataValueField: ""id"",
            filter: ""contains"",
            placeholder: filter !== null ? (new URL(window.location.href)).searchParams.get(""filterby"") : ""Search by Customer"",
            autoBind: false,
            minLength: 1,
            dataSource: {
                type: ""json"",
                serverFiltering: true,
                transport: {
                    read: {
                        url: ""/api/rentals/scheduler/customers/search"",
                    }
                }
            },
            select: function (e) {
                window.location.href = '/rentals/scheduler?filterby=' + e.dataItem.id;
            }
        });

        var lastEndDate;
        var lastBeginDate;

        var scheduler = $(""#scheduler"").kendoScheduler({
            dataBound: function (e) {
                createDropArea(this);
            },
            toolbar: [""search""],
            height: 830,
            views: [
                ""day"",
                {");
                // dataBound rebuilds the drop area each time data binds, so the view currently
                // shown accepts drops. The week view opens first. The edit handler is
                // scheduler_edit. The four resize and move handlers cancel the action for any
                // event whose IsLocked is true.
                WriteLiteral(@" type: ""week"", selected: true },
                ""month""
            ],
            edit: scheduler_edit,
            resize: function (e) {
                if (e.event.IsLocked) {
                    e.preventDefault();
                }
            },
            resizeEnd: function (e) {
                if (e.event.IsLocked) {
                    e.preventDefault();
                }
            },
            move: function (e) {
                if (e.event.IsLocked) {
                    e.preventDefault();
                }
            },
            moveEnd: function (e) {
                if (e.event.IsLocked) {
                    e.preventDefault();
                }
            },
            dataSource: {
                transport: {
                    read: {
                        url: ""/api/rentals/scheduler/kendoTasks"",
                        dataType: ""json""
                    },
                    update: {
                        url: ""/api/rentals/schedul");
                // Updates go out as PUT and deletes as DELETE to the same kendoTask URL. For any
                // operation other than read, parameterMap sends the whole options object as a JSON
                // string.
                WriteLiteral(@"er/kendoTask"",
                        dataType: ""json"",
                        contentType: ""application/json"",
                        type: ""PUT""
                    },
                    destroy: {
                        url: ""/api/rentals/scheduler/kendoTask"",
                        dataType: ""json"",
                        contentType: ""application/json"",
                        type: ""DELETE""
                    },
                    parameterMap: function (options, operation) {
                        if (operation !== ""read"") {
                            return kendo.stringify(options);
                        }

                        var filterId = (new URL(window.location.href)).searchParams.get(""filterby"");
                        var kendoSchedule = $(""#scheduler"").data(""kendoScheduler"");
                        if (operation === ""read"") {
                            var result = {
                                start: kendoSchedule.view().startDate(),
              ");
                // A read sends the current view's start and end dates plus the data source's
                // filters, or an empty list when there are none. With filterby=42 and a status
                // filter set, the filters become Status eq value plus CustomerId contains "42".
                // The schema maps the server's field names to the lower-case names the scheduler
                // uses. A missing title becomes "No title" and is required.
                WriteLiteral(@"                  end: kendoSchedule.view().endDate(),
                                filters: kendoSchedule.dataSource.filter()?.filters ?? [ ]
                            }

                            if (filterId !== null) {
                                result.filters.push({ field: ""CustomerId"", operator: ""contains"", value: filterId });
                                console.log(result.filters);
                            }

                            return kendo.stringify(result);
                        }
                    }
                },
                serverFiltering: true,
                schema: {
                    model: {
                        id: ""taskId"",
                        fields: {
                            taskId: { from: ""TaskID"" },
                            title: { from: ""Title"", defaultValue: ""No title"", validation: { required: true } },
                            description: { from: ""Description"" },
                            start: { ");
                // ownerId defaults to 1. The single resource maps each event's Color field to one
                // entry of a fixed list, and each entry uses the same string as its text, value
                // and color.
                WriteLiteral(@"type: ""date"", from: ""Start"" },
                            end: { type: ""date"", from: ""End"" },
                            ownerId: { from: ""OwnerID"", defaultValue: 1 },
                            isAllDay: { type: ""boolean"", from: ""IsAllDay"" },
                            items: { from: ""Items"" }
                        }
                    }
                }
            },
            resources: [
                {
                    field: ""Color"",
                    dataSource: [
                        { text: ""#c00097"", value: ""#c00097"", color: ""#c00097"" },
                        { text: ""#00c018"", value: ""#00c018"", color: ""#00c018"" },
                        { text: ""#a2c000a6"", value: ""#a2c000a6"", color: ""#a2c000a6"" },
                        { text: ""#007cc0"", value: ""#007cc0"", color: ""#007cc0"" },
                        { text: ""#c00000a6"", value: ""#c00000a6"", color: ""#c00000a6"" },
                        { text: ""#00a5ffc4"", value: ""#00a5ffc4"", color: ""#00a5ffc4"" },
       ");
                // setDefaultFilter runs right after the calendar is created, so the first read
                // already excludes Status 6, which the status list names Cancelled. The status
                // combo box offers the listed values; 5 does not appear.
                WriteLiteral(@"                 { text: ""#fc9c66"", value: ""#fc9c66"", color: ""#fc9c66"" },
                        { text: ""#ff6712"", value: ""#ff6712"", color: ""#ff6712"" },
                        { text: ""#eeeeee"", value: ""#eeeeee"", color: ""#eeeeee"" }
                    ]
                }
            ],
            change: function (e) {
                console.log(e);
            }
        }).data(""kendoScheduler"");

        setDefaultFilter();

        $(""#status-combobox"").kendoComboBox({
            dataTextField: ""text"",
            dataValueField: ""value"",
            placeholder: status == """" ? ""Filter by Status"" : status,
            dataSource: [
                { text: ""Not Set"", value: ""0"" },
                { text: ""Confirmed"", value: ""1"" },
                { text: ""Booked"", value: ""2"" },
                { text: ""Completed"", value: ""3"" },
                { text: ""Picked Up"", value: ""4"" },
                { text: ""Cancelled"", value: ""6"" }
            ],
            change: function (e) {
                var v");
                // An empty value restores the default filter. Any other value replaces it with
                // Status eq value, so picking Cancelled ("6") shows the events the default hides.
                // scheduler_edit always blocks the built-in editor. It navigates to rentalEdit
                // only when the event has a RentalId, so other events do nothing on edit.
                WriteLiteral(@"alue = e.sender.element[0].value;
                //if the value is """", reset the filter
                if (value === """") {
                    setDefaultFilter();
                } else {
                    var filter = {
                        logic: ""contains"",
                        filters: [
                            { field: ""Status"", operator: ""eq"", value: value }
                        ]
                    };

                    scheduler.dataSource.filter(filter);
                }
            }
        });

        function scheduler_edit(e) {
            e.preventDefault();

            if (e.event.RentalId != undefined) {
                window.location.href = ""/rentals/scheduler/rentalEdit?id="" + e.event.RentalId;
            }
        }

        function setDefaultFilter() {
            var filter = {
                logic: ""contains"",
                filters: [
                    { field: ""Status"", operator: ""neq"", value: ""6"" }
    ");
                // Drops are accepted on calendar cells and on events. The slot is found from the
                // drop target's top-left offset. A task is built only when a tree row is being
                // dragged and a slot is found. CustomerId comes from the customerId parameter,
                // falls back to filterby, and is null when neither is present. dragging is cleared
                // before the request, so a later drop without a new drag posts nothing.
                WriteLiteral(@"            ]
            };

            scheduler.dataSource.filter(filter);
        }

        function createDropArea(scheduler) {
            scheduler.view().content.kendoDropTargetArea({
                filter: "".k-scheduler-table td, .k-event"",
                drop: function (e) {
                    var offset = $(e.dropTarget).offset();
                    var slot = scheduler.slotByPosition(offset.left, offset.top);

                    if (dragging && slot) {
                        $("".k-drag-clue"").remove();

                        var url = new URL(window.location.href);
                        var databaseEvent = {
                            CustomerId: url.searchParams.get(""customerId"") ?? url.searchParams.get(""filterby""),
                            ItemId: dragging.ItemId,
                            ParentId: dragging.ParentId,
                            Start: slot.startDate,
                            End: slot.endDate
                        }

                        dragging = null;

     ");
                // The new task is POSTed as JSON, and a successful response rereads the calendar
                // to show it. filterlist filters the calendar on GroupId and filters the tree on
                // Id or ParentId, all using the trimmed, upper-cased text. The tree's Status
                // clause is trimmed but keeps its case, so typing " ab " gives "AB" and "ab".
                WriteLiteral(@"                   $.ajax({
                            type: ""POST"",
                            contentType: ""application/json; charset=utf-8"",
                            url: ""/api/rentals/scheduler/kendoTask"",
                            data: JSON.stringify(databaseEvent),
                            success: function () {
                                scheduler.dataSource.read();
                            }
                        });
                    }
                }
            });
        }

        function filterlist(e) {
            var filter = {
                logic: ""contains"",
                filters: [
                    { field: ""GroupId"", operator: ""contains"", value: e.target.value.toString().toUpperCase().trim() }
                ]
            };

            var treeListFilter = {
                logic: ""or"",
                filters: [
                    { field: ""Id"", operator: ""contains"", value: e.target.value.toString().toUpperCase().trim() },
  ");
                // The calendar and the tree are filtered together, and each call replaces that
                // widget's previous filter. openCustomerSearch centres and opens the search
                // window, then focuses its combo box after 200 ms. clearTreeViewSearch clears the
                // tree selection and sets an empty calendar filter. That removes the Status 6
                // exclusion as well, and leaves the tree's own filter in place.
                WriteLiteral(@"                  { field: ""ParentId"", operator: ""contains"", value: e.target.value.toString().toUpperCase().trim() },
                    { field: ""Status"", operator: ""contains"", value: e.target.value.toString().trim() }
                ]
            };

            scheduler.dataSource.filter(filter);
            $(""#treelist"").data(""kendoTreeList"").dataSource.filter(treeListFilter);
        }

        function openCustomerSearch() {
            searchWindow.center().open();
            setTimeout(function () {
                $(""[aria-owns=customerSearchSelect_listbox]"").focus();
            }, 200);
        }

        function clearTreeViewSearch() {
            $('#treelist').data('kendoTreeList').clearSelection();
            $('#scheduler').data('kendoScheduler').dataSource.filter({});
        }
    </script>
");
            }
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// The RazorInject properties are filled by the Razor runtime before rendering, and their
        /// private setters keep the page from replacing them. This markup uses none of them.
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
        /// Html is typed to IndexModel, so its helpers work against the page model.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<IndexModel> Html { get; private set; }
        /// <summary>
        /// This hides the base ViewData with a typed version read from PageContext.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<IndexModel> ViewData
        {
            get
            {
                // Returns null when PageContext is null. The explicit cast throws
                // InvalidCastException if the dictionary is not typed to IndexModel.
                return (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<IndexModel>)PageContext?.ViewData;
            }
        }
        /// <summary>
        /// Model reads through the typed ViewData, so it throws a NullReferenceException when
        /// PageContext is null.
        /// </summary>
        public IndexModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
