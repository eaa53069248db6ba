/*
 * Renders the company-management navigation as two menus, a horizontal one with id mobile-nav and
 * a vertical one with id non-mobile-nav, but only when ViewData["id"] is set. Both menus carry the
 * same links, each built from a fixed path plus that id. Each link's class gets extra text from
 * ClassHelpers.IsPageActive or, for Reports, from a test on the request path. A Migrations link is
 * added to each menu only when the injected authorization service approves the current user for
 * the "SystemAdmin" policy, and it shows a red warning icon when the model's HasMigrations is
 * false. The attribute on this line registers the class under the view path shown, so the view
 * engine can find it by that path.
 */
[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(CalvaTra.Server.Core.Areas.Companies.Pages.Shared.Areas_Companies_Pages_Shared__ManageCompanyNav), @"mvc.1.0.view", @"/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml")]
#pragma warning disable 1591

namespace CalvaTra.Server.Core.Areas.Companies.Pages.Shared
{
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using CalvaTra.Server.Core;
    using CalvaTra.Server.Core.Models;
    using CalvaTra.Server.Core.Pages;
    using CalvaTra.Server.Core.Services;
    using CalvaTra.DataModels.Models;
    using CalvaTra.DataModels.Models.Database;
    using System.Security.Claims;
    using Microsoft.AspNetCore.Identity;
    using Microsoft.AspNetCore.Authorization;
    #line 2 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Infrastructure;

    #line default
    #line hidden
    #line 3 "/Areas/Companies/Pages/_ViewImports.cshtml"
    using CalvaTra.Server.Core.Areas.Companies;

    #line default
    #line hidden
    #line 1 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
    using Microsoft.AspNetCore.Authorization;

    #line default
    #line hidden
    
