using System;
using System.IO;

namespace Else.Base.Utils
{
    /// <summary>
    /// Writes a file through a temporary file beside it: Commit puts it in the file's place,
    /// otherwise the file stays as it was.
    /// </summary>
    public class FileSaveTransaction : IDisposable
    {
        private readonly string fileName;
        private bool committed;

        public FileSaveTransaction(string fileName)
        {
            this.fileName = Path.GetFullPath(fileName);
            TempFileName = this.fileName + ".tmp";
        }

        public string TempFileName { get; }

        public void Commit(bool ignoreMetadataErrors)
        {
            if (File.Exists(fileName))
            {
                File.Replace(TempFileName, fileName, null, ignoreMetadataErrors);
            }
            else
            {
                File.Move(TempFileName, fileName);
            }

            committed = true;
        }

        public void Dispose()
        {
            if (!committed && File.Exists(TempFileName))
            {
                File.Delete(TempFileName);
            }
        }
    }
}
