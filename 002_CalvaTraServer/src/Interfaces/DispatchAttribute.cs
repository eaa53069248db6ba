/*
 * Gives a class one Name that MEF exposes as export metadata, since the attribute is marked
 * MetadataAttribute.
 */
using System;
using System.ComponentModel.Composition;

namespace CalvaTra.Server.Interfaces
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DispatchAttribute : Attribute
    {
        public DispatchAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
