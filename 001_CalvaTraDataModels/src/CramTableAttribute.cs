/*
 * Class-level attribute that stores a table identifier and, optionally, a Detail type used for the
 * record's line fields.
 */
using System;

namespace CalvaTra.DataModels
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class CramTableAttribute : Attribute
  {
    /// <summary>
    /// Called with no argument, TableId stays null.
    /// </summary>
    public CramTableAttribute(string tableId = null)
    {
      this.TableId = tableId;
    }

    public string TableId { get;  }

    public Type Detail { get; set; } = null;

  }
}
