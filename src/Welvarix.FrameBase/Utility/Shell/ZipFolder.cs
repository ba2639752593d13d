/*
 * Reads, unpacks and builds zip files with System.IO.Compression. ReadEntry returns one entry as
 * bytes, and Extract writes every file entry under a folder. Create replaces the zip with one made
 * from name-to-bytes pairs, in the dictionary's order.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Welvarix.FrameBase.Utility.Shell
{
    internal static class ZipFolder
    {
        public static byte[] ReadEntry(string zipFile, string entryName)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            using (MemoryStream buffer = new MemoryStream())
            {
                // The entry must exist, because GetEntry gives null for an unknown name.
                archive.GetEntry(entryName).Open().CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Writes every entry below the folder, replacing files already there.
        /// </summary>
        public static void Extract(string zipFile, string folder)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Entries with an empty Name are folder entries; folders are created from the
                    // file paths instead.
                    if (entry.Name.Length == 0) continue;
                    // Both kinds of separator become the platform's separator before the path is
                    // combined with the folder.
                    string target = Path.Combine(folder, entry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
                    // Missing parent folders are created first, because File.Create will not
                    // create them.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = entry.Open())
                    using (FileStream output = File.Create(target))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        public static void Create(string zipFile, IDictionary<string, byte[]> entries)
        {
            // The file is deleted first, because Create mode needs the archive file to be new;
            // File.Delete does nothing when no file exists.
            File.Delete(zipFile);
            using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, byte[]> item in entries)
                {
                    // The dictionary keys are used as entry names exactly as given.
                    using (Stream output = archive.CreateEntry(item.Key).Open())
                    {
                        output.Write(item.Value, 0, item.Value.Length);
                    }
                }
            }
        }
    }
}
