/*
 * Exposes BankStatement as a GraphQL object type, adding a schema description and then handing the
 * descriptor to the base class configuration.
 */
using CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Models;
using HotChocolate.Types;

namespace CalvaTra.Server.Core.GraphQL.Queries.BankStatementRec.Descriptors
{
    public class StatementType : ObjectType<BankStatement>
    {
        protected override void Configure(IObjectTypeDescriptor<BankStatement> descriptor)
        {
            descriptor.Description("Bank statement for reconciling transactions.");
            base.Configure(descriptor);
        }
    }
}
