/*
 * Reports only whether a mutation succeeded; Ok and NotOk are shorthands for true and false.
 */
namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public class Result
	{
		public Result(bool success)
		{
			this.Success = success;
		}

		public bool Success { get; set; }

		internal static Result Ok()
		{
			return new Result(success: true);
		}

		internal static Result NotOk()
		{
			return new Result(success: false);
		}
	}
}
