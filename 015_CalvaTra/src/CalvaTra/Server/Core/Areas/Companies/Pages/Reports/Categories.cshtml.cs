/*
 * Renders the category list page for company reports: it sets the layout and title, fills a Styles
 * section with CSS, writes empty container divs, and fills a Scripts section. The Scripts section
 * is written in three steps. First comes a Kendo delete-confirmation template. Next, the
 * CategoryEditWindow partial is rendered through a PartialTagHelper, using the lazily built scope
 * manager and the shared execution-context field. Last comes a script that binds a Kendo
 * DataSource and grid to /api/companies/reports/categories/list. The grid's popup editor reads the
 * #editWindowTemplate markup that the partial supplies, so that partial must be rendered into the
 * page.
 */
#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Reports.Areas_Companies_Pages_Reports_Categories), @"mvc.1.0.razor-page", @"/Areas/Companies/Pages/Reports/Categories.cshtml")]

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Reports {
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"c1f298d021550cc5bef4432047804126f804e463", @"/Areas/Companies/Pages/Reports/Categories.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5dff348377b6dc8c8193bb349ed49ad12453596f", @"/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Reports_Categories : global::Microsoft.AspNetCore.Mvc.RazorPages.Page
    {
        /// <summary>
        /// One static, read-only attribute shared by every instance, holding
        /// name="CategoryEditWindow" in double quotes; its value feeds PartialTagHelper.Name and
        /// the attribute itself is recorded on the execution context.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("name", "CategoryEditWindow", global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0649
        /// <summary>
        /// Holds the context of the tag being rendered: Begin assigns it before the partial runs
        /// and End replaces it with the enclosing context afterwards.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        #pragma warning restore 0649
        /// <summary>
        /// Runs every tag helper added to a context, in order, during RunAsync.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private string __tagHelperStringValueBuffer;
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Built on first access, so no scope manager is allocated until a tag helper renders; it
        /// is wired to the page's writing-scope callbacks so tag content is captured in a buffer
        /// instead of the response.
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
        /// Replaced with a fresh instance on each render of the Scripts section, so no tag-helper
        /// state carries over between requests.
        /// </summary>
        private global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// The body writes only the wrapper markup; the two DefineSection calls register delegates
        /// that run only when the layout renders those sections, not here.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // This relative layout path is resolved by the view engine against this page's folder.
            Layout = "./Shared/_Layout";
            // Stored in ViewData under "Title" for the layout or other views that read it.
            ViewData["Title"] = "Reports > Categories";
            DefineSection("Styles", async() => {
                WriteLiteral(@"
<style type=""text/css"">
    #wrapper,
    #grid {
        margin: 0;
        padding: 0;
        border-width: 0;
        height: 100%;
    }

    #noButton,
    #yesButton {
        margin: 0 0 0 10px;
        padding: 4px 8px;
        min-width: 70px;
    }
</style>
");
            }
            );
            // #grid becomes the Kendo grid and #deleteWindow the confirmation window; the Styles
            // CSS removes margins and gives the wrapper and grid full height.
            WriteLiteral("<div id=\"wrapper\">\r\n    <div id=\"grid\"></div>\r\n    <div id=\"deleteWindow\"></div>\r\n    <div id=\"editWindow\"></div>\r\n</div>\r\n\r\n");
            DefineSection("Scripts", async() => {
                WriteLiteral(@"
    <script type=""text/x-kendo-template"" id=""deleteWindowTemplate"">
        <p> Delete <strong>#: name #</strong>?</p>
        <div class=""flex-row"">
            <div class=""flex-grow-1""></div>
            <button class=""k-button k-primary"" id=""yesButton"">Yes</button>
            <button class=""k-button"" id=""noButton""> No</button>
        </div>
    </script>
        ");
                // Opens a self-closing "partial" tag scope with no child content; the string
                // argument identifies this tag for the runtime and is not page data.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("partial", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.SelfClosing, "c1f298d021550cc5bef4432047804126f804e4634893", async() => {
                }
                );
                // CreateTagHelper activates the helper with the page's services, and adding it to
                // the context is what lets RunAsync execute it.
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.PartialTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper);
                #pragma warning disable 1998
                // PartialTagHelper looks the partial view up by this name, here
                // "CategoryEditWindow".
                __Microsoft_AspNetCore_Mvc_TagHelpers_PartialTagHelper.Name = (string)__tagHelperAttribute_0.Value;
                // Records the bound attribute on the context so that helpers reading the context's
                // attribute list see it.
                __tagHelperExecutionContext.AddTagHelperAttribute(__tagHelperAttribute_0);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                // Content is filled from the tag body only when no helper set it; here the body is
                // empty, so the partial's output stays.
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                // Writes the partial's rendered HTML into the Scripts section buffer, between the
                // delete template and the grid script.
                Write(__tagHelperExecutionContext.Output);
                // End closes the scope and restores the outer context, keeping nested tag renders
                // balanced.
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                // isCustomTemplate returns icon HTML for the Type column: a blue code-file icon
                // when data.isCustom is truthy, otherwise a disabled file icon. The delete window
                // is created hidden and modal at 400px, and opens only from the row command.
                WriteLiteral(@"

    <script type=""text/javascript"">
        var grid;
        function isCustomTemplate(data) {
            if (data.isCustom)
                return `<i class=""i big blue file code outline icon"" title=""Custom""></i>`;
            else
                return `<i class=""i big disabled file alternate outline icon"" title=""Standard""></i>`;
        }

        $(document).ready(function () {
            var delWinTemplate = kendo.template($(""#deleteWindowTemplate"").html());

            var deleteWindow = $(""#deleteWindow"").kendoWindow({
                title: ""Delete Category?"",
                visible: false, //the window will not appear before its .open method is called
                modal: true,
                width: ""400px"",
                resizable: false
            }).data(""kendoWindow"");

            var crudServiceBaseUrl = ""/api/companies/reports/categories/list"";
            var dataSource = new kendo.data.DataSource({
                    type: ""json"",
                    t");
                // Read asks for filter=both, while update, destroy and create all go to the same
                // base URL using PUT, DELETE and POST. For every operation except read,
                // parameterMap sends the changed item as JSON; for example, editing item id 5
                // sends a PUT whose body is that item serialized by kendo.stringify.
                WriteLiteral(@"ransport: {
                        read: {
                            url: crudServiceBaseUrl + ""?filter=both""
                        },
                        update: {
                            url: crudServiceBaseUrl,
                            contentType: ""application/json"",
                            method: ""PUT""
                        },
                        destroy: {
                            url: crudServiceBaseUrl,
                            contentType: ""application/json"",
                            method: ""DELETE""
                        },
                        create: {
                            url: crudServiceBaseUrl,
                            contentType: ""application/json"",
                            method: ""POST""
                        },
                        parameterMap: function (data, operation) {
                            if (operation !== ""read"") {
                                return kendo.stringify(data);
                     ");
                // With no server paging set, the DataSource pages locally over the whole read
                // result, so 40 categories show as pages of 15, 15 and 10. Declaring id as the
                // model id with nullable true makes a row added through the toolbar count as new,
                // which is what the edit template's isNew() check tests.
                WriteLiteral(@"       }
                        }
                    },
                pageSize: 15,
                schema: {
                    model: {
                        id: ""id"",
                        fields: {
                            id: { editable: false, nullable: true },
                            isCustom: { type: ""boolean"" },
                            name: { validation: { required: true } },
                            notes: { ediable: true }
                        }
                    }
                }
            });

            grid = $(""#grid"").kendoGrid({
                dataSource: dataSource,
                pageable: true,
                toolbar: [{ name: ""create"", text: ""Add New Category"" }],
                columns: [
                    { field: ""isCustom"", title: ""Type"", template: '#=isCustomTemplate(data,""isCustom"")#', width: ""50px"" },
                    { field:""name"", title: ""Category"", width: ""250px"" },
                    { field: ""notes"", title: ");
                // The delete command bypasses Kendo's built-in destroy prompt. It looks up the
                // clicked row's item, renders its name into the confirmation template, and opens
                // the centered modal window.
                WriteLiteral(@"""Notes"" },
                    { command: { template: ""<a class='k-grid-edit' title='Edit Category'><span class='k-icon k-i-edit'></span></a>"" }, width: ""35px""},
                    {
                        command: {
                            name: ""confirm-delete"",
                            click: function (e) {  //add a click event listener on the delete button
                                e.preventDefault(); //prevent page scroll reset
                                var tr = $(e.target).closest(""tr""); //get the row for deletion
                                var data = this.dataItem(tr); //get the row data so it can be referred later
                                deleteWindow.content(delWinTemplate(data)); //send the row data object to the template and render it
                                deleteWindow.center().open();

                                $(""#yesButton"").kendoButton().click(function () {
                                    grid.dataSource.remove(data)  //prepare a");
                // remove only marks the item locally; sync is what sends the DELETE request with
                // the item as JSON, and the window closes right after sync is called.
                WriteLiteral(@" ""destroy"" request
                                    grid.dataSource.sync()  //actually send the request (might be ommited if the autoSync option is enabled in the dataSource)
                                    deleteWindow.close();
                                })
                                $(""#noButton"").kendoButton().click(function () {
                                    deleteWindow.close();
                                })
                            },
                            template: ""<a class='k-grid-confirm-delete' title='Delete Category'><span class='k-icon k-i-trash'></span></a>""
                        },
                        width: ""35px""
                    }
                ],
                editable: {
                    mode:""popup"",
                    template: $(""#editWindowTemplate"").html()
                },
                edit: function (e) {
                    $(""#type-switch"").kendoSwitch({
                        messages: {
              ");
                // The edit handler runs each time the popup opens and turns #type-switch into a
                // Yes/No switch; the edit template renders that input only for new items, so for
                // existing rows the selector matches nothing. The window resize handler calls
                // grid.resize so the grid keeps filling its container.
                WriteLiteral(@"              checked: ""Yes"",
                            unchecked: ""No""
                        }
                    });
                }
            }).data(""kendoGrid"");
        });

        $(window).resize(function() {
            grid.resize();
        });
    </script>
");
            }
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// These five properties are filled in by the framework's injection after the page is
        /// activated, not by this class; Html is typed to CategoriesModel.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.CategoriesModel> Html { get; private set; }
        /// <summary>
        /// Casts the page context's ViewData to the CategoriesModel-typed dictionary, and yields
        /// null when PageContext is null.
        /// </summary>
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.CategoriesModel> ViewData => (global::Microsoft.AspNetCore.Mvc.ViewFeatures.ViewDataDictionary<CalvaTra.Server.Core.Areas.Reports.Pages.Manage.CategoriesModel>)PageContext?.ViewData;
        /// <summary>
        /// Reads the model through ViewData, so it requires PageContext to be set before it is
        /// accessed.
        /// </summary>
        public CalvaTra.Server.Core.Areas.Reports.Pages.Manage.CategoriesModel Model => ViewData.Model;
    }
}
#pragma warning restore 1591
