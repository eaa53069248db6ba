// Stand-in for HotChocolate.Data (the package's filtering, sorting and projection with HotChocolate 12's argument
// shapes is not served for HotChocolate 15): only the members this project calls.
using System;

namespace HotChocolate.Data
{
    /// <summary>Marks a member that a projection always includes.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class IsProjectedAttribute : Attribute
    {
        public IsProjectedAttribute(bool projected = true) => Projected = projected;

        public bool Projected { get; }
    }
}
