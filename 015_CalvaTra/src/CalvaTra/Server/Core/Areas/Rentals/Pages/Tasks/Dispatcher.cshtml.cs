/*
 * Renders the rentals dispatcher page in document order: a block of styles and two empty tables,
 * two partial views written through the partial tag helper, and a script that turns the tables
 * into Kendo grids of deliveries and pickups. Each grid loads JSON from its own API route, keeps
 * rows by status on the client, and passes the row a user selects to openLogWindow. Template cells
 * call openMap, which finds the row's item in either grid and opens a map lookup in a new window.
 * The page model type is DispatcherModel, but the markup reads none of its data.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks.Areas_Rentals_Pages_Tasks_Dispatcher), @"mvc.1.0.razor-page", @"/Areas/Rentals/Pages/Tasks/Dispatcher.cshtml")]
namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks {
    public class Areas_Rentals_Pages_Tasks_Dispatcher : Microsoft.AspNetCore.Mvc.RazorPages.Page {
        /// <summary>
        /// Name attribute for the first partial tag. The same instance sets the helper's Name and
        /// is added to the tag's attributes, so the two always agree.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/RentalItemLogEdit", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// Name attribute for the second partial tag, which is written after the first and before
        /// the grid script.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/DispatcherRowTemplates", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Context of the tag being processed. Each Begin replaces it and each End restores the
        /// enclosing one, so here only one partial is open at a time.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager;
        /// <summary>
        /// Holds only the latest partial helper, because a new instance is created for each partial
        /// tag.
        /// </summary>
        private Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;

        /// <summary>
        /// Created on first use and then kept for this page instance. It hooks tag content into the
        /// page's writing scopes, so every Begin must be matched by an End before the next tag
        /// starts.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager {
            get {
                if (__backed__tagHelperScopeManager == null) {
                    __backed__tagHelperScopeManager = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }

        /// <summary>
        /// The RazorInject properties are filled in when the page is activated. Their setters are
        /// private, so page code cannot replace them.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<DispatcherModel> Html { get; private set; }

        /// <summary>
        /// Casts the page context's view data to the typed dictionary. If PageContext is null this
        /// yields null, and reading Model then throws.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DispatcherModel> ViewData => (Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<DispatcherModel>)PageContext?.ViewData;

        public DispatcherModel Model => ViewData.Model;

        public Areas_Rentals_Pages_Tasks_Dispatcher() {}

        /// <summary>
        /// Output order matters: the partials are written before the script, so their markup is
        /// already in the page when the script's document-ready handler looks up templates by
        /// element id.
        /// </summary>
        public override async System.Threading.Tasks.Task ExecuteAsync() {
            WriteLiteral("\r\n<style>\r\n    .drawer-content {\r\n        padding: 10px;\r\n    }\r\n\r\n    .pickups-wrapper {\r\n        margin-left: 10px;\r\n    }\r\n\r\n    .drawer-content {\r\n        margin: 10px;\r\n    }\r\n\r\n    .k-form-field > .k-textbox {\r\n        width: 100%\r\n    }\r\n\r\n    .k-grid .inner-tr:hover {\r\n        background: transparent;\r\n    }\r\n\r\n    .k-button.fluid {\r\n        width: 35px;\r\n        min-width: 35px !important;\r\n    }\r\n\r\n    b {\r\n        color: gray;\r\n    }\r\n\r\n    .rental-number {\r\n        padding: 0 !important;\r\n    }\r\n\r\n    .inner-tr td {\r\n        padding-bottom: 0;\r\n    }\r\n</style>\r\n\r\n<div class=\"drawer-content\">\r\n    <div class=\"flex flex-row\">\r\n        <div>\r\n            <h3>Deliveries</h3>\r\n            <table id=\"deliveries\">\r\n                <thead>\r\n                    <tr>\r\n                        <td>#</td>\r\n                        <td>Customer</td>\r\n                        <td>Details</td>\r\n                        <td>Mapping</td>\r\n                    </tr>\r\n                </thead>\r\n            </table>\r\n        </div>\r\n        <div class=\"pickups-wrapper\">\r\n            <h3>Pickups</h3>\r\n            <table id=\"pickups\">\r\n                <thead>\r\n                    <tr>\r\n                        <td>#</td>\r\n                        <td>Customer</td>\r\n                        <td>Details</td>\r\n                        <td>Mapping</td>\r\n                    </tr>\r\n                </thead>\r\n            </table>\r\n        </div>\r\n    </div>\r\n</div>\r\n\r\n");
            // Opens a scope for a self-closing partial tag. The empty delegate is its child
            // content, and the string is an id unique to this tag.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "b3c5cd9fda0a3a468d8868b0e6af14b5a9486d215579", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            // Runs the helper, which renders the partial chosen by Name into the tag's output.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Falls back to rendering the tag's own empty child content only when the helper did
            // not set the output content.
            if (!__tagHelperExecutionContext.Output.IsContentModified) {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            // Closes the scope and returns the enclosing context, if there is one, so the next tag
            // starts from a clean state.
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
            // Same Begin, create, name, run, write and End steps, this time for
            // Shared/DispatcherRowTemplates.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "b3c5cd9fda0a3a468d8868b0e6af14b5a9486d216695", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_1.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_1);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified) {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // Both grids are built when the document is ready. The deliveries grid reads
            // /api/rentals/tasks/deliveries and keeps rows whose status is 1 or 5. The pickups
            // grid reads /api/rentals/tasks/pickups and keeps status 3 or 5, so a status-5 row
            // appears in both grids; in the pickups grid its number is bold. Server filtering is
            // not turned on, so Kendo applies these filters on the client after loading. The
            // delivery and pickup fields are parsed as dates, ten rows show per page, and the
            // number column is rotated on its side.
            WriteLiteral("\r\n\r\n<script>\r\n    var state = true;\r\n\r\n    var deliveriesGrid;\r\n    var pickupsGrid;\r\n    var sorted = false;\r\n\r\n    $(document).ready(function () {\r\n        deliveriesGrid = $(\"#deliveries\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/tasks/deliveries\"\r\n                },\r\n                schema: {\r\n                    model: {\r\n                        id: \"id\",\r\n                        fields: {\r\n                            delivery: { type: \"Date\" },\r\n                            pickup: { type: \"Date\" }\r\n                        }\r\n                    }\r\n                },\r\n                filter: {\r\n                    logic: \"or\",\r\n                    filters: [\r\n                        { field: \"status\", operator: \"eq\", value: 1 },\r\n                        { field: \"status\", operator: \"eq\", value: 5 }\r\n                    ]\r\n                },\r\n                pageSize: 10\r\n            },\r\n            selectab" +
                "le: true,\r\n            height: 600,\r\n            pageable: {\r\n                refresh: true,\r\n                pageSizes: true,\r\n                buttonCount: 5\r\n            },\r\n            columns: [\r\n                {\r\n                    field: \"number\",\r\n                    attributes: {\r\n                        style: \"transform: rotate(-90deg); font-size:18px; padding:0\"\r\n                    },\r\n                    width: 50\r\n                },\r\n                {\r\n                    field: \"customerName\",\r\n                    template: kendo.template($(\"#customerNameColumnTemplate\").html())\r\n                },\r\n                {\r\n                    field: \"customerName\",\r\n                    template: kendo.template($(\"#centerColumnTemplate\").html())\r\n                },\r\n                {\r\n                    field: \"delivery\",\r\n                    width: 140,\r\n                    template: kendo.template($(\"#mappingColumnTemplate\").html())\r\n                }\r\n            ],\r\n            change: functi" +
                "on (e) {\r\n                var item = deliveriesGrid.dataItem(deliveriesGrid.select());\r\n                openLogWindow(item);\r\n            }\r\n        }).data(\"kendoGrid\");\r\n\r\n        pickupsGrid = $(\"#pickups\").kendoGrid({\r\n            dataSource: {\r\n                type: \"json\",\r\n                transport: {\r\n                    read: \"/api/rentals/tasks/pickups\"\r\n                },\r\n                schema: {\r\n                    model: {\r\n                        id: \"id\",\r\n                        fields: {\r\n                            delivery: { type: \"Date\" },\r\n                            pickup: { type: \"Date\" }\r\n                        }\r\n                    }\r\n                },\r\n                filter: {\r\n                    logic: \"or\",\r\n                    filters: [\r\n                        { field: \"status\", operator: \"eq\", value: 3 },\r\n                        { field: \"status\", operator: \"eq\", value: 5 }\r\n                    ]\r\n                },\r\n                pageSize: 10\r\n            },\r\n        " +
                "    selectable: true,\r\n            height: 600,\r\n            pageable: {\r\n                refresh: true,\r\n                pageSizes: true,\r\n                buttonCount: 5\r\n            },\r\n            columns: [\r\n                {\r\n                    field: \"number\",\r\n                    attributes: {\r\n                        style: \"transform: rotate(-90deg); font-size:18px; padding:0\"\r\n                    },\r\n                    template: \"<span style='#: status === 5 ? 'font-weight:bold' : '' #' >#: number #</span>\",\r\n                    width: 50\r\n                },\r\n                {\r\n                    field: \"customerName\",\r\n                    template: kendo.template($(\"#customerNameColumnTemplate\").html())\r\n                },\r\n                {\r\n                    field: \"customerName\",\r\n                    template: kendo.template($(\"#centerColumnTemplate\").html())\r\n                },\r\n                {\r\n                    field: \"delivery\",\r\n                    width: 120,\r\n  ");
            // Selecting a pickups row hands its item to openLogWindow, the same as for deliveries.
            // openMap first asks the deliveries grid; dataItem gives nothing for a row from the
            // other grid, so the || falls back to the pickups grid. The address is trimmed, so the
            // row's item must carry a non-null address.
            WriteLiteral(@"                  template: kendo.template($(""#mappingColumnTemplate"").html()),
                }
            ],
            change: function (e) {
                var item = pickupsGrid.dataItem(pickupsGrid.select());
                openLogWindow(item);
            }
        }).data(""kendoGrid"");
    });

    function openMap(type, button) {
        var tr = button.closest(""tr"");
        var data = deliveriesGrid.dataItem(tr) || pickupsGrid.dataItem(tr);
        window.open(""https://redirects.example/redirects/addresses/locate?map="" + type + "" &line1="" + data.address.trim() + "" &city="" + data.city + ""&state="" + data.state + ""&postal="" + data.postalCode);
    }
</script>
");
        }
    }
}
