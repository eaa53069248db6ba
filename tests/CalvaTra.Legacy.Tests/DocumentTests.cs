/*
 * Tests the document manager of the legacy web client. After login, the CRAM "dl" dispatch opens a
 * new folder under the fixture's directory. PUT, GET and DELETE requests on the client's docs
 * endpoints then create, list, rename, copy, read and delete files in it. Paths travel as escaped
 * file URIs, and anything outside the opened folder is refused. Further tests cover the
 * documentation endpoint and the rule that only a user's latest PDF report can be downloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>
    /// The "Host" collection shares one HostFixture with the other legacy test classes, and xUnit
    /// runs the classes of one collection one after another.
    /// </summary>
    [Collection("Host")]
    public class DocumentTests
    {
        private readonly HostFixture host;

        public DocumentTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Logs in and lets the CRAM program open a folder for the document manager (dispatch "dl").
        /// </summary>
        private async Task<(string id, string folder)> OpenFolder()
        {
            // Each call logs in again and creates its own GUID-named folder, so tests do not see
            // each other's files.
            var login = await host.Client.Login("alice", "secret");
            var id = (string)login["id"];
            var folder = Path.Combine(host.Directory, "docs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The folder is passed as a file URI, and the docManagerLocation output confirms the
            // client received it before any document request is made.
            await host.Client.PostJson($"client/{id}/input", JObject.FromObject(new { action = "command", command = "dl", arguments = new[] { new Uri(folder).ToString() } }));
            var output = await host.Client.PollUntil(id, o => o.IsCommand("docManagerLocation"));
            Assert.Contains(output, o => o.IsCommand("docManagerLocation"));
            return (id, folder);
        }

        private static string Url(string path)
        {
            // A path is turned into a file URI and then percent-escaped so it fits in a query
            // string.
            return Uri.EscapeDataString(new Uri(path).ToString());
        }

        [Fact]
        public async Task DocumentManagerPutsListsRenamesPastesAndDeletesUnderTheOpenedFolder()
        {
            var (id, folder) = await OpenFolder();
            var client = host.Client;

            // The two bytes are written as the file's content and read back as "AB".
            var put = await client.PutAsync($"client/{id}/docs?path={Url(Path.Combine(folder, "note.txt"))}", new ByteArrayContent(new byte[] { 65, 66 }));
            Assert.Equal(HttpStatusCode.NoContent, put.StatusCode);
            Assert.Equal("AB", File.ReadAllText(Path.Combine(folder, "note.txt")));

            // The folder path ends with "/" when it names the parent for a directory operation;
            // "archive" is created inside it.
            var directory = await client.PutAsync($"client/{id}/docs/directory?path={Url(folder + "/")}&name=archive", null);
            Assert.Equal(HttpStatusCode.NoContent, directory.StatusCode);

            var list = JObject.Parse(await client.GetStringAsync($"client/{id}/docs/directory?path={Url(Path.Combine(folder, "archive"))}"));
            Assert.Empty(list["contents"]);
            // The parents of "archive" stop at the opened folder, so the single entry is that
            // folder's name.
            Assert.Equal(Path.GetFileName(folder), (string)list["parents"].Single()["name"]);
            list = JObject.Parse(await client.GetStringAsync($"client/{id}/docs/directory?path={Url(folder + "/")}"));
            // Names are sorted before comparing, so the listing's own order does not matter.
            Assert.Equal(new[] { "archive", "note.txt" }, list["contents"].Select(c => (string)c["name"]).OrderBy(n => n));

            var rename = await client.PutAsync($"client/{id}/docs/rename?path={Url(Path.Combine(folder, "note.txt"))}&name=memo.txt", null);
            Assert.Equal(HttpStatusCode.NoContent, rename.StatusCode);

            // With action=copy the file is copied into "archive"; the original memo.txt stays, and
            // the delete below removes it.
            var paste = await client.PutAsync($"client/{id}/docs/paste?path={Url(Path.Combine(folder, "archive"))}&oldLocation={Url(Path.Combine(folder, "memo.txt"))}&name=memo.txt&action=copy", null);
            Assert.Equal(HttpStatusCode.NoContent, paste.StatusCode);
            Assert.Equal("AB", File.ReadAllText(Path.Combine(folder, "archive", "memo.txt")));

            var get = await client.GetAsync($"client/{id}/docs?path={Url(Path.Combine(folder, "archive", "memo.txt"))}");
            Assert.Equal("AB", await get.Content.ReadAsStringAsync());

            // Only the copy in "archive" remains after this.
            var delete = await client.DeleteAsync($"client/{id}/docs?path={Url(Path.Combine(folder, "memo.txt"))}");
            Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
            Assert.False(File.Exists(Path.Combine(folder, "memo.txt")));
        }

        [Fact]
        public async Task RenamingToATakenNameWithoutADotNumbersTheNewName()
        {
            var (id, folder) = await OpenFolder();
            File.WriteAllText(Path.Combine(folder, "readme"), "old");
            File.WriteAllText(Path.Combine(folder, "notes"), "new");

            // "notes" is renamed to the taken name "readme", which has no dot. The renamed file
            // becomes "readme (1)" and the existing "readme" is left as it was.
            var rename = await host.Client.PutAsync($"client/{id}/docs/rename?path={Url(Path.Combine(folder, "notes"))}&name=readme", null);

            Assert.Equal(HttpStatusCode.NoContent, rename.StatusCode);
            Assert.Equal("new", File.ReadAllText(Path.Combine(folder, "readme (1)")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "readme")));
        }

        [Fact]
        public async Task PathOutsideTheOpenedFolderIsForbidden()
        {
            var (id, folder) = await OpenFolder();
            File.WriteAllText(Path.Combine(host.Directory, "outside.txt"), "x");

            // One request names the outside file directly and the other reaches it with "..". Both
            // must be refused, and the file must survive.
            var get = await host.Client.GetAsync($"client/{id}/docs?path={Url(Path.Combine(host.Directory, "outside.txt"))}");
            var delete = await host.Client.DeleteAsync($"client/{id}/docs?path={Url(Path.Combine(folder, "..", "outside.txt"))}");

            Assert.Equal(HttpStatusCode.Forbidden, get.StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, delete.StatusCode);
            Assert.True(File.Exists(Path.Combine(host.Directory, "outside.txt")));
        }

        [Fact]
        public async Task DocumentationIsServedFromTheDocsFolder()
        {
            // A Markdown file in the docs folder under the base directory is served for its name
            // without the extension; an unknown name answers 400.
            var docs = Path.Combine(AppContext.BaseDirectory, "docs");
            Directory.CreateDirectory(docs);
            File.WriteAllText(Path.Combine(docs, "Printing.md"), "# Printing");

            var found = await host.Client.GetAsync("documentation/Printing");
            var missing = await host.Client.GetAsync("documentation/Nothing");

            Assert.Equal("# Printing", await found.Content.ReadAsStringAsync());
            Assert.Equal("attachment; filename=Printing", found.Content.Headers.ContentDisposition.ToString());
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        }

        [Fact]
        public async Task OnlyTheUsersLatestReportIsServedAsPdf()
        {
            var login = await host.Client.Login("bob", "hunter2");
            var id = (string)login["id"];
            // The login answer carries the user number, used here to get the same user the host
            // works with.
            var user = host.Host.Users.GetUser((int)login["user"]);
            var reports = host.Host.Container.GetExportedValue<CalvaTra.Server.Interfaces.IReportOutput>();

            // Two reports are saved for the same user. The colon is dropped from the file name, so
            // the second becomes "Sales Q2.pdf"; only that latest one can be downloaded, and the
            // first answers 404.
            reports.SaveReportPdf(user, "Sales: Q1", new byte[] { 1, 2 });
            reports.SaveReportPdf(user, "Sales: Q2", new byte[] { 3, 4 });

            // Waits until the client has been told about the second PDF before requesting it.
            var output = await host.Client.PollUntil(id, o => o.IsCommand("pdf") && (string)o["data"] == "Sales Q2.pdf");
            Assert.Contains(output, o => o.IsCommand("pdf") && (string)o["data"] == "Sales Q2.pdf");
            var latest = await host.Client.GetAsync($"client/{id}/reports/{Uri.EscapeDataString("Sales Q2.pdf")}");
            Assert.Equal("application/pdf", latest.Content.Headers.ContentType.MediaType);
            Assert.Equal(new byte[] { 3, 4 }, await latest.Content.ReadAsByteArrayAsync());
            var earlier = await host.Client.GetAsync($"client/{id}/reports/{Uri.EscapeDataString("Sales Q1.pdf")}");
            Assert.Equal(HttpStatusCode.NotFound, earlier.StatusCode);
        }
    }
}
