using System;

namespace CalvaTra.Server.Attributes
{
    /// <summary>
    /// The fixed identity of a CRAM command plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class GuidAttribute : Attribute
    {
        public GuidAttribute(string guid)
        {
            Value = guid;
        }

        public string Value { get; private set; }
    }
}
