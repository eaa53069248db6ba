using System;

namespace CalvaTra.Server.Core.GraphQL.Exceptions
{
    /// <summary>A record asked for by id does not exist (or is not the caller's).</summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string entity, object id)
            : base($"The {entity} '{id}' was not found.")
        {
            Entity = entity;
            Id = id;
        }

        public string Entity { get; }
        public object Id { get; }
    }
}
