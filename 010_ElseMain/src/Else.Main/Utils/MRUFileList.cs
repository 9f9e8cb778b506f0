using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Else.Base.Settings;

namespace Else.Main.Utils
{
    /// <summary>
    /// The recently used files, the last used first. They are kept per user role in the user settings
    /// (MRUFileList{role}, e.g. MRUFileListBP).
    /// </summary>
    public class MRUFileList
    {
        private List<string> fileNames = new List<string>();

        public static MRUFileList Singleton { get; } = new MRUFileList();

        public IEnumerable<string> SortedFileNames
        {
            get { return fileNames.ToList(); }
        }

        /// <summary>Puts the file at the top of the list.</summary>
        public void Touch(string fileName)
        {
            fileNames.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
            fileNames.Insert(0, fileName);
        }

        /// <summary>
        /// Once per role (MRUDocFolderMigrated{role}): adds the role's files of the documents folder
        /// (My Documents\Else, where earlier versions looked for recent files) to the stored list.
        /// </summary>
        public void MigrateDocFolderFiles(User user, string role, string[] fileTypes)
        {
            if ((bool)user["MRUDocFolderMigrated" + role])
            {
                return;
            }

            StringCollection stored = (StringCollection)user["MRUFileList" + role] ?? new StringCollection();
            string docFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Else");
            if (Directory.Exists(docFolder))
            {
                foreach (string file in Directory.GetFiles(docFolder).Where(f => fileTypes.Any(t => f.EndsWith(t, StringComparison.OrdinalIgnoreCase))))
                {
                    if (!stored.Contains(file))
                    {
                        stored.Add(file);
                    }
                }
            }

            user["MRUFileList" + role] = stored;
            user["MRUDocFolderMigrated" + role] = true;
        }

        public void LoadFileData(User user, string role)
        {
            StringCollection stored = (StringCollection)user["MRUFileList" + role];
            fileNames = stored == null ? new List<string>() : stored.Cast<string>().ToList();
        }

        public void SaveFileData(User user, string role)
        {
            var stored = new StringCollection();
            stored.AddRange(fileNames.ToArray());
            user["MRUFileList" + role] = stored;
        }
    }
}
