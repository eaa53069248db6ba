using System;

namespace CalvaTra.Server.Attributes
{
    /// <summary>
    /// The category under which the host lists a CRAM command plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class PlugInCategoryAttribute : Attribute
    {
        public PlugInCategoryAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; private set; }
    }
}
