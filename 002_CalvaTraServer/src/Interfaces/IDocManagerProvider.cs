using System;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The folder that the document manager of each user may reach.
    /// </summary>
    public interface IDocManagerProvider
    {
        void UpdateLocation(IUser user, Uri location);
        Uri GetCurrentLocation(IUser user);
    }
}
