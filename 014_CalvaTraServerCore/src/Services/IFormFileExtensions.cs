/*
 * Reads an uploaded file's content as text, line by line, until the stream ends. AppendLine joins
 * the lines with Environment.NewLine and adds a trailing break when any line was read.
 */
using Microsoft.AspNetCore.Http;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Services
{
    public static class IFormFileExtensions
    {
        public static async Task<string> ReadAsStringAsync(this IFormFile file)
        {
            var result = new StringBuilder();
            using (var reader = new StreamReader(file.OpenReadStream()))
            {
                while (reader.Peek() >= 0)
                    result.AppendLine(await reader.ReadLineAsync());
            }
            return result.ToString();
        }
    }
}
