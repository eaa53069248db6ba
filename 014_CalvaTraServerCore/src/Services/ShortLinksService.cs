/*
 * Stores and resolves short links in the application database. CreateAsync splits a relative URL
 * into path and query and saves it under a random 10-character token. It returns the /s/ form that
 * ShortLinksMiddleware recognises. GetByIdAsync finds only links whose expiration is unset or
 * still in the future.
 */
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Links;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Services
{
    public class ShortLinksService : Repository<ShortLink, ApplicationDbContext>
    {
        public const int TokenLength = 10;

        private const int DigitAndLetterCount = 62;
        private const int CapitalLetterOffset = 36;

        public ShortLinksService(ApplicationDbContext context)
            : base(context)
        {
        }

        public async Task<string> CreateAsync(string relativeUrl, string companyId, TimeSpan? expiration = null)
        {
            var path = relativeUrl;
            var query = "";

            var delimiter = relativeUrl.IndexOf('?');
            if (delimiter != -1)
            {
                path = relativeUrl[0..delimiter];
                // The query keeps its leading '?', so "/a?b=1" stores path "/a" and query "?b=1".
                query = relativeUrl[delimiter..];
            }

            var id = GenerateRandomId();
            // For Expiration, a zero TimeSpan stores null, so the link never expires. A null
            // argument uses DefaultExpiration of 31 days, and any other value is added to the
            // current UTC time.
            var link = new ShortLink
            {
                Id = id,
                Path = path,
                Query = query,
                Expiration = expiration is TimeSpan e && e == TimeSpan.Zero
                    ? null
                    : DateTime.UtcNow + (expiration ?? DefaultExpiration),
                CompanyId = companyId
            };
            await AddAsync(link, true);

            return ShortLinksMiddleware.Prefix + id;
        }

        public override async Task<ShortLink> GetByIdAsync(string id, bool attach = true)
        {
            var link = await Get(attach)
                .Where(s => s.Id == id && (s.Expiration == null || s.Expiration > DateTime.UtcNow))
                .FirstOrDefaultAsync();
            

            return link;
        }

        private static string GenerateRandomId()
        {
            Span<char> chars = stackalloc char[TokenLength];

            for (var i = 0; i < chars.Length; i++)
            {
                var randomValue = RandomNumberGenerator.GetInt32(DigitAndLetterCount);

                // Maps 0..61 onto digits, then capitals, then lowercase: 0 gives '0', 10 gives
                // 'A', 35 gives 'Z', 36 gives 'a' and 61 gives 'z'. TokenLength serves as the
                // digit count here because both equal 10.
                chars[i] = (char)((randomValue < TokenLength ? '0' : randomValue < CapitalLetterOffset ? 'A' - TokenLength : 'a' - CapitalLetterOffset) + randomValue);
            }
            return new string(chars);
        }

        private static readonly TimeSpan DefaultExpiration = TimeSpan.FromDays(31);
    }
}
