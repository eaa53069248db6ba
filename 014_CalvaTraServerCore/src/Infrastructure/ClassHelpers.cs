using System;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace CalvaTra.Server.Core.Infrastructure
{
    public static class ClassHelpers
    {
        /// <summary>
        /// "active" when the view being rendered is the given page (e.g. "./Profile"), else "".
        /// </summary>
        public static string IsPageActive(ViewContext viewContext, string page)
        {
            var activePage = viewContext.ViewData["ActivePage"] as string
                ?? System.IO.Path.GetFileNameWithoutExtension(viewContext.ActionDescriptor.DisplayName);
            var name = System.IO.Path.GetFileName(page);
            return string.Equals(activePage, name, StringComparison.OrdinalIgnoreCase) ? "active" : "";
        }
    }
}
