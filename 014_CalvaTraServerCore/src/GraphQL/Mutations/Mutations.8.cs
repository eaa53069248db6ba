namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public partial class Mutations
	{
	}
}
