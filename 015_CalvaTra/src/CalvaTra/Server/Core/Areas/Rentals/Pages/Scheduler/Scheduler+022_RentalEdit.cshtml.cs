/*
 * Renders the rental edit page as one HTML response and adds no values from the model or request
 * data to the markup. ExecuteAsync sets the page title, writes fixed markup and then adds two
 * script tags and two partial views through tag helpers. The markup holds the styles, the address,
 * date, notes, status, signature and editor sections, and a template for the delete dialog, with
 * empty or "(loading...)" elements that have fixed ids. Each tag helper block runs in the same
 * order: begin a scope, create and add its helpers, set attributes, run, write the output and end
 * the scope. The scope manager, execution context and helper instances are fields that every block
 * reuses in turn.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler.Areas_Rentals_Pages_Scheduler_RentalEdit), @"mvc.1.0.razor-page", @"/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml")]

namespace CalvaTra.Server.Core.Areas.Rentals.Pages.Scheduler
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line 1 "/Areas/Rentals/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/Areas/Rentals/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core.Areas.Rentals.Pages;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/Areas/Rentals/Pages/_ViewImports.cshtml"
using System.Threading.Tasks;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/Areas/Rentals/Pages/_ViewImports.cshtml"

#line default
#line hidden
#nullable disable
    /// <summary>
    /// These checksums tie the class to the page source and to its view imports file. Razor hosting
    /// compares them with the current files, so a copy that no longer matches its sources can be
    /// detected.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"352abd3c803a7edd2e1275c2703066760a3b7d18", @"/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages_Scheduler_RentalEdit : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the page in document order: every WriteLiteral and tag helper block appends to
        /// the same output, so moving a call moves its markup in the rendered HTML.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml"
  
	// The title is stored under the "Title" key of this request's ViewData, where other views
	// rendered for the request, such as a layout, can read it.
	ViewData["Title"] = "Edit Rental";

#line default
#line hidden
#nullable disable
            // The style block defines .editor twice, and the later rule sets display:none, so the
            // delivery and pickup notes panel further down starts hidden. The Bill To and Deliver
            // To blocks show "(loading...)" and empty map-link elements, and nothing in this class
            // fills them, so their ids are the only link to whatever script updates them. The date
            // inputs are plain inputs with ids and no value.
            WriteLiteral(@"<style>
    .k-card {
        margin-bottom: 15px;
    }

    .one-nth-card {
        margin: 30px;
        width: 690px;
    }

    .mapbuttons-container {
        display: flex;
        flex-direction: row;
        padding-top: 5px;
    }

    #billto-bing,
    #deliverto-bing,
    #deliverto-mapquest,
    #billto-mapquest {
        margin-left: 10px;
    }

    .editor {
        margin-top: 20px;
    }

    .second-editor {
        margin-left: 10px;
    }

    #status-icon {
        margin-left: 5px;
    }

    textarea {
        width: 100%
    }

    fieldset {
        margin: 0 20px 10px 0;
        border: solid #bfbfbf;
        border-width: 1px 0 0 0;
    }

    .rental-notes {
        width: 100%;
        margin-bottom: 20px;
    }

    .signature-button {
        margin: 10px;
    }

    #is-signed {
        padding-top: 6px;
    }

    #rental-number-total > h3 {
        margin: 0 0 6px 0;
    }

    .editor {
        display:none;
    }
</style>

<div class=""xs-p-10"">
    <div class=""flex-row"">
        <fieldset class=""k-fieldset"">
            <legend>Bill To</legend>
            <button type=""button"" id=""billtoedit"">Edit</button>
            <address id=""billto-name"">(loading...)</address>
            <address id=""billto-line1"">(loading...)</address>
            <address id=""billto-line2"">(loading...)</address>
            <address id=""billto-phone1"">(loading...)</address>
            <address id=""billto-phone2"">(loading...)</address>
            <div class=""mapbuttons-container"">
                <em id=""billto-google""></em>
                <em id=""billto-bing""></em>
                <em id=""billto-mapquest""></em>
            </div>
        </fieldset>
        <fieldset class=""k-fieldset"">
            <legend>Deliver To</legend>
            <button type=""button"" id=""delivertoedit"">Edit</button>
            <address id=""deliverto-name"">(loading...)</address>
            <address id=""deliverto-line1"">(loading...)</address>
            <address id=""deliverto-line2"">(loading...)</address>
            <address id=""deliverto-phone1"">(loading...)</address>
            <address id=""deliverto-phone2"">(loading...)</address>
            <div class=""mapbuttons-container"">
                <em id=""deliverto-google""></em>
                <em id=""deliverto-bing""></em>
                <em id=""deliverto-mapquest""></em>
            </div>
            <input type=""checkbox"" id=""customer-pickup"" class=""k-checkbox"" />
            <label class=""k-checkbox-label"" for=""customer-pickup"">Customer Pickup</label>
        </fieldset>
        <fieldset class=""k-fieldset"">
            <legend>Dates</legend>
            <div class=""k-form-field"">
                <label>Delivery</label>
                <input id=""delivery_date"" title=""Delivery Date"" style=""width: 100%"" />
            </div>
            <div class=""k-form-field"">
                <label>Pickup</label>
                <input id=""pickup_date"" title=""Pickup Date"" style=""width: 100%"" />
            </div>
");
            // The inline handlers call updateDriverNotes, updateFromFunction, displayLogWindow,
            // sendMessage, getCounterSignature and smsWindow, and read rentalId. None of them is
            // defined in this markup, so each must exist as a global before the user triggers it.
            // The two signature buttons open the same customersign URL with rentalId appended:
            // ns=false views the signature and ns=true collects a new one, as their titles
            // describe. The general notes textarea passes 'general' to both handlers, in the same
            // way that the later editors pass 'delivery' and 'pickup'.
            WriteLiteral("        </fieldset>\r\n    </div>\r\n    <div class=\"flex-row\">\r\n        <fieldset class=\"k-fieldset\">\r\n            <legend>Notes</legend>\r\n            <div class=\"k-form-field\">\r\n                <div class=\"ui left corner labeled input rental-notes\">\r\n                    <textarea onchange=\"updateDriverNotes(event, \'general\');\" oninput=\"updateFromFunction(\'general\')\" rows=\"10\" cols=\"55\" id=\"general_notes\"></textarea>\r\n                </div>\r\n            </div>\r\n        </fieldset>\r\n        <fieldset class=\"k-fieldset\">\r\n            <legend>Details</legend>\r\n            <div id=\"rental-number-total\" class=\"flex-row justify-content-between\">\r\n                <h3 id=\"rental-number\"></h3>\r\n                <h3>Total $<span id=\"price\"></span></h3>\r\n            </div>\r\n            <div class=\"k-form-field\">\r\n                <label>Rental Status:</label>\r\n                <input id=\"status-combobox\" />\r\n            </div>\r\n            <div class=\"k-form-field\">\r\n                <label>Contract:</label>\r\n                <input id=\"contract-combobox\" />\r\n            </div>\r\n            <div class=\"flex-row xs-pt-10 align-items-end justify-content-between\">\r\n                <button type=\"button\" class=\"k-button k-primary\" onclick=\"smsWindow.center().open()\">Notifications</button>\r\n                <button type=\"button\" class=\"k-button k-primary\" onclick=\"displayLogWindow()\">Item Logs</button>\r\n            </div>\r\n        </fieldset>\r\n    </div>\r\n    <fieldset class=\"k-fieldset\">\r\n        <div class=\"flex-row\">\r\n            <div class=\"k-form-field\">\r\n                <label>Contract Length:</label>\r\n                <input id=\"rental-type-combobox\" />\r\n            </div>\r\n            <div class=\"k-form-field xs-ml-10\">\r\n                <label>\r\n                    Days\r\n                    <input id=\"days_rented\" type=\"number\" />\r\n                </label>\r\n            </div>\r\n            <div class=\"k-form-field xs-ml-10\">\r\n                <label>\r\n                    Allowable Hours\r\n                    <input id=\"hours_rented\" type=\"number\" />\r\n                </label>\r\n            </div>\r\n        </div>\r\n    </fieldset>\r\n    <div id=\"grid\"></div>\r\n    <fieldset class=\"k-fieldset\">\r\n        <legend>Signature</legend>\r\n        <button type=\"button\" id=\"view-signature-button\" class=\"k-button k-primary signature-button\" onclick=\"window.open(\'/rentals/guest/customersign/\' + rentalId + \'?ns=false\')\" title=\"Opens a new tab to view signature.\">View Signature</button>\r\n        <button type=\"button\" id=\"signature-button\" class=\"k-button k-primary signature-button\" onclick=\"window.open(\'/rentals/guest/customersign/\' + rentalId + \'?ns=true\')\" title=\"Opens a new tab to collect new signature. (replaces existing signature if it exists)\">Get Signature</button>\r\n        <button type=\"button\" id=\"message-signature-button\" class=\"k-button k-primary signature-button\" onclick=\"sendMessage()\" title=\"Sends a link to the signature pad to the customer. If revisited by the customer, they will be presented with the existing signature.\">Send Message</button>\r\n        <button type=\"button\" id=\"counter-signature-button\" class=\"k-button k-primary signature-button\" onclick=\"getCounterSignature()\" title=\"Sends signature capture to counter. Replaces signature if it exists.\">Get Counter Signature</button>\r\n        <div class=\"k-form-field\">\r\n            <object");
            // The signature object gets a data attribute with zero value parts. The prefix and
            // suffix are still written, so the output is data="" and the object shows nothing
            // until its data is set on the client.
            BeginWriteAttribute("data", " data=\"", 6890, "\"", 6897, 0);
            EndWriteAttribute();
            // The delivery and pickup note editors sit inside the .editor div that the CSS hides.
            // This literal ends partway through the deleteWindow div's id attribute, and the next
            // WriteLiteral finishes it; the two writes join in the output, so they must stay
            // adjacent and in this order.
            WriteLiteral(" type=\"image/svg+xml\" id=\"signature\"></object>\r\n        </div>\r\n    </fieldset>\r\n    <div class=\"editor\">\r\n        <div class=\"flex flex-row\">\r\n            <div class=\"flex flex-column flex-grow-1\">\r\n                <h5>Delivery Notes</h5>\r\n                <div class=\"ui left corner labeled input\">\r\n                    <textarea onchange=\"updateDriverNotes(event, \'delivery\');\" oninput=\"updateFromFunction(\'delivery\')\" rows=\"10\" id=\"delivery_notes\"></textarea>\r\n                </div>\r\n            </div>\r\n            <div class=\"flex flex-column flex-grow-1 second-editor\">\r\n                <h5>Pickup Notes</h5>\r\n                <div class=\"ui left corner labeled input\">\r\n                    <textarea onchange=\"updateDriverNotes(event, \'pickup\');\" oninput=\"updateFromFunction(\'pickup\')\" rows=\"10\" id=\"pickup_notes\"></textarea>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n    <div id=\"text-dialog\"></div>\r\n</div>\r\n\r\n<div id=");
            // The Kendo template inserts itemDescription from the data it is rendered with into
            // the delete prompt. The yesButton and noButton ids are fixed, so only one copy of
            // this dialog can be on the page without duplicate ids.
            WriteLiteral(@"""deleteWindow""></div>
<script type=""text/x-kendo-template"" id=""deleteWindowTemplate"">
    <p> Delete <strong>#= itemDescription #</strong>?</p>
    <div class=""flex-row"">
        <div class=""flex-grow-1""></div>
        <button class=""k-button k-primary"" id=""yesButton"">Yes</button>
        <button class=""k-button"" id=""noButton""> No</button>
    </div>
</script>

");
            // Starts the first script block. The string argument identifies this tag helper
            // instance, and the body delegate returns without writing, so the element has no inner
            // content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "352abd3c803a7edd2e1275c2703066760a3b7d1814136", async() => {
                return;
            }
            );
            // The URL resolution helper turns the "~/" at the start of the src value in
            // __tagHelperAttribute_0 into a path under the application's base path. The helper
            // must be added to the context before RunAsync, or it does not take part.
            __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            // When no helper changed the content, SetOutputContentAsync runs the body delegate to
            // fill it. Here that content stays empty because the delegate writes nothing.
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            // The finished element is written to the page, and End then closes the scope that
            // Begin opened. Each Begin needs exactly one End before the next block begins.
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n\r\n");
            // The second script block loads edit.js. It comes after the signalr script, so as an
            // ordinary script tag it runs after signalr has loaded.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "352abd3c803a7edd2e1275c2703066760a3b7d1815180", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
            // This block uses two helpers: URL resolution for "~/" and the script helper, which
            // owns the src and asp-append-version handling.
            __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_1);
#nullable restore
#line 116 "/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml"
// The attribute's Value is an object, so it is cast to string before it is assigned to the
// helper's Src.
__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.Src = (string)__tagHelperAttribute_2.Value;

#line default
#line hidden
#nullable disable
            // Records src as an attribute bound to a helper property, so the context knows a
            // helper handles it rather than treating it as plain HTML.
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_2);
#nullable restore
#line 116 "/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml"
// AppendVersion makes the script helper add a version query value computed from the file's content
// to the src URL. A changed edit.js then gets a new URL instead of a cached copy.
__Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.AppendVersion = true;

#line default
#line hidden
#nullable disable
            // The asp-append-version attribute is recorded with the value just set on the helper,
            // so the context and the helper agree.
            __tagHelperExecutionContext.AddTagHelperAttribute("asp-append-version", __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper.AppendVersion, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n\r\n");
            // Renders the Shared/RentalItemLogEdit partial view at this point in the page. The tag
            // is self-closing, so the empty body delegate supplies no content to the partial.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "352abd3c803a7edd2e1275c2703066760a3b7d1817205", async() => {
                return;
            }
            );
            // A new PartialTagHelper instance replaces the one in the shared field for this block.
            // The same field is reused for the next partial.
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 197 "/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml"
// The partial's name comes from the static attribute's value, cast from object to string.
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_3.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_3);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
            // Renders the Shared/_SMSLog partial right after the item log partial, with the same
            // create, name, run, write and end steps.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "352abd3c803a7edd2e1275c2703066760a3b7d1818322", async() => {
                return;
            }
            );
            __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
            __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
#nullable restore
#line 198 "/Areas/Rentals/Pages/Scheduler/RentalEdit.cshtml"
__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_4.Value;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_4);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n");
        }
        #pragma warning restore 1998
        /// <summary>
        /// The RazorInject properties are filled by the page activator before ExecuteAsync runs.
        /// Their private setters mean only that activation sets them.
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
        /// Html is typed to RentalEditModel, which matches the ViewData and Model types below.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<RentalEditModel> Html { get; private set; }
        /// <summary>
        /// ViewData casts the page context's ViewData to the typed dictionary. If PageContext is
        /// null, the ?. yields null, and reading Model then throws a NullReferenceException.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<RentalEditModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<RentalEditModel>)PageContext?.ViewData;
        public RentalEditModel Model => ViewData.Model;
        /// <summary>
        /// This one context field holds whichever tag helper block is active. Begin assigns a new
        /// context and End returns the enclosing one, so blocks cannot overlap.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        private string __tagHelperStringValueBuffer;
        /// <summary>
        /// A single runner serves every tag helper block of this page instance.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// The scope manager is created on first use and then cached in the backing field. It is
        /// built with the page's start and end writing-scope methods so that helper content is
        /// written through the page's scopes.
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
        /// These helper fields are reassigned by CreateTagHelper in each block, so after rendering
        /// they hold the last instance created for each type.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.Razor.TagHelpers.UrlResolutionTagHelper __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.ScriptTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_ScriptTagHelper;
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        /// <summary>
        /// The static readonly attributes are shared by every instance of this page. This one and
        /// the type attribute wrap their values in HtmlString, so the values are written as given
        /// without further encoding.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("src", new global::Microsoft.AspNetCore.Html.HtmlString("~/lib/signalr/dist/browser/signalr.min.js"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_1 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", new global::Microsoft.AspNetCore.Html.HtmlString("text/javascript"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The edit.js src is a plain string because it is bound to ScriptTagHelper.Src and passes
        /// through the helper instead of being written directly.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_2 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("src", "~/js/rentals/edit.js", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        /// <summary>
        /// The names "Shared/RentalItemLogEdit" and "Shared/_SMSLog" are looked up as partial views
        /// at render time. Renaming or moving either view file without changing these strings
        /// breaks that part of the page.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_3 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/RentalItemLogEdit", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_4 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "Shared/_SMSLog", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
    }
}
#pragma warning restore 1591
