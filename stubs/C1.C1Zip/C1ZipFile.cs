// Stand-in for the C1.C1Zip archive library, which no package registry serves. It holds only the
// members that CompressionMethods calls and hands the zip work to System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace C1.C1Zip
{
    /// <summary>
    /// A zip archive on disk.
    /// </summary>
    public class C1ZipFile
    {
        public C1ZipFile()
        {
            Entries = new C1ZipEntryCollection(null);
        }

        /// <summary>
        /// Creates a new, empty archive at fileName, replacing any file there.
        /// </summary>
        public C1ZipFile(string fileName)
        {
            using (ZipFile.Open(fileName, ZipArchiveMode.Create))
            {
            }
            Entries = new C1ZipEntryCollection(fileName);
        }

        public C1ZipEntryCollection Entries { get; private set; }

        /// <summary>
        /// Reads the entry list of an existing archive; a file that is not a zip archive throws.
        /// </summary>
        public void Open(string fileName)
        {
            var entries = new C1ZipEntryCollection(fileName);
            using (ZipArchive archive = ZipFile.OpenRead(fileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    entries.Add(new C1ZipEntry(fileName, entry.FullName));
                }
            }
            Entries = entries;
        }
    }

    /// <summary>
    /// The entries of one archive, in archive order.
    /// </summary>
    public class C1ZipEntryCollection : List<C1ZipEntry>
    {
        private readonly string _zipFileName;

        internal C1ZipEntryCollection(string zipFileName)
        {
            _zipFileName = zipFileName;
        }

        /// <summary>
        /// The entry with the given name, or null.
        /// </summary>
        public C1ZipEntry this[string fileName]
        {
            get { return Find(e => e.FileName == fileName); }
        }

        /// <summary>
        /// Compresses a file into the archive on disk under its file name.
        /// </summary>
        public void Add(string fileName)
        {
            string entryName = Path.GetFileName(fileName);
            using (ZipArchive archive = ZipFile.Open(_zipFileName, ZipArchiveMode.Update))
            {
                archive.CreateEntryFromFile(fileName, entryName);
            }
            Add(new C1ZipEntry(_zipFileName, entryName));
        }
    }

    /// <summary>
    /// One entry of an archive on disk.
    /// </summary>
    public class C1ZipEntry
    {
        private readonly string _zipFileName;

        internal C1ZipEntry(string zipFileName, string fileName)
        {
            _zipFileName = zipFileName;
            FileName = fileName;
        }

        public string FileName { get; private set; }

        /// <summary>
        /// Writes the uncompressed entry to destinationFile, replacing any file there.
        /// </summary>
        public void Extract(string destinationFile)
        {
            using (ZipArchive archive = ZipFile.OpenRead(_zipFileName))
            {
                archive.GetEntry(FileName).ExtractToFile(destinationFile, true);
            }
        }

        /// <summary>
        /// The uncompressed entry in a stream that holds no handle on the archive.
        /// </summary>
        public Stream OpenReader()
        {
            var result = new MemoryStream();
            using (ZipArchive archive = ZipFile.OpenRead(_zipFileName))
            using (Stream entry = archive.GetEntry(FileName).Open())
            {
                entry.CopyTo(result);
            }
            result.Position = 0;
            return result;
        }
    }
}
