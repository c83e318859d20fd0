/*
 * Compresses and decompresses bytes with GZip in memory, and reads, builds and extracts zip
 * archives through the C1Zip library. CompressBytes goes through CompressStream, and
 * CompressByteLists writes the same gzip format itself; ParseStringFromCompressedBytes and
 * DecompressStream turn such output back into text or a readable stream. GetHeaderStream combines
 * the archive helpers. It opens the "h0" entry and extracts the whole archive with ExtractFiles so
 * GetEncoding can sniff that entry on disk. It then deletes the extracted folder.
 */
using C1.C1Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Brimerel.MIP.Platform.Common
{
    public static class CompressionMethods
    {
        /// <summary>
        /// Reverses CompressBytes applied to UTF-8 encoded text: the whole gzip payload is inflated
        /// into memory and the resulting bytes are decoded as UTF-8.
        /// </summary>
        public static string ParseStringFromCompressedBytes(byte[] bytes)
        {
            string result;
            using (MemoryStream stream = new MemoryStream(bytes))
            using (var decompressionStream = new GZipStream(stream, CompressionMode.Decompress))
            using (var decompressed = new MemoryStream())
            {
                decompressionStream.CopyTo(decompressed);

                result = Encoding.UTF8.GetString(decompressed.ToArray());
            }
            return result;
        }

        public static byte[] CompressStream(Stream stream)
        {
            byte[] compressedBytes;
            using (var memoryStream = new MemoryStream())
            {
                using (var compressionStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    // Compression starts from the beginning wherever the caller left the stream,
                    // so the stream must be seekable.
                    stream.Position = 0;
                    byte[] bytes = new byte[4096];
                    int numBytes;
                    while ((numBytes = stream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        compressionStream.Write(bytes, 0, numBytes);
                    }
                }

                // ToArray runs only after the GZipStream is disposed, because disposal writes the
                // final gzip block and footer; reading earlier gives a truncated payload. ToArray
                // still works on the MemoryStream that this disposal closed.
                compressedBytes = memoryStream.ToArray();
            }

            return compressedBytes;
        }

        /// <summary>
        /// Adds each top-level file of tempPath to the archive at exportPath, without walking
        /// subfolders. It then deletes tempPath recursively, including anything that was not added.
        /// </summary>
        public static string CompressTempFiles(string exportPath, string tempPath)
        {
            C1ZipFile zipFile = new C1ZipFile(exportPath);

            foreach (string file in Directory.GetFiles(tempPath))
            {
                zipFile.Entries.Add(file);
            }
            DirectoryInfo di = new DirectoryInfo(tempPath);
            di.Delete(true);
            return exportPath;
        }

        /// <summary>
        /// All arrays go into one gzip stream back to back with no length or separator, so
        /// decompressing the output for {1,2} and {3} yields 1,2,3 and the boundaries are lost.
        /// </summary>
        public static byte[] CompressByteLists(IEnumerable<byte[]> items)
        {
            byte[] compressedBytes;
            using (var memoryStream = new MemoryStream())
            {
                using (var compressionStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    foreach (byte[] item in items)
                    {
                        using (MemoryStream listStream = new MemoryStream(item))
                        {
                            listStream.Position = 0;
                            byte[] bytes = new byte[4096];
                            int numBytes;
                            while ((numBytes = listStream.Read(bytes, 0, bytes.Length)) != 0)
                            {
                                compressionStream.Write(bytes, 0, numBytes);
                            }
                        }
                    }
                }

                compressedBytes = memoryStream.ToArray();
            }

            return compressedBytes;
        }

        public static byte[] CompressBytes(byte[] bytes)
        {
            return CompressStream(new MemoryStream(bytes));
        }

        /// <summary>
        /// Returns true only when the archive opens and holds more than one entry; a single-entry
        /// or empty archive, or a file that fails to open, gives false.
        /// </summary>
        public static bool NotLegacy(string path)
        {
            C1ZipFile zipFile = new C1ZipFile();
            try
            {
                zipFile.Open(path);
                List<C1ZipEntry> zipEntries = zipFile.Entries;

                if (zipEntries.Count() > 1)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        public static string ExtractFiles(string path)
        {
            var zipFile = new C1ZipFile();
            zipFile.Open(path);

            // A fresh GUID-named folder under the temp path keeps separate extractions apart; the
            // caller owns it and must delete it.
            var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(target);

            // The trailing separator makes the prefix test exact: without it, a target ending in
            // abc would also accept paths under a sibling folder ending in abcd.
            string root = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            var zipEntries = zipFile.Entries;
            foreach (var entry in zipEntries)
            {
                // Entries whose names resolve outside the target, such as ..\x, fail the prefix
                // check and are skipped without notice.
                string entryPath = Path.GetFullPath(Path.Combine(target, entry.FileName));
                if (!entryPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                entry.Extract(entryPath);
            }
            return target;
        }

        public static StreamReader GetHeaderStream(string path)
        {
            var zipFile = new C1ZipFile();
            zipFile.Open(path);

            // The h0 entry is read straight from the archive. The extraction below only gives
            // GetEncoding a file on disk to sniff, and it is deleted before returning, so the
            // reader does not depend on it.
            Stream h0 = zipFile.Entries["h0"].OpenReader();
            string target = ExtractFiles(path);

            StreamReader reader = new StreamReader(h0, GetEncoding(Path.Combine(target, "h0")));
            Directory.Delete(target, true);
            return reader;
        }

        public static Encoding GetEncoding(string filename)
        {
            var bom = new byte[4];
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // A file shorter than four bytes leaves the rest of the buffer zero, which cannot
                // match the test below, so such a file falls back to UTF-8.
                file.Read(bom, 0, 4);
            }

            // Two bytes each followed by a zero byte is how ASCII-range characters are laid out in
            // little-endian UTF-16, which Encoding.Unicode reads; anything else is treated as
            // UTF-8.
            if (bom[0] == 0x3c && bom[1] == 0x00 && bom[2] == 0x3f && bom[3] == 0x00)
            {
                return Encoding.Unicode;
            }
            else
            {
                return Encoding.UTF8;
            }
        }

        /// <summary>
        /// Copies the named entry's full uncompressed content into a new array, reading 1000 bytes
        /// at a time until Read returns 0.
        /// </summary>
        public static byte[] GetFileStream(string path, string fileName)
        {
            var zipFile = new C1ZipFile();
            zipFile.Open(path);

            var ms = new MemoryStream();
            using (Stream entryStream = zipFile.Entries[fileName].OpenReader())
            {
                var bufferAll = new byte[1000];
                while (true)
                {
                    int n = entryStream.Read(bufferAll, 0, bufferAll.Length);
                    if (n == 0)
                        break;
                    ms.Write(bufferAll, 0, n);
                }
            }
            return ms.ToArray();
        }

        public static Stream DecompressStream(Stream original)
        {
            // Rewinding first makes the result independent of the caller's position. leaveOpen is
            // true, so disposing the GZipStream keeps original usable for the fallback return
            // below.
            original.Position = 0;
            //Copies uncompressed data to outer stream
            using (var gzipStream = new GZipStream(original, CompressionMode.Decompress, true))
            {
                var decompressed = new MemoryStream();
                try
                {
                    byte[] bytes = new byte[4096];
                    int n;
                    while ((n = gzipStream.Read(bytes, 0, bytes.Length)) != 0)
                    {
                        decompressed.Write(bytes, 0, n);
                    }
                    // Rewound so the caller reads the decompressed copy from its start.
                    decompressed.Position = 0;
                }
                catch (Exception e) when (e is InvalidDataException || e is IOException)
                {
                    // Not GZip data (Mono reports it as IOException): the input is treated as
                    // already uncompressed.
                    original.Position = 0;
                    return original;
                }
                catch (OutOfMemoryException)
                {
                    // The new exception carries only the message "Decompression"; the original
                    // stack trace is not kept.
                    throw new OutOfMemoryException("Decompression");
                }
                catch (Exception)
                {
                    throw;
                }
                return decompressed;
            }
        }

        /// <summary>
        ///     Copies one stream into another
        /// </summary>
        /// <param name="original">Original stream</param>
        /// <param name="temp">new stream to copy into</param>
        private static void CopyStream(Stream original, MemoryStream temp)
        {
            byte[] bytes = new byte[4096];
            int n;
            while ((n = original.Read(bytes, 0, bytes.Length)) != 0)
            {
                temp.Write(bytes, 0, n);
            }
            // Both streams are left rewound, temp ready to be read and original ready for another
            // pass, so original must be seekable.
            temp.Position = 0;
            original.Position = 0;
        }
    }
}
