/*
 * Tests CompressionMethods' zip archive and GZip helpers against real files. Each test instance
 * creates a uniquely named folder under the system temp path, and Dispose deletes it recursively,
 * so files never carry over between tests. CreateArchive writes a header entry h0 and a data entry
 * d1 into an export subfolder and compresses them into export.zip. The tests then read entries
 * back, extract them, tell legacy archives apart, and round-trip bytes and streams through GZip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class CompressionMethodsTests : IDisposable
    {
        private const string Header = "<?xml version=\"1.0\"?><header plates=\"2\" />";

        /// <summary>
        /// The Guid gives every test instance its own folder, even when tests run in parallel.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public CompressionMethodsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes h0 and d1 into a temporary folder and compresses them into an archive.
        /// </summary>
        private string CreateArchive(Encoding headerEncoding)
        {
            string tempPath = Path.Combine(_folder, "export");
            Directory.CreateDirectory(tempPath);
            // The header is written in the encoding the caller picks, so GetHeaderStream's
            // decoding can be checked with both UTF-16 and BOM-less UTF-8.
            File.WriteAllBytes(Path.Combine(tempPath, "h0"), headerEncoding.GetBytes(Header));
            File.WriteAllBytes(Path.Combine(tempPath, "d1"), new byte[] { 1, 2, 3, 250 });

            // Returns the archive path; the test below also shows that the export source folder is
            // gone afterwards.
            return CompressionMethods.CompressTempFiles(Path.Combine(_folder, "export.zip"), tempPath);
        }

        [Fact]
        public void CompressesTempFilesIntoAnArchiveAndReadsThemBack()
        {
            string archive = CreateArchive(Encoding.Unicode);

            Assert.False(Directory.Exists(Path.Combine(_folder, "export")));
            // A two-entry archive counts as not legacy, and d1's bytes come back unchanged,
            // including 250, which is above 127.
            Assert.True(CompressionMethods.NotLegacy(archive));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, CompressionMethods.GetFileStream(archive, "d1"));

            // ExtractFiles creates its own folder, which the finally block removes even when an
            // assert fails.
            string extracted = CompressionMethods.ExtractFiles(archive);
            try
            {
                Assert.Equal(new[] { "d1", "h0" }, Directory.GetFiles(extracted).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(Header, File.ReadAllText(Path.Combine(extracted, "h0"), Encoding.Unicode));
            }
            finally
            {
                Directory.Delete(extracted, true);
            }
        }

        [Fact]
        public void ReadsTheHeaderInItsEncoding()
        {
            using (StreamReader reader = CompressionMethods.GetHeaderStream(CreateArchive(Encoding.Unicode)))
            {
                Assert.Equal(Header, reader.ReadToEnd());
            }

            // Both archives use the same export.zip path, so the first one is deleted before the
            // second is built.
            File.Delete(Path.Combine(_folder, "export.zip"));
            using (StreamReader reader = CompressionMethods.GetHeaderStream(CreateArchive(new UTF8Encoding(false))))
            {
                Assert.Equal(Header, reader.ReadToEnd());
            }
        }

        [Fact]
        public void TellsLegacyArchivesApart()
        {
            string single = Path.Combine(_folder, "single.zip");
            using (ZipArchive archive = ZipFile.Open(single, ZipArchiveMode.Create))
            {
                archive.CreateEntry("h0");
            }
            string notAnArchive = Path.Combine(_folder, "plain.txt");
            File.WriteAllText(notAnArchive, "not a zip archive");

            // A single-entry archive and a file that is not a zip both give false, without
            // throwing.
            Assert.False(CompressionMethods.NotLegacy(single));
            Assert.False(CompressionMethods.NotLegacy(notAnArchive));
        }

        [Fact]
        public void SkipsEntriesThatLeaveTheTargetFolder()
        {
            string archivePath = Path.Combine(_folder, "escape.zip");
            using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Create))
            {
                // This entry name would resolve outside the extraction folder; ExtractFiles leaves
                // it out and keeps only "inside".
                archive.CreateEntry("../escaped");
                archive.CreateEntry("inside");
            }

            string extracted = CompressionMethods.ExtractFiles(archivePath);

            Assert.Equal(new[] { "inside" }, Directory.GetFiles(extracted).Select(Path.GetFileName));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "escaped")));
            Directory.Delete(extracted, true);
        }

        [Fact]
        public void CompressesAndDecompressesGZip()
        {
            byte[] text = Encoding.UTF8.GetBytes("Grüße, plates");

            Assert.Equal("Grüße, plates", CompressionMethods.ParseStringFromCompressedBytes(CompressionMethods.CompressBytes(text)));

            var stream = new MemoryStream(text);
            // The stream position is 5 before compression, yet the full text comes back, so
            // CompressStream reads from the start.
            stream.Position = 5;
            Assert.Equal(text, ((MemoryStream)CompressionMethods.DecompressStream(new MemoryStream(CompressionMethods.CompressStream(stream)))).ToArray());

            // The lists are concatenated in order into one GZip stream, and the empty list adds
            // nothing.
            byte[] lists = CompressionMethods.CompressByteLists(new[] { new byte[] { 1, 2 }, new byte[0], new byte[] { 3 } });
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)CompressionMethods.DecompressStream(new MemoryStream(lists))).ToArray());
        }

        [Fact]
        public void HandsBackDataThatIsNotGZip()
        {
            var plain = new MemoryStream(Encoding.ASCII.GetBytes("plain text, not compressed"));
            plain.Position = 7;

            // Input that is not GZip is returned as the same stream object, rewound to position 0.
            Stream result = CompressionMethods.DecompressStream(plain);

            Assert.Same(plain, result);
            Assert.Equal(0, result.Position);
        }
    }
}
