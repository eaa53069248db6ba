/*
 * Attribute that tags a property with a fixed field number and, optionally, the type of a related
 * table; it only stores these values.
 */
using System;

namespace CalvaTra.DataModels
{
  /// <summary>
  /// AllowMultiple is false, so each property has at most one field number.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false )]
  public class CramFieldAttribute : Attribute 
  {
    public CramFieldAttribute(int number)
    {
      this.Number = number;
    }
    
    public int Number { get; }

    /// <summary>
    /// Stays null when the field refers to no other table.
    /// </summary>
    public Type ForeignTable { get; set; } = null;
  }
}
