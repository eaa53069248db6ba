// Named by a using in five dispatches; none of its types is used.
namespace CalvaTra.ExternalLibraries
{
}
