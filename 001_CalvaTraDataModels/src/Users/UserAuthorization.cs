/*
 * Links a user id to an array of policy strings stored in a PostgreSQL jsonb column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace CalvaTra.DataModels.Users
{
  public class UserAuthorization : BaseModel
  {
    public string UserId { get; set; }
    [Column(TypeName = "jsonb")] public string[] Policies { get; set; }
  }
}
