/*
 * Runs xUnit checks over file-node trees, archive repositories, template lookup, registry
 * settings, hashing, encryption and call-context data. xUnit builds a new instance for each test,
 * so each test gets its own temporary folder, created in the constructor and deleted recursively
 * in Dispose. The tree test builds nodes, archives one of them under a dated folder, reloads it
 * and writes the whole tree to disk. The template test points XDG_CONFIG_HOME at the temporary
 * folder before FileUtil reads its static paths, and restores the variable afterwards. Registry
 * values the test adds are removed again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.IO;
using ALTENOR.Security;
using ALTENOR.Utilities;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Xunit;

namespace ALTENOR.Tests
{
    /// <summary>J34-J36: file-node trees, templates and settings, hashing, encryption and call-context data.</summary>
    public class FilesSecurityJobTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format gives 32 hex digits with no dashes, so two instances never share
        /// a folder.
        /// </summary>
        private readonly string temp = Path.Combine(Path.GetTempPath(), "jfiles-" + Guid.NewGuid().ToString("N"));

        public FilesSecurityJobTests() { Directory.CreateDirectory(temp); }

        public void Dispose() { Directory.Delete(temp, true); }

        /// <summary>
        /// Collects what the repository collection reports, so a test can prove that exactly one
        /// error arrived.
        /// </summary>
        private sealed class ListReporter : IErrorReporter
        {
            public readonly List<Exception> Errors = new List<Exception>();
            public void Report(Exception e) { Errors.Add(e); }
        }

        private sealed class NonSeekableStream : MemoryStream
        {
            public override bool CanSeek => false;
        }

        /// <summary>
        /// The fixed seed gives the same bytes on every run, and the random content makes an
        /// accidental match with the cipher text unlikely.
        /// </summary>
        private static byte[] Pattern(int length)
        {
            var random = new Random(34);
            var bytes = new byte[length];
            random.NextBytes(bytes);
            return bytes;
        }

        // J34: a tree built as the MBS export builds it, with an encrypted file, archived, saved to disk and loaded back.
        [Fact]
        public void FileTree_ZipsEncryptsArchivesSavesAndLoads()
        {
            // 100000 is 6250 × 16, an exact number of blocks, so padding adds a full 16-byte block
            // and the stored size is 100032.
            byte[] mbs = Pattern(100000);
            byte[] readme = Encoding.ASCII.GetBytes("read me");
            var root = FileNode.CreateDirectory("Export");
            // Spaces and underscores are stripped, so "My Shop_2" becomes "MyShop2". The second
            // directory of that name is then renamed "MyShop22" by AddWithUniqueName.
            var shop = FileNode.CreateDirectory(BuildingNameUtil.MakeSafeBuildingName("My Shop_2"));
            var secret = new FileNode("MBS.IN") { IsEncrypted = true };
            secret.Bytes = mbs;
            shop.Children.Add(secret);
            FileNodeUtil.AddWithUniqueName(root, shop);
            var second = FileNode.CreateDirectory("MyShop2");
            second.Children.Add(new FileNode("README.txt", readme));
            FileNodeUtil.AddWithUniqueName(root, second);

            Assert.Equal(new[] { "MyShop2", "MyShop22" }, root.Children.Select(c => c.Name));
            // Reading Bytes back gives the plain data, so encryption applies only to the stored
            // form.
            Assert.Equal(mbs, secret.Bytes);

            // Archive: repository/yyyy-MM-dd/{id}.zip holds the stored (zipped, encrypted) form.
            var repositories = new FileRepositoryCollection { new FileRepository { Directory = temp, Enabled = true } };
            // The archive path is built from the creation date (yyyy-MM-dd) and the Id, so both
            // must be set before saving.
            secret.CreationDateTime = new DateTime(2020, 3, 7, 10, 0, 0);
            secret.Id = Guid.NewGuid();
            secret.SaveToArchive(repositories);
            string archived = Path.Combine(temp, "2020-03-07", secret.Id + ".zip");
            using (var zip = new ZipInputStream(File.OpenRead(archived)))
            {
                Assert.Equal("MBS.IN", zip.GetNextEntry().Name);
                var stored = new MemoryStream();
                zip.CopyTo(stored);
                Assert.Equal(16 + 100000 + 16, stored.Length); // IV, cipher text and a whole padding block
                // Skips the 16-byte IV and shows that the payload does not match the plain data.
                Assert.NotEqual(mbs.Take(1000), stored.ToArray().Skip(16).Take(1000));
            }
            // The reloaded node needs the same Id, date and IsEncrypted flag to find the archive
            // and decrypt it. UnloadContents is called first so that the bytes can only come from
            // the archive.
            var reloaded = new FileNode("MBS.IN") { IsEncrypted = true, CreationDateTime = secret.CreationDateTime };
            reloaded.Id = secret.Id;
            reloaded.UnloadContents();
            reloaded.LoadFromArchive(repositories);
            Assert.Equal(mbs, reloaded.Bytes);

            // Disk: the tree as folders, and a saved file loaded back.
            string disk = Path.Combine(temp, "disk");
            Directory.CreateDirectory(disk);
            // The root is written as its own "Export" folder under disk, which is why the paths
            // below start there.
            root.SaveDirectoryNode(disk);
            Assert.Equal(mbs, File.ReadAllBytes(Path.Combine(disk, "Export", "MyShop2", "MBS.IN")));
            FileNode loaded = FileNode.LoadFromFile(Path.Combine(disk, "Export", "MyShop22", "README.txt"));
            Assert.Equal("README.txt", loaded.Name);
            Assert.Equal(readme, loaded.Bytes);
        }

        [Fact]
        public void SaveToDirectory_RefusesNamesOutsideTheFolder()
        {
            string folder = Path.Combine(temp, "inner");
            Directory.CreateDirectory(folder);
            // Both a relative name that climbs out of the folder and an absolute path must be
            // rejected.
            foreach (string name in new[] { "../escaped.txt", Path.Combine(temp, "escaped.txt") })
            {
                var node = new FileNode(name, new byte[] { 1, 2, 3 });
                Assert.Throws<InvalidOperationException>(() => node.SaveToDirectory(folder));
            }
            // Confirms that the rejected saves wrote nothing.
            Assert.False(File.Exists(Path.Combine(temp, "escaped.txt")));
        }

        [Fact]
        public void SaveToArchive_SkipsAFailingRepositoryAndReportsIt()
        {
            // A plain file where a repository folder is expected makes saving to that repository
            // fail.
            string notAFolder = Path.Combine(temp, "file");
            File.WriteAllText(notAFolder, "x");
            var reporter = new ListReporter();
            var good = new FileRepository { Directory = Path.Combine(temp, "repo"), Enabled = true };
            var bad = new FileRepository { Directory = notAFolder, Enabled = true };
            // The failing repository comes first, so the save must go on to the good one after the
            // failure.
            var repositories = new FileRepositoryCollection { bad, good };
            repositories.ErrorReporter = reporter;
            var node = new FileNode("a.txt", new byte[] { 7 }) { CreationDateTime = new DateTime(2021, 1, 2) };
            node.Id = Guid.NewGuid();

            node.SaveToArchive(repositories);

            Assert.False(bad.Enabled);
            // The report is a FileRepositoryException that carries the repository that failed.
            Assert.Same(bad, ((FileRepositoryException)reporter.Errors.Single()).FileRepository);
            Assert.True(File.Exists(Path.Combine(temp, "repo", "2021-01-02", node.Id + ".zip")));
            // With every repository disabled, a load fails as a whole.
            good.Enabled = false;
            // With no enabled repository left to try, the load throws instead of returning empty
            // contents.
            Assert.Throws<FileRepositoryException>(() => node.LoadFromArchive(repositories));
        }

        [Fact]
        public void FileNodeUtil_RemovesByNameAndChangesClearTheParentId()
        {
            var directory = FileNode.CreateDirectory("dir");
            FileNodeUtil.AddWithUniqueName(directory, new FileNode("doc", new byte[] { 1 }));
            // Names clash regardless of case: "Doc" collides with "doc" and becomes "Doc2", while
            // the first node keeps its name.
            FileNodeUtil.AddWithUniqueName(directory, new FileNode("Doc", new byte[] { 2 }));
            Assert.Equal(new[] { "doc", "Doc2" }, directory.Children.Select(c => c.Name));

            // The Id is given a value so that the test can see the removal clear it.
            directory.Id = Guid.NewGuid();
            Assert.False(FileNodeUtil.RemoveFileByName(directory, "missing"));
            // Called on a file node, which has no children, so the removal finds nothing.
            Assert.False(FileNodeUtil.RemoveFileByName(directory.Children[0], "doc"));
            Assert.True(FileNodeUtil.RemoveFileByName(directory, "doc"));
            // A successful removal resets the parent's Id to Guid.Empty.
            Assert.Equal(Guid.Empty, directory.Id);
            Assert.Equal(new[] { "Doc2" }, directory.Children.Select(c => c.Name));
        }

        /// <summary>
        /// The slash, space and underscore are dropped from "Shop 1/2_A", giving "Shop12A". Blank
        /// and null names fall back to "Unknown".
        /// </summary>
        [Theory]
        [InlineData("Shop 1/2_A", "Shop12A")]
        [InlineData("   ", "Unknown")]
        [InlineData(null, "Unknown")]
        public void MakeSafeBuildingName_StripsSeparatorsSpacesAndUnderscores(string name, string expected)
        {
            Assert.Equal(expected, BuildingNameUtil.MakeSafeBuildingName(name));
        }

        // J35: a template read from the zip where FileUtil looks, settings in the registry, dialog filters.
        [Fact]
        public void Templates_Settings_AndFilters()
        {
            // Saved so that the finally block can restore the variable for other tests in the same
            // process.
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", temp);
            try
            {
                string templates = TemplatesFilename();
                Assert.Equal(Path.Combine(temp, "DORVERIO", "IQSTRJ.dll"), templates);
                Directory.CreateDirectory(Path.GetDirectoryName(templates));
                // Written to a stream that cannot seek, the entry's size follows its data.
                var written = new NonSeekableStream();
                // Disposing the ZipOutputStream finishes the archive. MemoryStream.ToArray still
                // works after the stream is closed.
                using (var zip = new ZipOutputStream(written))
                {
                    zip.PutNextEntry(new ZipEntry("Gable/20x30.xml"));
                    byte[] body = Encoding.ASCII.GetBytes("<Building Width=\"20\"/>");
                    zip.Write(body, 0, body.Length);
                }
                File.WriteAllBytes(templates, written.ToArray());
                // Init runs after the zip is written, so the entry is visible to it.
                FileUtil.Init();
                Assert.True(FileUtil.FileExists("Gable/20x30.xml"));
                Assert.Equal("<Building Width=\"20\"/>", new StreamReader(FileUtil.GetStream("Gable/20x30.xml")).ReadToEnd());
                // A missing entry raises an ApplicationException rather than returning null.
                Assert.Throws<ApplicationException>(() => FileUtil.GetStream("Gable/missing.xml"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
            }

            // Mono keeps HKEY_CURRENT_USER in files under ~/.mono/registry; what the test adds is taken out again.
            bool hadIqs = Registry.CurrentUser.OpenSubKey("SOFTWARE\\IQS") != null;
            bool hadIcon = Registry.CurrentUser.OpenSubKey("Software\\ICON Quote System") != null;
            // A random value name cannot collide with real settings.
            string name = "jfiles-" + Guid.NewGuid().ToString("N");
            string oldName;
            DateTime oldTime;
            try
            {
                // An absent value yields the supplied default.
                Assert.Equal("fallback", RegistryUtil.GetRegistryValue(name, "fallback"));
                RegistryUtil.StoreRegistryValue(name, "C:\\Jobs");
                Assert.Equal("C:\\Jobs", RegistryUtil.GetRegistryValue(name, "fallback"));

                // The current template info is read first so that it can be put back.
                Win32.RegistryUtil.GetCurrentTemplatesInfo(out oldName, out oldTime);
                Win32.RegistryUtil.SetCurrentTemplatesInfo("templates-2024.zip", new DateTime(2024, 5, 6, 7, 8, 9, 500));
                string storedName;
                DateTime storedTime;
                Win32.RegistryUtil.GetCurrentTemplatesInfo(out storedName, out storedTime);
                Assert.Equal("templates-2024.zip", storedName);
                // The 500 ms are lost, so only whole seconds survive the round trip.
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), storedTime);
                // A null old name means there was nothing to restore. In that case the key itself
                // is deleted in the finally block if it did not exist before.
                if (oldName != null)
                {
                    Win32.RegistryUtil.SetCurrentTemplatesInfo(oldName, oldTime);
                }
            }
            finally
            {
                // Opened writable so that values and subkeys can be deleted. Passing false makes
                // missing items no error.
                RegistryKey software = Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
                if (hadIqs) software.OpenSubKey("IQS", true).DeleteValue(name, false);
                else software.DeleteSubKeyTree("IQS", false);
                if (!hadIcon) software.DeleteSubKeyTree("ICON Quote System", false);
            }

            // The filter is built from the "dxf" extension. A name with no extension gives null.
            Assert.Equal("dxf files (*.dxf)|*.dxf", PathUtil.GetFilterFromFilename("C:\\Drawings\\Approval.dxf"));
            Assert.Null(PathUtil.GetFilterFromFilename("README"));
        }

        // Kept apart so FileUtil's static paths are read only after XDG_CONFIG_HOME is set.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string TemplatesFilename() { return FileUtil.TemplatesFilename; }

        // J36: a password hash, encryption round trips, a POP password and call-context data.
        [Fact]
        public void Hash_Encrypt_PopPassword_AndCallContext()
        {
            // The fixed expected value shows the hash is deterministic for the same input.
            Assert.Equal("p8a/hQP5NnJSz0clQV23uQ4PSxOKJqGo7nGOUEPJTp4BJauCg7MvYLKHDcAbzjqqzU5uhOFhXA28eh6b50n0Si==", HashCore.Hash("password"));
            // The char-array overload must return the same bytes as the decoded Base64 string.
            Assert.Equal(Convert.FromBase64String(HashCore.Hash("password")), HashCore.GetHashBytes("password".ToCharArray()));

            byte[] plain = Encoding.UTF8.GetBytes("contract price 12,345.00");
            byte[] first = new CryptoCore().EncryptBuffer(plain);
            byte[] again = new CryptoCore().EncryptBuffer(plain);
            // Two encryptions of the same text differ, yet both decrypt below, which fits the
            // random IV seen in the archive test. Using separate instances shows that any instance
            // can decrypt.
            Assert.NotEqual(first, again);
            Assert.Equal(plain, new CryptoCore().DecryptBuffer(first));
            Assert.Equal(plain, new CryptoCore().DecryptBuffer(again));
            // Round trips non-ASCII characters through the char-array encrypt and decrypt methods.
            Assert.Equal("pässwörd", new string(new CryptoCore().DecryptString(new CryptoCore().EncryptString("pässwörd".ToCharArray()))));

            var personnel = new Personnel();
            personnel.PopPassword = "s3cret!".ToCharArray();
            Assert.Equal("s3cret!", new string(personnel.PopPassword));
            // An empty password must come back empty.
            personnel.PopPassword = new char[0];
            Assert.Empty(personnel.PopPassword);

            var data = new LogicalCallContextData { UserName = "estimator", PasswordHash = HashCore.Hash("password") };
            CallContext.SetData(SecurityConstants.CallContextDataName, data);
            try
            {
                LogicalCallContextData seen = null;
                // The assertions require the value set on this thread to reach a thread started
                // after it. Join makes sure seen is written before it is read.
                var thread = new Thread(() => seen = (LogicalCallContextData)CallContext.GetData(SecurityConstants.CallContextDataName));
                thread.Start();
                thread.Join();
                Assert.Equal("estimator", seen.UserName);
                Assert.Equal(data.PasswordHash, seen.PasswordHash);
            }
            finally
            {
                // Freeing the slot keeps later tests on this thread from seeing the user.
                CallContext.FreeNamedDataSlot(SecurityConstants.CallContextDataName);
            }
        }
    }
}
