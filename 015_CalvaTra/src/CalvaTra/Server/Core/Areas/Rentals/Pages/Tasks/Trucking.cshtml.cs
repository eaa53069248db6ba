/*
 * Renders the trucking tasks page: styles, a two-button toggle and a single table, the
 * Shared/RentalItemLogEdit partial, two Kendo row templates, and a script that turns the table
 * into a grid. At render time the server writes the last '=' segment of the request's query string
 * into the script, and that segment decides whether the grid loads deliveries or pickups. The
 * toggle switches lists by reloading the page with mode=deliveries or mode=pickups. Row buttons
 * open either the rental's edit page or a map lookup for the row's address, and selecting a row
 * passes its item to openLogWindow.
 */
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks.Areas_Rentals_Pages_Tasks_Trucking), @"mvc.1.0.razor-page", @"/Areas/Rentals/Pages/Tasks/Trucking.cshtml")]
namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Tasks {
    public class Areas_Rentals_Pages_Tasks_Trucking : Microsoft.AspNetCore.Mvc.RazorPages.Page {
        /// <summary>
        /// Name attribute for the page's only partial tag. It sets the helper's Name and is also
        /// added to the tag's attributes.
        /// </summary>
        private static readonly Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/RentalItemLogEdit", Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);

        /// <summary>
        /// Context of the tag being processed; it is set by Begin and restored by End.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager;
        private Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;

        /// <summary>
        /// Created on first use and then kept for this page instance. It ties tag content to the
        /// page's writing scopes, so each Begin needs a matching End.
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
        /// The RazorInject properties are filled in when the page is activated. Their private
        /// setters keep page code from replacing them.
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
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<TruckingDetailModel> Html { get; private set; }

        /// <summary>
        /// Casts the page context's view data to the typed dictionary. A null PageContext yields
        /// null here, and reading Model then throws.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<TruckingDetailModel> ViewData => (Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<TruckingDetailModel>)PageContext?.ViewData;

        public TruckingDetailModel Model => ViewData.Model;

        public Areas_Rentals_Pages_Tasks_Trucking() {}

        public override async System.Threading.Tasks.Task ExecuteAsync() {
            ViewData["Title"] = "Trucking Tasks";
            // Each span inside select-period navigates through filterDeliveries or filterPickups,
            // and the script later turns the div into a button group. The table's three header
            // cells match the grid's three columns.
            WriteLiteral("\r\n<style>\r\n    .drawer-content {\r\n        margin: 10px;\r\n    }\r\n\r\n    .k-form-field > .k-textbox {\r\n        width: 100%\r\n    }\r\n\r\n    .k-grid .inner-tr:hover {\r\n        background: transparent;\r\n    }\r\n\r\n    .k-button.fluid {\r\n        width: 100%;\r\n    }\r\n\r\n    b {\r\n        color:gray;\r\n    }\r\n\r\n    .rental-number {\r\n        padding:0 !important;\r\n    }\r\n</style>\r\n\r\n<div class=\"drawer-content\">\r\n    <div class=\"demo-section k-content\">\r\n        <div id=\"select-period\">\r\n            <span id=\"deliveries-span\" onclick=\"filterDeliveries()\">\r\n                Deliveries\r\n            </span>\r\n            <span onclick=\"filterPickups()\">\r\n                Pickups\r\n            </span>\r\n        </div>\r\n    </div>\r\n    <div class=\"xs-mt-10\">\r\n        <table id=\"grid\">\r\n            <thead>\r\n                <tr>\r\n                    <td>#</td>\r\n                    <td>Details</td>\r\n                    <td>Mapping</td>\r\n                </tr>\r\n            </thead>\r\n        </table>\r\n    </div>\r\n</div>\r\n");
            // Opens a scope for a self-closing partial tag with empty child content. The string is
            // an id unique to this tag.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "696844b8e0e4e91360632fbcc4a63ac8bee9b0b65018", async() => {
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // Renders the empty child content only when the helper left the output content unset.
            if (!__tagHelperExecutionContext.Output.IsContentModified) {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // centerColumnTemplate prints a null phone1, phone2 or notes as empty text rather than
            // the word null. It formats delivery and pickup with Kendo's long date pattern D,
            // which relies on the grid schema parsing them as Date. The time shown is built from
            // the hour and minute of deliverBy.
            WriteLiteral(@"
<script id=""centerColumnTemplate"" type=""text/x-kendo-tmpl"">
    <table>
        <tbody>
            <tr class=""inner-tr"">
                <td colspan=""2""><strong>#: itemsSummary#</strong></td>
            </tr>
            <tr class=""inner-tr"">
                <td>#: customerName#<br /> #: address#<br /> #: city#, #: state#, #: postalCode#<br /> #: phone1 != null ? phone1 : """" #<br /> #: phone2 != null ? phone2 : """" # </td>
                <td>
                    #: notes != null ? notes : """" #
                </td>
                <td>
                    <div>#: kendo.toString(delivery, ""D"")# - #: new Date(deliverBy).getHours() #:#: new Date(deliverBy).getMinutes() # </div>
                    <div>#: kendo.toString(pickup, ""D"")#</div>
                </td>
            </tr>
        </tbody>
    </table>
</script>
<script id=""mappingColumnTemplate"" type=""text/x-kendo-tmpl"">
    <div>
        <button class=""k-button fluid"" onclick=""goToRental(this)""><i class=""k-icon k-i-redo""></i>Go to...</button>
  ");
            // Each mapping button passes itself to its handler. This template has no nested table,
            // so closest('tr') in those handlers reaches the grid row that dataItem needs.
            WriteLiteral(@"      <button class=""k-button fluid"" onclick=""openMap('google', this);""><i class=""k-icon k-i-google""></i>Google</button>
        <button class=""k-button fluid"" onclick=""openMap('bing', this);""><i class=""k-icon k-i-marker-pin""></i>Bing</button>
        <button class=""k-button fluid"" onclick=""openMap('mapquest', this);""><i class=""k-icon k-i-marker-pin-target""></i>Mapquest</button>
    </div>
</script>
<script>
    var state = true;
    var preventPopup = false;
    var grid;
    var deliveries = true;

    $(document).ready(function () {
        if (""");
            // Takes the text after the last '=' in the raw query string and writes it into the
            // script's comparison. For ?mode=pickups, Split gives ['?mode', 'pickups'], so
            // deliveries becomes false; ?mode=deliveries or any other value leaves it true. Only
            // the last segment counts, so ?mode=pickups&x=1 gives '1' and the deliveries list
            // loads.
            Write(System.Linq.Enumerable.Last<string>((System.Collections.Generic.IEnumerable<string>)HttpContext.Request.QueryString.Value.Split("=", System.StringSplitOptions.None)));
            // The deliveries flag picks the read route, /api/rentals/tasks/deliveries or
            // /api/rentals/tasks/pickups. It also sets the button group's selected index to 0 or
            // 1, so the highlighted button matches the list that was loaded. This data source has
            // no status filter, so every returned row is shown. goToRental navigates to the rental
            // edit page using the row's rentalId, and openMap trims the row's address, so that
            // address must be non-null.
            WriteLiteral(@""" == ""pickups"") {
            deliveries = false;
        }

        grid = $(""#grid"").kendoGrid({
            dataSource: {
                type: ""json"",
                transport: {
                    read: ""/api/rentals/tasks/"" + (deliveries ? ""deliveries"" : ""pickups"")
                },
                schema: {
                    model: {
                        id: ""id"",
                        fields: {
                            delivery: { type: ""Date"" },
                            pickup: { type: ""Date"" }
                        }
                    }
                },
                pageSize: 10
            },
            selectable: true,
            height: 600,
            pageable: {
                refresh: true,
                pageSizes: true,
                buttonCount: 5
            },
            columns: [
                {
                    field: ""number"",
                    attributes: {
                        style: ""transform: rotate(-90deg); font-size:18px; padding:0""
                    },
                    template: ""<span style= '#: status === 5 ? 'font-weight:bold' : number #' >#: number #</span>"",
                    width: 50
                },
                {
                    field: ""customerName"",
                    template: kendo.template($(""#centerColumnTemplate"").html())
                },
                {
                    field: ""delivery"",
                    width: 120,
                    template: kendo.template($(""#mappingColumnTemplate"").html())
                }
            ],
            change: function (e) {
                var item = grid.dataItem(grid.select());
                openLogWindow(item);
            }
        }).data(""kendoGrid"");

        $(""#select-period"").kendoButtonGroup({
            index: (deliveries ? 0 : 1)
        });
    });

    function filterPickups() {
        window.location.href = '/rentals/tasks/trucking?mode=pickups';
    }

    function filterDeliveries() {
        window.location.href = '/rentals/tasks/trucking?mode=deliveries';
    }

    function openMap(type, button) {
        var tr = button.closest(""tr"");
        var data = grid.dataItem(tr);
        window.open(""https://redirects.example/redirects/addresses/locate?map="" + type + "" &line1="" + data.address.trim() + "" &city="" + data.city + ""&state="" + data.state + ""&postal="" + data.postalCode);
    }

    function goToRental(e) {
        var tr = e.closest(""tr"");
        var data = grid.dataItem(tr);
        window.location.href = '/rentals/scheduler/rentalEdit?id=' + data.rentalId;
    }
</script>
");
        }
    }
}
