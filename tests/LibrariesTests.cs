/*
 * These tests run two outside libraries the way the game uses them. A nested gift-bag reply is
 * parsed with DeJson, and its data part is serialized and parsed again to show it survives the
 * round trip. A zip built with System.IO.Compression in a fresh temp folder is unpacked with
 * FileHelper. The extracted files are then checked, along with the absence of any file outside the
 * target folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Game.Tests
{
    public class LibrariesTests
    {
        // The limited gift bag reply is read with DeJson as LimitedGiftBagController reads it, and its data is
        // written back with DeJson (as the controller stores it in PlayerPrefs) and read again.
        [Fact]
        public void LimitedGiftBagReplyIsReadAndItsDataWrittenAndReadBack()
        {
            GameRun.Boot();
            // The reply also carries fields such as cmd and extra that the checks never read. Its
            // inner ret is the string "1".
            string reply = "{\"ret\":1,\"message\":\"ok\",\"cmd\":\"10010\",\"server_time\":1500000000,\"extra\":[1,2],"
                + "\"data\":{\"ret\":\"1\",\"batch\":\"b7\",\"duration_time\":86400,"
                + "\"data\":[[{\"id\":11,\"type\":2,\"num\":300}],[{\"id\":12,\"type\":3,\"num\":1},{\"id\":13,\"type\":1,\"num\":5}]]}}";

            msg.to.SelectLimitedGiftBagToMsg reply1 = new DeJson.Deserializer().Deserialize<msg.to.SelectLimitedGiftBagToMsg>(reply);

            Assert.Equal(1, reply1.ret);
            Assert.Equal("ok", reply1.message);
            Assert.Equal(1500000000L, reply1.server_time);
            Assert.Equal("b7", reply1.data.batch);
            // The inner ret arrived as the string "1" but is compared here with the number 1.
            Assert.Equal(1, reply1.data.ret);
            Assert.Equal(86400, reply1.data.duration_time);
            Assert.Equal(2, reply1.data.data.Length);
            Assert.Equal(2, reply1.data.data[1].Length);
            Assert.Equal(13, reply1.data.data[1][1].id);

            // Only the data part is serialized, as it would be for PlayerPrefs, and it is then
            // read back as LimitedGiftBagData.
            string stored = DeJson.Serializer.Serialize(reply1.data);
            msg.to.LimitedGiftBagData data = new DeJson.Deserializer().Deserialize<msg.to.LimitedGiftBagData>(stored);

            Assert.Equal("b7", data.batch);
            Assert.Equal(86400, data.duration_time);
            Assert.Single(data.data[0]);
            Assert.Equal(300, data.data[0][0].num);
            Assert.Equal(5, data.data[1][1].num);
            Assert.Equal(1, data.data[1][1].type);
        }

        // A downloaded zip is unpacked by FileHelper through SharpZipLib: files land under the folder, sub-folders
        // are made, and an entry whose name climbs out of the folder is skipped.
        [Fact]
        public void UnpackFilesWritesEntriesAndSkipsOnesOutsideTheFolder()
        {
            GameRun.Boot();
            // A new GUID folder for each run keeps the runs' files apart.
            string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            // The trailing separator is needed because the checks join dir and the entry names by
            // plain concatenation.
            string dir = Path.Combine(root, "unpack") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(root);
            string zip = Path.Combine(root, "update.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                Add(archive, "top.txt", "top");
                Add(archive, "bundles/ui.assetbundle", new string('x', 5000));
                // This name resolves from root/unpack/ to root/outside.txt, which is the path
                // checked below.
                Add(archive, "../outside.txt", "escaped");
            }

            Assert.True(FileHelper.UnpackFiles(zip, dir));

            Assert.Equal("top", File.ReadAllText(dir + "top.txt"));
            Assert.Equal(new string('x', 5000), File.ReadAllText(dir + "bundles/ui.assetbundle"));
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
        }

        /// <summary>
        /// Disposing the writer closes the entry's stream. Add must be called while the archive is
        /// still open.
        /// </summary>
        private static void Add(ZipArchive archive, string name, string text)
        {
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open()))
            {
                writer.Write(text);
            }
        }
    }
}
