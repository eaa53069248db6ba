/*
 * Generic search input that pairs a key of type T with free-text terms; it has no base class, so
 * it carries no audit fields.
 */
namespace CalvaTra.DataModels
{
  public class BaseSearchModel<T>
  {
    public T Id { get; set; }
    public string Terms { get; set; }
  }
}
