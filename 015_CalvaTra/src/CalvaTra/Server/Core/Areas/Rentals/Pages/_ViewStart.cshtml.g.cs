#pragma warning disable 1591
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(CalvaTra.Server.Core.Areas.Rentals.Pages.Areas_Rentals_Pages__ViewStart), @"mvc.1.0.view", @"/Areas/Rentals/Pages/_ViewStart.cshtml")]

namespace CalvaTra.Server.Core.Areas.Rentals.Pages
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.Razor;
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
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"f935a8fb8ec9e8d9b0437be8ae2fde106756f8fe", @"/Areas/Rentals/Pages/_ViewStart.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"73918b97c60cfc03e8d5dd2c38cee6df7b35605d", @"/Areas/Rentals/Pages/_ViewImports.cshtml")]
    public class Areas_Rentals_Pages__ViewStart : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
#nullable restore
#line 1 "/Users/developer/Code/server-packages/CalvaTra.Server.Core.Views/CalvaTra.Server.Core.Views/Areas/Rentals/Pages/_ViewStart.cshtml"
   Layout = "Shared/_RentalsLayout.cshtml"; 

#line default
#line hidden
#nullable disable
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
