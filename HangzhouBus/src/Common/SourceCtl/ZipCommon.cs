using System;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;

namespace HangzhouBus.Common.SourceCtl
{
    public class ZipCommon
    {
        /// <summary>
        /// Unpacks every entry of a zip in the store into destDir, keeping the entries' folders.
        /// Returns false, with the reason in message, when the zip can't be read or written out.
        /// </summary>
        public static bool UnZipFile(string zipPath, string destDir, IsolatedStorageFile isf, out string message)
        {
            message = string.Empty;
            try
            {
                using (Stream zipStream = isf.OpenFile(zipPath, FileMode.Open))
                using (ZipArchive zip = new ZipArchive(zipStream, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string path = Path.Combine(destDir, entry.FullName);
                        string dir = entry.Name == "" ? path : Path.GetDirectoryName(path);
                        if (!isf.DirectoryExists(dir))
                        {
                            isf.CreateDirectory(dir);
                        }
                        if (entry.Name == "")
                        {
                            continue;
                        }
                        using (Stream source = entry.Open())
                        using (Stream target = isf.CreateFile(path))
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
