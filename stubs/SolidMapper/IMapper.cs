// Stand-in for SolidMapper (not served): the mapper contract the project's mappers implement; each mapper does its
// own copying. Only the members every implementer has (SalesOrderLineItemViewMapper has just these two).
namespace SolidMapper
{
    public interface IMapper<TSource, TTarget>
    {
        TTarget Map(TSource source);

        void Map(TSource source, TTarget target);
    }
}
