#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Shared.Pages_Shared__ReportToolbar), @"mvc.1.0.view", @"/Pages/Shared/_ReportToolbar.cshtml")]

namespace CalvaTra.Server.Core.Shared
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
#line 2 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
#line 3 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
#line 4 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using System.Threading.Tasks;

#line default
#line hidden
#line 5 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc;

#line default
#line hidden
#line 6 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.Rendering;

#line default
#line hidden
#line 7 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.ViewFeatures;

#line default
#line hidden
#line 8 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Identity;

#line default
#line hidden
#line 9 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.Extensions.Configuration;

#line default
#line hidden
#line 10 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.Extensions.Logging;

#line default
#line hidden
#line 11 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.Extensions.Options;

#line default
#line hidden
#line 12 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#line 13 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core;

#line default
#line hidden
#line 14 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
#line 15 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
#line 16 "/Areas/Server/Views/Pages/_ViewImports.cshtml"
using CalvaTra.Server.Core.Controllers;

#line default
#line hidden
#line 17 "/Areas/Server/Views/Pages/_ViewImports.cshtml"

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b783ebd12b1821713c1960524edfdc500ee2810f", @"/Pages/Shared/_ReportToolbar.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"e5dadf3876187d0ee49030628dde57d852bd3f05", @"/Pages/_ViewImports.cshtml")]
    public class Pages_Shared__ReportToolbar : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("<a class=\"item\"");
            BeginWriteAttribute("href", " href=\"", 15, "\"", 54, 1);
#line 3 "/Areas/Server/Views/Pages/Shared/_ReportToolbar.cshtml"
WriteAttributeValue("", 22, (string)ViewData["printUrl"], 22, 32, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\"><i class=\"icon print\"></i>Print</a>\r\n<a class=\"item\"");
            BeginWriteAttribute("href", " href=\"", 124, "\"", 162, 1);
#line 4 "/Areas/Server/Views/Pages/Shared/_ReportToolbar.cshtml"
WriteAttributeValue("", 131, (string)ViewData["pdfUrl"], 131, 31, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\"><i class=\"icon file pdf\"></i>PDF</a>\r\n<a class=\"item\"");
            BeginWriteAttribute("href", " href=\"", 233, "\"", 272, 1);
#line 5 "/Areas/Server/Views/Pages/Shared/_ReportToolbar.cshtml"
WriteAttributeValue("", 240, (string)ViewData["exportUrl"], 240, 32, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" target=\"_blank\"><i class=\"icon file excel\"></i>Export</a>\r\n<script>\r\n    function fire(e) {\r\n        $(\'.ui.dimmer\').addClass(\'active\');\r\n        window.location.href = window.location.pathname + \'?termId=\' + e.target.value;\r\n    }\r\n</script>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