    /// <summary>
    /// Each of the two attributes pairs a SHA1 checksum with a view path: the first covers this
    /// view and the second covers the area's _ViewImports file, whose using directives appear
    /// above.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("SHA1", "713ba7f95b02e359460be996bf9f9a4302586c7f", "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("SHA1", "5dff348377b6dc8c8193bb349ed49ad12453596f", "/Areas/Companies/Pages/_ViewImports.cshtml")]
    public class Areas_Companies_Pages_Shared__ManageCompanyNav : Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Writes the menu markup in order into the page output. The only awaited work is the two
        /// authorization checks, one per menu, so the policy is evaluated twice on each render.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // This newline is written even when ViewData["id"] is null, so an otherwise empty
            // render still yields one line break.
            WriteLiteral("\r\n");
#line 2 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// ViewData["id"] gates everything. When it is null, neither menu is produced. When it is present,
// it is written into every href, so the page that includes this view must set it.
if (ViewData["id"] != null)
{

#line default
#line hidden
            // The mobile menu opens here. Every link in it is repeated in the vertical menu
            // further down, so a link added, renamed or re-pathed here has to be changed in both
            // places to keep the menus in step.
            WriteLiteral("    <div id=\"mobile-nav\" class=\"ui fluid pointing menu xs-pl-0\">\r\n        <a");
            // Each class attribute is built from two values: the literal "item" and then, after a
            // space prefix, the helper's text for a page name. The final argument, 2, is the
            // number of values written before EndWriteAttribute closes the attribute.
            BeginWriteAttribute("class", " class=\"", 266, "\"", 329, 2);
            WriteAttributeValue("", 274, "item", 274, 4, true);
#line 4 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// IsPageActive receives only ViewContext and a page name. Across the menu those names are Profile,
// Database, Users, Email, PrintChannels, SMS, Integrations and Migrations. Reports is the one link
// that does not use the helper.
WriteAttributeValue(" ", 278, ClassHelpers.IsPageActive(ViewContext, "Profile"), 279, 50, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 330, "\"", 371, 2);
            // Profile, Database, Users, Email, Printer Channels, SMS and Integrations all put the
            // id in as a trailing path segment. With an id of 42, this link becomes
            // "/companies/profile/42".
            WriteAttributeValue("", 337, "/companies/profile/", 337, 19, true);
#line 4 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// The id is passed as a non-literal value, so it is converted to text and HTML-encoded into the
// attribute rather than inserted raw.
WriteAttributeValue("", 356, ViewData["id"], 356, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            // The closing bracket and label of one anchor share a literal with the opening of the
            // next anchor. Adding or removing a link therefore means splitting or merging these
            // strings, not just inserting a new block.
            WriteLiteral(">Profile</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 396, "\"", 460, 2);
            WriteAttributeValue("", 404, "item", 404, 4, true);
#line 5 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 408, ClassHelpers.IsPageActive(ViewContext, "Database"), 409, 51, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 461, "\"", 503, 2);
            WriteAttributeValue("", 468, "/companies/database/", 468, 20, true);
#line 5 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 488, ViewData["id"], 488, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Database</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 529, "\"", 618, 2);
            WriteAttributeValue("", 537, "item", 537, 4, true);
#line 6 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// Reports is marked active by a substring test on the request path instead of the helper, so any
// path containing "/companies/reports" anywhere gets "active". string.Contains is ordinal and
// case-sensitive here, so "/Companies/Reports" would not match, and the empty string is written
// after the space instead.
WriteAttributeValue(" ", 541, Context.Request.Path.Value.Contains("/companies/reports") ? "active" : "", 542, 76, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 619, "\"", 671, 2);
            // Unlike the path-segment links, Reports passes the id as a query string to a nested
            // reports page. An id of 42 gives "/companies/reports/reports?id=42".
            WriteAttributeValue("", 626, "/companies/reports/reports?id=", 626, 30, true);
#line 6 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 656, ViewData["id"], 656, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Reports</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 696, "\"", 757, 2);
            WriteAttributeValue("", 704, "item", 704, 4, true);
#line 7 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 708, ClassHelpers.IsPageActive(ViewContext, "Users"), 709, 48, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 758, "\"", 797, 2);
            WriteAttributeValue("", 765, "/companies/users/", 765, 17, true);
#line 7 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 782, ViewData["id"], 782, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Users</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 820, "\"", 881, 2);
            WriteAttributeValue("", 828, "item", 828, 4, true);
#line 8 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 832, ClassHelpers.IsPageActive(ViewContext, "Email"), 833, 48, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 882, "\"", 921, 2);
            WriteAttributeValue("", 889, "/companies/email/", 889, 17, true);
#line 8 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 906, ViewData["id"], 906, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Email</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 944, "\"", 1013, 2);
            WriteAttributeValue("", 952, "item", 952, 4, true);
#line 9 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 956, ClassHelpers.IsPageActive(ViewContext, "PrintChannels"), 957, 56, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 1014, "\"", 1061, 2);
            WriteAttributeValue("", 1021, "/companies/printchannels/", 1021, 25, true);
#line 9 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 1046, ViewData["id"], 1046, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            // The visible label "Printer Channels" differs from both the page name PrintChannels
            // and the path segment printchannels, so a search for one will not find the others.
            WriteLiteral(">Printer Channels</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 1095, "\"", 1154, 2);
            WriteAttributeValue("", 1103, "item", 1103, 4, true);
#line 10 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 1107, ClassHelpers.IsPageActive(ViewContext, "SMS"), 1108, 46, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 1155, "\"", 1192, 2);
            WriteAttributeValue("", 1162, "/companies/sms/", 1162, 15, true);
#line 10 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 1177, ViewData["id"], 1177, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">SMS</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 1213, "\"", 1281, 2);
            WriteAttributeValue("", 1221, "item", 1221, 4, true);
#line 11 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 1225, ClassHelpers.IsPageActive(ViewContext, "Integrations"), 1226, 55, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 1282, "\"", 1328, 2);
            WriteAttributeValue("", 1289, "/companies/integrations/", 1289, 24, true);
#line 11 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 1313, ViewData["id"], 1313, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            // This literal ends with a newline instead of opening another anchor, because the link
            // that follows is written only conditionally.
            WriteLiteral(">Integrations</a>\r\n");
#line 12 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
             // The Migrations link is written only when the "SystemAdmin" policy succeeds for the
             // current User. The null argument means no resource is handed to the policy's
             // handlers.
             if ((await authorizationService.AuthorizeAsync(User, null, "SystemAdmin")).Succeeded)
            {

#line default
#line hidden
                WriteLiteral("            <a");
                BeginWriteAttribute("class", " class=\"", 1481, "\"", 1547, 2);
                WriteAttributeValue("", 1489, "item", 1489, 4, true);
#line 14 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 1493, ClassHelpers.IsPageActive(ViewContext, "Migrations"), 1494, 53, false);

#line default
#line hidden
                EndWriteAttribute();
                BeginWriteAttribute("href", " href=\"", 1548, "\"", 1595, 2);
                // Like Reports, Migrations takes the id as a query string. An id of 42 gives
                // "/companies/migrations?id=42".
                WriteAttributeValue("", 1555, "/companies/migrations?id=", 1555, 25, true);
#line 14 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 1580, ViewData["id"], 1580, 15, false);

#line default
#line hidden
                EndWriteAttribute();
                // Unlike the other links, this anchor is left open so that an optional icon and a
                // span can be written inside it before it is closed.
                WriteLiteral(">\r\n");
#line 15 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
                 // The warning icon is written when HasMigrations is false. Because the model is
                 // dynamic, the value must be something the ! operator can apply to at run time,
                 // such as a bool.
                 if (!Model.HasMigrations)
                {

#line default
#line hidden
                    WriteLiteral("                    <i class=\"red exclamation circle icon\"></i>\r\n");
#line 17 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
                }

#line default
#line hidden
                // The label sits in a span after the optional icon. The anchor closes here whether
                // or not the icon was written.
                WriteLiteral("                <span>Migrations</span>\r\n            </a>\r\n");
#line 19 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
            }

#line default
#line hidden
            // Closes the mobile menu and opens the vertical one, which uses the same class and
            // href logic for the same links. Only the menu's id and the extra "vertical" class
            // differ.
            WriteLiteral("    </div>\r\n    <div id=\"non-mobile-nav\" class=\"ui vertical fluid pointing menu xs-pl-0\">\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 1916, "\"", 1979, 2);
            WriteAttributeValue("", 1924, "item", 1924, 4, true);
#line 21 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// From here to the end of the vertical menu, each link mirrors its mobile counterpart and calls
// IsPageActive again with the same page name, so both menus mark the same entries.
WriteAttributeValue(" ", 1928, ClassHelpers.IsPageActive(ViewContext, "Profile"), 1929, 50, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 1980, "\"", 2021, 2);
            WriteAttributeValue("", 1987, "/companies/profile/", 1987, 19, true);
#line 21 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2006, ViewData["id"], 2006, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Profile</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2046, "\"", 2110, 2);
            WriteAttributeValue("", 2054, "item", 2054, 4, true);
#line 22 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2058, ClassHelpers.IsPageActive(ViewContext, "Database"), 2059, 51, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2111, "\"", 2153, 2);
            WriteAttributeValue("", 2118, "/companies/database/", 2118, 20, true);
#line 22 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2138, ViewData["id"], 2138, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Database</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2179, "\"", 2268, 2);
            WriteAttributeValue("", 2187, "item", 2187, 4, true);
#line 23 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
// This is the same case-sensitive substring test as in the mobile menu. The two copies must change
// together, or the menus would disagree on when Reports is active.
WriteAttributeValue(" ", 2191, Context.Request.Path.Value.Contains("/companies/reports") ? "active" : "", 2192, 76, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2269, "\"", 2321, 2);
            WriteAttributeValue("", 2276, "/companies/reports/reports?id=", 2276, 30, true);
#line 23 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2306, ViewData["id"], 2306, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Reports</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2346, "\"", 2407, 2);
            WriteAttributeValue("", 2354, "item", 2354, 4, true);
#line 24 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2358, ClassHelpers.IsPageActive(ViewContext, "Users"), 2359, 48, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2408, "\"", 2447, 2);
            WriteAttributeValue("", 2415, "/companies/users/", 2415, 17, true);
#line 24 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2432, ViewData["id"], 2432, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Users</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2470, "\"", 2531, 2);
            WriteAttributeValue("", 2478, "item", 2478, 4, true);
#line 25 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2482, ClassHelpers.IsPageActive(ViewContext, "Email"), 2483, 48, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2532, "\"", 2571, 2);
            WriteAttributeValue("", 2539, "/companies/email/", 2539, 17, true);
#line 25 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2556, ViewData["id"], 2556, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Email</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2594, "\"", 2663, 2);
            WriteAttributeValue("", 2602, "item", 2602, 4, true);
#line 26 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2606, ClassHelpers.IsPageActive(ViewContext, "PrintChannels"), 2607, 56, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2664, "\"", 2711, 2);
            WriteAttributeValue("", 2671, "/companies/printchannels/", 2671, 25, true);
#line 26 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2696, ViewData["id"], 2696, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Printer Channels</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2745, "\"", 2804, 2);
            WriteAttributeValue("", 2753, "item", 2753, 4, true);
#line 27 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2757, ClassHelpers.IsPageActive(ViewContext, "SMS"), 2758, 46, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2805, "\"", 2842, 2);
            WriteAttributeValue("", 2812, "/companies/sms/", 2812, 15, true);
#line 27 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2827, ViewData["id"], 2827, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">SMS</a>\r\n        <a");
            BeginWriteAttribute("class", " class=\"", 2863, "\"", 2931, 2);
            WriteAttributeValue("", 2871, "item", 2871, 4, true);
#line 28 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 2875, ClassHelpers.IsPageActive(ViewContext, "Integrations"), 2876, 55, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 2932, "\"", 2978, 2);
            WriteAttributeValue("", 2939, "/companies/integrations/", 2939, 24, true);
#line 28 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 2963, ViewData["id"], 2963, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">Integrations</a>\r\n");
#line 29 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
             // The policy is checked again here rather than reusing the first result, so the
             // authorization handlers run once for each menu on every render.
             if ((await authorizationService.AuthorizeAsync(User, null, "SystemAdmin")).Succeeded)
            {

#line default
#line hidden
                WriteLiteral("            <a");
                BeginWriteAttribute("class", " class=\"", 3131, "\"", 3197, 2);
                WriteAttributeValue("", 3139, "item", 3139, 4, true);
#line 31 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue(" ", 3143, ClassHelpers.IsPageActive(ViewContext, "Migrations"), 3144, 53, false);

#line default
#line hidden
                EndWriteAttribute();
                BeginWriteAttribute("href", " href=\"", 3198, "\"", 3245, 2);
                WriteAttributeValue("", 3205, "/companies/migrations?id=", 3205, 25, true);
#line 31 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
WriteAttributeValue("", 3230, ViewData["id"], 3230, 15, false);

#line default
#line hidden
                EndWriteAttribute();
                WriteLiteral(">\r\n");
#line 32 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
                 // This is the same HasMigrations test as in the mobile menu, so for a given model
                 // the warning icon shows in both menus or in neither.
                 if (!Model.HasMigrations)
                {

#line default
#line hidden
                    WriteLiteral("                    <i class=\"red exclamation circle icon\"></i>\r\n");
#line 34 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
                }

#line default
#line hidden
                WriteLiteral("                <span>Migrations</span>\r\n            </a>\r\n");
#line 36 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
            }

#line default
#line hidden
            // Closes the vertical menu. The brace after it ends the block opened by the
            // ViewData["id"] test, so nothing more is written by this view.
            WriteLiteral("    </div>\r\n");
#line 38 "/Areas/Companies/Pages/Shared/_ManageCompanyNav.cshtml"
}

#line default
#line hidden
        }
        #pragma warning restore 1998
        /// <summary>
        /// Filled in by the framework's view activation before ExecuteAsync runs. Both SystemAdmin
        /// checks go through this service.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Authorization.IAuthorizationService authorizationService { get; private set; }
        /// <summary>
        /// The remaining helpers are injected the same way. Each has a private setter, so only
        /// activation assigns them and markup code can read them but not replace them.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
