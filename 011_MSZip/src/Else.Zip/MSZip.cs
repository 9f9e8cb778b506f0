/*
 * Wraps System.IO.Compression's ZipArchive behind the IZip contract, so callers can build an
 * archive (in memory for a file path, or on a supplied stream) or read one, then query its entries
 * by name. Create or Load must run before any entry method, because every one of them uses the
 * archive field those calls set. Entries are matched by their bare file name, except in
 * GetEntryStream, which first tries the full path. Close finalizes the archive and, after a
 * path-based Create, writes the buffered bytes to disk.
 */
using Else.Base.Zip;
using System.ComponentModel.Composition;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;

namespace Else.Zip
{

    [Export(typeof(IZip))]
    public sealed class MSZip : IZip, IDisposable
    {

        /// <summary>
        /// Appended to an entry name to form its companion name; e.g. "doc.xml" pairs with
        /// "doc.xml0".
        /// </summary>
        public static readonly string FileNameDecryptedSuffix = "0";

        private ZipArchive zipArchive;
        private Stream zipFileStream;
        /// <summary>
        /// Set only by Create(string); Close uses it to decide whether the in-memory buffer is
        /// written to disk.
        /// </summary>
        private string fileName; 

        #region IZip Members
        /// <summary>
        /// Nothing touches the disk until Close, which writes the whole archive to this path and
        /// replaces any existing file.
        /// </summary>
        public void Create(string fileName)
        {
            this.fileName = fileName;
            zipFileStream = new MemoryStream();
            Create(zipFileStream);
        }

        public void Create(Stream outStream)
        {
            zipFileStream = outStream;
            // leaveOpen is true, so disposing the archive in Close leaves the stream usable for
            // flushing and copying.
            zipArchive = new ZipArchive(outStream, ZipArchiveMode.Create, true);
        }

        public void AddEntryStream(string entryName, Stream dataStream)
        {
            var entry = zipArchive.CreateEntry(entryName);
            // Stamped with the local time of adding, not with any time taken from the source data.
            entry.LastWriteTime = DateTime.Now;

            using (Stream s = entry.Open())
            {
                // Copies from dataStream's current position to its end; the caller keeps ownership
                // of dataStream.
                dataStream.CopyTo(s);
            }
        }

        public void Load(string fileName)
        {
            zipFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            Load(zipFileStream);
        }

        public void Load(Stream inStream)
        {
            zipFileStream = inStream;
            // leaveOpen is not set, so disposing this archive in Close also closes inStream.
            zipArchive = new ZipArchive(inStream, ZipArchiveMode.Read);
        }

        public bool HasEntry(string name)
        {
            return HasEntry(name, false);
        }

        public bool HasEntry(string name, bool checkBoth)
        {
            // Ordinal, case-sensitive match on the bare name; with checkBoth, "a.txt" also matches
            // an entry named "a.txt0".
            return zipArchive.Entries.Where(x => x.Name.Equals(name)
                                       ||
                                       (checkBoth && x.Name.Equals(name + FileNameDecryptedSuffix))).Count() > 0;
        }

        public bool HasEncryptedEntries()
        {
            // Names ending in the suffix are skipped, so companion entries are not themselves
            // counted.
            return zipArchive.Entries.Where(x => !x.Name.EndsWith(FileNameDecryptedSuffix) && IsEncryptedEntry(x.Name)).Count() > 0;
        }

        public bool IsEncryptedEntry(string entryName)
        {
            // An entry counts as encrypted when it exists and no entry with the suffix appended
            // exists.
            return HasEntry(entryName) && !HasEntry(entryName + FileNameDecryptedSuffix);
        }

        public bool IsEncryptedEntry(string entryName, Func<MemoryStream, bool> encrytionChecker)
        {
            if (string.IsNullOrEmpty(entryName))
            {
                throw new ArgumentNullException("entryName");
            }

            if (encrytionChecker == null)
            {
                throw new ArgumentNullException("encrytionChecker");
            }
            // The cast holds because GetEntryStream returns only a MemoryStream or null; null
            // (entry absent) yields false without calling the checker.
            var stream = (MemoryStream)this.GetEntryStream(entryName)
;
            if (stream != null)
            {
                return encrytionChecker.Invoke(stream);
            }

            return false;
        }

        public Stream GetEntryStream(string entryName)
        {
            MemoryStream ms = null;
            // A full-path match wins; otherwise the first entry whose bare name matches is used,
            // so "x.xml" can find "dir/x.xml".
            var zipArchiveEntry = zipArchive.Entries.FirstOrDefault(x => x.FullName.Equals(entryName))
                ?? zipArchive.Entries.FirstOrDefault(x => x.Name.Equals(entryName));
            if (zipArchiveEntry != null)
            {
                using (var s = zipArchiveEntry.Open())
                {
                    ms = new MemoryStream();
                    s.CopyTo(ms);
                    // The whole entry is buffered and rewound, so the result stays readable and
                    // seekable after the archive closes; null when nothing matches.
                    ms.Position = 0;
                }
            }

            return ms;
        }

        public string[] StreamNames
        {
            get
            {
                List<string> items = new List<string>();
                foreach (ZipArchiveEntry entry in zipArchive.Entries)
                {
                    // Bare names only, so same-named entries in different folders repeat, and
                    // folder entries give an empty string.
                    items.Add(entry.Name);
                }

                return items.ToArray();
            }
        }

        public void Close()
        {

            // Read here because the archive is disposed and nulled below.
            bool persistChanges = zipArchive != null &&
                (zipArchive.Mode == ZipArchiveMode.Create ||
                    zipArchive.Mode == ZipArchiveMode.Update);

            if (zipArchive != null)
            {
                // Disposing a Create-mode archive writes the central directory, so the flush and
                // copy below must follow it.
                zipArchive.Dispose();
                zipArchive = null;
            }

            if (zipFileStream != null)
            {
                if (persistChanges && zipFileStream.CanWrite)
                {
                    if (zipFileStream is FileStream)
                    {
                        ((zipFileStream as FileStream)).Flush(true);
                    }
                    else
                    {
                        zipFileStream.Flush();
                    }

                    // Only Create(string) leaves both a file name and a memory buffer in place.
                    if (!string.IsNullOrEmpty(this.fileName)
                        && zipFileStream is MemoryStream)
                    {
                        var ms = (MemoryStream)zipFileStream;
                        ms.Seek(0, SeekOrigin.Begin);
                        using (var fileStream = new FileStream(
                            this.fileName, FileMode.Create, FileAccess.Write))
                        {
                            ms.CopyTo(fileStream);
                        }
                    }

                    zipFileStream.Close();
                }
                
                // Read-mode streams skip the flush above and are only disposed here.
                zipFileStream.Dispose();
                zipFileStream = null;
            }

        }

        /// <summary>
        /// True from Create or Load until Close.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return zipFileStream != null &&
                        zipArchive != null;
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Close();
        }
        #endregion
    }
}
