/*
 * A named user group whose policies and members are each stored as a string array in a jsonb
 * column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace CalvaTra.DataModels.Users
{
  public class UserGroup : BaseNamedModel
  {
    [Column(TypeName = "jsonb")] public string[] Policies { get; set; }
    [Column(TypeName = "jsonb")] public string[] Members { get; set; }
  }
}
