using HotChocolate.Types;
using NetTopologySuite.Geometries;

namespace CalvaTra.Server.Core.GraphQL.Types
{
    /// <summary>
    /// The NetTopologySuite point of a location (Location.Coordinates) as a plain object with its X and Y,
    /// as the code reads them (GeocodingService writes X = latitude, Y = longitude).
    /// </summary>
    public class PointType : ObjectType<Point>
    {
        protected override void Configure(IObjectTypeDescriptor<Point> descriptor)
        {
            descriptor.Name("Point");
            descriptor.BindFieldsExplicitly();
            descriptor.Field(p => p.X);
            descriptor.Field(p => p.Y);
        }
    }
}
