/*
 * Tests the FTP client and its static controller against a local server by checking each remote
 * operation against the server's own folder on disk. Every test gets its connection through
 * Connect, which saves settings, drops the shared connection and re-runs INIT, so all tests share
 * the one instance held in FTP_controller.ftp. The wrong-password test reconnects with the right
 * password before it ends, so later tests still get a logged-in instance. Files and folders the
 * tests create are deleted again, mostly inside the same test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ADMIN;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FTP_controller and FTP against the pyftpdlib server that run.sh starts on 127.0.0.1.
    /// </summary>
    public class FtpTests
    {
        /// <summary>
        /// Root folder of the server; remote paths are checked by combining them with it, so it
        /// must be the folder the server shares.
        /// </summary>
        static string Dir => Setup.Env("FTP_DIR", "/tmp/ftp");
        static string Pass => Setup.Env("FTP_PASS", "ftp.pass1");

        // Settings as a program saves them, then INIT loads them into the shared instance
        static FTP Connect(string pass)
        {
            Setup.Start();
            // The password goes in plain here; the first test shows it is stored encoded.
            FTP_controller.setParameters("127.0.0.1", Setup.Env("FTP_PORT", "2121"), Setup.Env("FTP_USER", "tester"), pass, false, true, true, true);
            FTP_controller.CloseFTP();
            // Drops the password cached from the previous Connect, so the instance INIT builds
            // carries the saved password, which the first test checks through ftp.Pass.
            FTP_controller.Pass = null;
            FTP_controller.INIT();
            return FTP_controller.ftp;
        }

        [Fact]
        public void Settings_are_saved_with_encoded_password_and_loaded_by_INIT()
        {
            Setup.Start();
            string sec = Config.machine("FTP");
            FTP_controller.CloseFTP();
            // With every connection setting removed, INIT must still build an instance rather than
            // leave ftp null.
            foreach (string k in new[] { "ServerName", "Port", "UserName", "Pass" })
                Config.RemoveValue(sec, k);
            FTP_controller.INIT();
            Assert.NotNull(FTP_controller.ftp);

            FTP ftp = Connect(Pass);
            string stored = Config.ReadValue(sec, "Pass");
            // The stored value must not be the plain password, yet PROCKI.decode must turn it back
            // into it.
            Assert.NotEqual(Pass, stored);
            Assert.Equal(Pass, PROCKI.decode(stored));
            Assert.Equal(Pass, ftp.Pass);
            // Listing the root only works after a login, so this proves the saved settings
            // connect; lastError becomes the failure message.
            Assert.True(ftp.DirectoryExists("/"), ftp.lastError);

            FTP_controller.CloseFTP();
            // CloseFTP also clears the shared reference, not only the connection.
            Assert.Null(FTP_controller.ftp);
        }

        [Fact]
        public void Wrong_password_fails_and_tells_why()
        {
            FTP ftp = Connect("zle.haslo");
            Assert.False(ftp.uploadFileFromArray("zle.bin", new byte[] { 1 }));
            // 530 is the FTP reply for a failed login, so lastError carries the server's reply
            // code.
            Assert.Contains("530", ftp.lastError);
            Assert.False(File.Exists(Path.Combine(Dir, "zle.bin")));
            // Leaves the shared instance logged in with the right password for the other tests.
            Connect(Pass);
        }

        [Fact]
        public void Upload_and_download_round_trip()
        {
            FTP ftp = Connect(Pass);
            string local = Path.GetTempFileName();
            byte[] data = new byte[5000];
            // A fixed seed gives the same 5000 bytes on each run.
            new Random(1).NextBytes(data);
            File.WriteAllText(local, "z dysku");

            // Each of the three upload sources is checked byte for byte in the server folder.
            Assert.True(ftp.uploadFileFromDisc("dysk.txt", local), ftp.lastError);
            Assert.True(ftp.uploadFileFromStream("strumien.txt", new MemoryStream(Encoding.UTF8.GetBytes("ze strumienia"))));
            Assert.True(ftp.uploadFileFromArray("tablica.bin", data));
            Assert.Equal("z dysku", File.ReadAllText(Path.Combine(Dir, "dysk.txt")));
            Assert.Equal("ze strumienia", File.ReadAllText(Path.Combine(Dir, "strumien.txt")));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(Dir, "tablica.bin")));

            // The download overwrites the local file, so reading "ze strumienia" proves its "z
            // dysku" content was replaced.
            Assert.True(ftp.downloadFileToDisc("strumien.txt", local));
            Assert.Equal("ze strumienia", File.ReadAllText(local));
            Assert.Equal("z dysku", new StreamReader(ftp.downloadFileToStream("dysk.txt")).ReadToEnd());
            Assert.Equal(data, ftp.downloadFileToArray("tablica.bin"));

            Assert.True(ftp.FileExists("tablica.bin"));
            Assert.False(ftp.FileExists("brak.bin"));
            // The rename must move the file on the server, not copy it.
            Assert.True(ftp.rename("tablica.bin", "nowa.bin"));
            Assert.True(File.Exists(Path.Combine(Dir, "nowa.bin")));
            Assert.False(File.Exists(Path.Combine(Dir, "tablica.bin")));
            foreach (string f in new[] { "nowa.bin", "dysk.txt", "strumien.txt" })
            {
                Assert.True(ftp.deleteFile(f));
                Assert.False(File.Exists(Path.Combine(Dir, f)));
            }
            File.Delete(local);
        }

        [Fact]
        public void Directories_are_created_found_and_deleted()
        {
            FTP ftp = Connect(Pass);
            Assert.True(ftp.createDirectory("kat"));
            Assert.True(Directory.Exists(Path.Combine(Dir, "kat")));
            Assert.True(ftp.DirectoryExists("kat"));
            Assert.False(ftp.DirectoryExists("brak"));

            // One call creates both missing levels under kat.
            Assert.True(ftp.createAllSubDirs("kat/a/b"));
            Assert.True(Directory.Exists(Path.Combine(Dir, "kat/a/b")));
            // Removed deepest first, so each folder is empty when its turn comes.
            foreach (string d in new[] { "kat/a/b", "kat/a", "kat" })
                Assert.True(ftp.deleteDirectory(d));
            Assert.False(Directory.Exists(Path.Combine(Dir, "kat")));
            // Removing a folder that is gone reports false instead of throwing.
            Assert.False(ftp.deleteDirectory("kat"));
        }

        [Fact]
        public void Listing_size_and_date()
        {
            FTP ftp = Connect(Pass);
            ftp.createDirectory("lista");
            Assert.True(ftp.uploadFileFromArray("lista/a.txt", new byte[] { 1, 2, 3 }));
            Assert.True(ftp.uploadFileFromArray("lista/b.txt", new byte[] { 4 }));

            DateTime mtime = File.GetLastWriteTime(Path.Combine(Dir, "lista/a.txt"));
            // The reply is compared with the file's time on disk with under two seconds of
            // tolerance.
            DateTime got = DateTime.Parse(ftp.getFileCreatedDateTime("lista/a.txt"));
            Assert.True(Math.Abs((got - mtime).TotalSeconds) < 2, got + " <> " + mtime);
            // The size comes back as text: 3 bytes give "3".
            Assert.Equal("3", ftp.getFileSize("lista/a.txt"));

            // Sorted before comparing, so the order of the server's listing does not matter.
            Assert.Equal(new[] { "a.txt", "b.txt" }, ftp.directoryListSimple("lista").OrderBy(x => x));
            string[] details = ftp.directoryListDetailed("lista");
            Assert.Equal(2, details.Length);
            // Detailed lines carry more than the name, which ends each one after a space.
            Assert.Contains(details, x => x.EndsWith(" a.txt"));

            // Files go before their folder, so the folder is empty when deleted.
            ftp.deleteFile("lista/a.txt");
            ftp.deleteFile("lista/b.txt");
            ftp.deleteDirectory("lista");
        }
    }
}
