using System;
using System.Threading.Tasks;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The core web server (webServerUri) as this server calls it.
    /// </summary>
    public interface IReportServer
    {
        Uri Uri { get; }
        int LegacyNumber { get; }
        Task<bool> VerifyToken(string token);
        int GetCompanyNumber(IUser user);
        void SetCompanyNumber(IUser user, int number);
    }
}
