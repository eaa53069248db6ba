/*
 * Renders a modal "Surcharges" window and a script that rebuilds a Kendo grid over one rental's
 * surcharges, with popup editing, on each openChargeWindow(id). Reads filter by rental id in the
 * query string, while creates, updates and deletes send the row as JSON to one fixed URL. Inside
 * the popup, the item combo box and the quantity and price boxes all feed updateExtended, which
 * keeps extendedPrice equal to quantity times price.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Shared.Areas_Rentals_Pages_Shared_SurchargesEdit), @"mvc.1.0.view", @"/Areas/Rentals/Pages/Shared/SurchargesEdit.cshtml")]

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Shared
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/Areas/Rentals/Pages/Shared/SurchargesEdit.cshtml"
using CalvaTra.Server.Core;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Record SHA1 checksums of the markup file and of the area's shared imports file.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"70cdaf17b8d502c0ecacc7d4fd29b1b14bc26db2", @"/Areas/Rentals/Pages/Shared/SurchargesEdit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages_Shared_SurchargesEdit : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole window and script as one literal; with no tag helpers or model values,
        /// the output is the same on every request.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // openChargeWindow stores id in chargeRentalID before building the DataSource, because
            // the schema's rentalId default is read at that moment. Any existing grid is destroyed
            // and emptied first so repeated opens don't stack grids.
            WriteLiteral(@"<div id=""chargeWindow"">
    <div id=""charge-grid""></div>
    <div class=""xs-mt-10 flex-row"">
        <div class=""flex-grow-1""></div>
        <button type=""button"" class=""k-button k-primary"" style=""width: 100px;"" onclick=""chargeWindow.close();"">Close</button>
    </div>
</div>
<script>
    var chargeWindow = $(""#chargeWindow"").kendoWindow({
        width: 600,
        visible: false,
        modal: true,
        title: ""Surcharges""
    }).data(""kendoWindow"");

    var chargeDataSource;
    var chargeRentalID = null;
    var chargeGrid = null;

    function openChargeWindow(id) {
        chargeRentalID = id;

        if ($(""#charge-grid"").data(""kendoGrid"") !== undefined) {
            $(""#charge-grid"").data(""kendoGrid"").destroy(); // Destroy the Grid.
            $(""#charge-grid"").empty(); // Empty the Grid content (inner HTML)
        }
   
        chargeDataSource = new kendo.data.DataSource({
            transport: {
                read:  {
                    url: ""/api/rental");
            // For id 12 a read is GET /api/rentals/surcharge?rentalId=12, while writes carry the
            // rental in the body. parameterMap stringifies the whole model for writes and returns
            // nothing for reads.
            WriteLiteral(@"s/surcharge?rentalId="" + id
                },
                update: {
                    url: ""/api/rentals/surcharge"",
                    contentType: ""application/json"",
                    method: ""PUT""
                },
                destroy: {
                    url: ""/api/rentals/surcharge"",
                    contentType: ""application/json"",
                    method: ""DELETE""
                },
                create: {
                    url: ""/api/rentals/surcharge"",
                    contentType: ""application/json"",
                    method: ""POST""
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
                        rentalId: { defaultValue: chargeRentalID, type: """);
            // New rows start with quantity 1 and the current chargeRentalID. extendedPrice keeps
            // the default editor, which updateExtended must find as a NumericTextBox named
            // extendedPrice.
            WriteLiteral(@"string"" },
                        itemId: { type: ""string"" },
                        quantity: { type: ""number"", defaultValue: 1 },
                        price: { type: ""number"" },
                        extendedPrice: { type: ""number"" }
                    }
                }
            }
        });

            chargeGrid = $(""#charge-grid"").kendoGrid({
                dataSource: chargeDataSource,
                height: 250,
                selectable: true,
                toolbar: [{ name: ""create"", text: ""Add Charge"" }],
                editable: ""popup"",
                columns: [
                    { field: ""itemId"", title: ""Item"", editor: chargeEditor },
                    { field: ""quantity"", title: ""Quantity"", editor: numericTextEditor },
                    { field: ""price"", title: ""Price"", editor: numericTextEditor },
                    { field: ""extendedPrice"", title: ""Extended Price"" },
                    { command: { template: ""<a class='k-grid-edit'><span clas");
            // numericTextEditor makes a required numeric box named after the field, so
            // updateExtended can find it by name; every change recomputes the extended price.
            WriteLiteral(@"s='k-icon k-i-edit'></span></a>"" }, width: ""35px"" },
                    { command: { template: ""<a class='k-grid-delete'><span class='k-icon k-i-delete'></span></a>"" }, width: ""35px"" }
                ],
            }).data(""kendoGrid"");
        chargeWindow.center().open();
    }

    function numericTextEditor(container, options) {
        $('<input required name=""' + options.field + '""/>')
            .appendTo(container).kendoNumericTextBox({
            change: updateExtended
        });
    }

    function chargeEditor(container, options) {
        $('<input data-bind=""value:' + options.field + '""/>')
            .appendTo(container)
            .kendoComboBox({
                dataTextField: ""id"",
                dataValueField: ""id"",
                placeholder: ""Charge Item"",
                dataSource: {
                    type: ""json"",
                    transport: {
                        read: {
                            dataType: ""json"",
                          ");
            // Choosing an item copies its price into the price box and triggers change so the
            // edited model takes the value, then the extended price is recomputed. For quantity 2
            // and price 15, extendedPrice becomes 30; an empty box reads as null, and null times a
            // number is 0 in JavaScript.
            WriteLiteral(@"  url: ""/api/rentals/surcharge/surchargeItems""
                        }
                    }
                },
                change: function (e) {
                    var newVal = this.dataItem(this.select()).price;
                    var tb = $(""[name='price']"").data(""kendoNumericTextBox"");
                    tb.value(newVal);
                    tb.trigger('change');
                    updateExtended();
                }
            });
    }

    function updateExtended() {
        var tbq = $(""[name='quantity']"").data(""kendoNumericTextBox"");
        var tbp = $(""[name='price']"").data(""kendoNumericTextBox"");
        var tb = $(""[name='extendedPrice']"").data(""kendoNumericTextBox"");
        tb.value(tbq.value() * tbp.value());
        tb.trigger('change');
    }
</script>
");
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Injected properties are set from dependency injection before ExecuteAsync runs; default!
        /// only satisfies nullable checks.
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
