/*
 * Answers per-screen permission questions for a user from that user's UserCredential row in the
 * company database. A screen is identified by a single character. Add, delete and read each check
 * a base screen string and an extended one. The L1 and L2 variants also require AccessLevel1 or
 * AccessLevel2 to be one of the strings in readLevel or writeLevel. A missing credential row makes
 * every check false.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Users;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Core.Services
{
  public class RecordRightsAuthorizationService
  {
    private CompanyDbFactory dbFactory;

    /// <summary>
    /// The level checks require an exact match with one of these entries: readLevel accepts every
    /// value writeLevel does, plus "R".
    /// </summary>
    string[] readLevel = new[] { "Y", "R", "" };
    string[] writeLevel = new[] { "Y", "" };

    public RecordRightsAuthorizationService(CompanyDbFactory dbFactory)
    {
      this.dbFactory = dbFactory;
    }

    private async Task<UserCredential> GetCredentials(string username)
    {
      var context = dbFactory.CreateDbContext();
      // The username is upper-cased before the key lookup, so names differing only in case find
      // the same row.
      return await context.UserCredential.FindAsync(username.ToUpper());
    }

    internal async Task<bool> MayAdd(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      // A blank ScreenSave grants the check for every screen. Otherwise, with ScreenSave "ABC",
      // screen 'B' passes, and screen 'D' passes only if ExtendedScreenWrite contains 'D'.
      return (credentials != null
        && (string.IsNullOrWhiteSpace(credentials.ScreenSave) || credentials.ScreenSave.Contains(screen)
          || credentials.ExtendedScreenWrite.Contains(screen)));
    }

    internal async Task<bool> MayDelete(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      return (credentials != null
        && (string.IsNullOrWhiteSpace(credentials.ScreenDelete) || credentials.ScreenDelete.Contains(screen)
          || credentials.ExtendedScreenDelete.Contains(screen)));
    }

    internal async Task<bool> MayRead(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      return (credentials != null
        && (string.IsNullOrWhiteSpace(credentials.ScreenAccess) || credentials.ScreenAccess.Contains(screen)
          || credentials.ExtendedScreenAccess.Contains(screen)));
    }

    internal async Task<bool> MayReadL1(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      // The null test comes first, so MayRead is not called when no row exists. MayRead fetches
      // the credentials again with a new context.
      return (credentials != null && await MayRead(username, screen)
        && readLevel.Contains(credentials.AccessLevel1));
    }

    internal async Task<bool> MayReadL2(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      return (credentials != null && await MayRead(username, screen)
        && readLevel.Contains(credentials.AccessLevel2));
    }

    internal async Task<bool> MayUpdate(string username, char screen)
    {
      // Updating uses exactly the same save rights as adding.
      return await MayAdd(username, screen);
    }

    internal async Task<bool> MayUpdateL1(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      return (credentials != null && await MayUpdate(username, screen)
        && writeLevel.Contains(credentials.AccessLevel1));
    }

    internal async Task<bool> MayUpdateL2(string username, char screen)
    {
      var credentials = await GetCredentials(username);
      return (credentials != null && await MayUpdate(username, screen)
        && writeLevel.Contains(credentials.AccessLevel2));
    }
  }
}
