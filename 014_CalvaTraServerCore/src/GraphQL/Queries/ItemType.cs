/*
 * Registers a HotChocolate object type for Item and puts the BookCost field behind the
 * ItemsReadCost authorization policy.
 */
using CalvaTra.DataModels.Items;
using HotChocolate.Authorization;
using HotChocolate.Types;

namespace CalvaTra.Server.Core.GraphQL.Queries
{


    public class ItemType : ObjectType<Item>
    {
        protected override void Configure(IObjectTypeDescriptor<Item> descriptor)
        {
            descriptor.Field(t => t.BookCost)
                .Authorize("ItemsReadCost");
        }
    }
}
