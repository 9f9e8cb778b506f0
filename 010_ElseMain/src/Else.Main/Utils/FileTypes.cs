using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.ResourceLib.Properties;

namespace Else.Main.Utils
{
  /// <summary>
  /// Defines filetype strings and some functionality around
  /// </summary>
  public static class FileTypes
  {
    /// <summary>
    /// Gets the file extension of a *.sich-u file
    /// </summary>
    public static readonly string FileTypeElse = Resources.const_FileExtension_SichUe;

    /// <summary>
    /// Gets the file extension of a *.sich-u_erkl file
    /// </summary>
    public static readonly string FileTypeElseErkl = Resources.const_FileExtension_SichUeErkl;

    /// <summary>
    /// Gets the file extension of a *.sich-u_hoehere file
    /// </summary>
    public static readonly string FileTypeElseAuftrag = Resources.const_FileExtension_SichUeAuftrag;

    /// <summary>
    /// Gets an array of allowed filetypes of all user roles
    /// </summary>
    public static readonly string[] ElseFileTypes = new[]
                                                    {
                                                      FileTypeElse,
                                                      FileTypeElseErkl,
                                                      FileTypeElseAuftrag
                                                    };

    /// <summary>
    /// Gets an array of allowed filetypes of current user role
    /// </summary>
    public static string[] ElseUserRoleFileTypes
    {
      get
      {
        // Users with the SiBe role work with the Erkl and Auftrag types, everyone else only with
        // the base type. A new array is built on every call, so callers may change it freely.
        return SessionData.HasUserRoleSiBe
               ? new[]
                 {
                   FileTypeElseErkl,
                   FileTypeElseAuftrag,
                 }
               : new[]
                 {
                   FileTypeElse
                 };
      }
    }

    /// <summary>
    /// Finds all pmp-files witch belonging to one order.
    /// </summary>
    /// <param name="barcode">The order-barcode</param>
    /// <param name="rootDirectory">The absolute path of the directory to look at.</param>
    /// <param name="recursive">If true will look find files also in sub directorys, otherwise not.</param>
    /// <returns>An array of absolute path and file names</returns>
    /// <exception cref="ArgumentNullException">if barcode or name of the directory object is <c>null</c>.</exception>
    /// <exception cref="DirectoryNotFoundException">if the directory to look at does not exists.</exception>
    public static string[] FindElseAuftragFiles(string barcode,
                                                string rootDirectory,
                                                bool recursive)
    {
      // An empty barcode or directory is rejected with ArgumentNullException as well, not only
      // null.
      if (string.IsNullOrEmpty(barcode))
        throw new ArgumentNullException("barcode");

      if (string.IsNullOrEmpty(rootDirectory))
        throw new ArgumentNullException("rootDirectory");

      if (!System.IO.Directory.Exists(rootDirectory))
        throw new System.IO.DirectoryNotFoundException(string.Format("could not find directory '{0}'",
                                                                     rootDirectory));

      var files = new List<string>();
      var modelPersistence = IoC.Get<IModelPersistence>();
      if (modelPersistence == null)
        throw new InvalidOperationException("model persistence object not registered in ioc.");

      // Identifier with millesecond precision not created ! 

      var identifier = modelPersistence.CreateOrderIdentifier(barcode);
      // No identifier means no scan at all, and the result is an empty array.
      if (!string.IsNullOrEmpty(identifier))
      {
        var searchPatternRes = string.Format("*{0}", FileTypeElseErkl);
        var allFiles = new List<string>();
        // Here the framework's own recursive search is used, so an inaccessible subdirectory
        // throws out of this method instead of being skipped.
        allFiles.AddRange(System.IO.Directory.GetFiles(rootDirectory,
                                                       searchPatternRes,
                                                       recursive
                                                       ? System.IO.SearchOption.AllDirectories
                                                       : System.IO.SearchOption.TopDirectoryOnly));

        foreach (var file in allFiles)
        {
          // Only files the persistence layer links to this order's identifier are kept, in the
          // order GetFiles returned them.
          if (modelPersistence.HasOrderIdentifier(file, identifier))
          {
            files.Add(file);
          }
        }
      }
      return files.ToArray();
    }
    /// <summary>
    /// Finds all pmp-files witch belonging to one order asynchronuously.
    /// </summary>
    /// <param name="barcode">The order-barcode</param>
    /// <param name="rootDirectory">The absolute path of the directory to look at.</param>
    /// <param name="recursive">If true will look find files also in sub directorys, otherwise not.</param>
    /// <param name="token">used to cancel the task</param>
    /// <param name="addOrderFileName">is called when a matching OrderFileName is found</param>
    /// <returns>Returns a Task that searches all files of order of given barcode</returns>
    /// <exception cref="ArgumentNullException">if barcode or name of the directory object is <c>null</c>.</exception>
    /// <exception cref="DirectoryNotFoundException">if the directory to look at does not exists.</exception>
    public static Task FindElseAuftragFilesAsync(string barcode,
                                                          string rootDirectory,
                                                          bool recursive,
                                                          CancellationToken token,
                                                          Action<string>addOrderFileName)
    {
      // Argument and IoC checks run on the caller's thread, so these errors throw at once instead
      // of faulting the returned task.
      if (string.IsNullOrEmpty(barcode))
        throw new ArgumentNullException("barcode");

      if (string.IsNullOrEmpty(rootDirectory))
        throw new ArgumentNullException("rootDirectory");

      if (!System.IO.Directory.Exists(rootDirectory))
        throw new System.IO.DirectoryNotFoundException(string.Format("could not find directory '{0}'",
                                                                     rootDirectory));
      if (addOrderFileName == null)
        throw new ArgumentNullException("addOrderFileName");

      var mp = IoC.Get<IModelPersistence>();

      if (mp == null)
        throw new InvalidOperationException("model persistence object not registered in ioc.");

      var identifier = mp.CreateOrderIdentifier(barcode);
      
      if (string.IsNullOrEmpty(identifier))
      {
        // With no identifier the task finishes without ever calling addOrderFileName.
        return Task.Run(()=>{});
      }

      string searchPatternErkl = string.Format("*{0}", FileTypeElseErkl);

      // Scanning and matching run on the thread pool, so addOrderFileName is called from pool
      // threads and UI callers have to marshal.
      Task task = Task.Run(async () => {

        var allFiles = new List<string>();
        GetFiles(rootDirectory, 
                 recursive,
                 allFiles, 
                 token, 
                 new []{searchPatternErkl});

        foreach (var file in allFiles)
        {
          // Throwing OperationCanceledException inside the async lambda ends the task as canceled
          // rather than faulted.
          if(token.IsCancellationRequested)
            token.ThrowIfCancellationRequested();

          if (mp.HasOrderIdentifier(file, identifier))
          {
            addOrderFileName(file);

            // Yielding after each match lets results be reported one by one while the scan goes
            // on.
            await Task.Yield();
          }
        }
      });

      return task;
    }

    /// <summary>
    /// Files of the top directory come first, then each subdirectory depth-first. With several
    /// patterns, the tree is walked once per pattern.
    /// </summary>
    private static void GetFiles(string directory, 
                                 bool recursive, 
                                 List<string> fileNames, 
                                 CancellationToken token, 
                                 params string[] searchPatterns)
    {
      foreach (string searchPattern in searchPatterns)
      {
        if (token.IsCancellationRequested)
          token.ThrowIfCancellationRequested();

        try
        {
          fileNames.AddRange(System.IO.Directory.GetFiles(directory, searchPattern, System.IO.SearchOption.TopDirectoryOnly));

          if (recursive)
          {
            foreach (string subDirectory in System.IO.Directory.GetDirectories(directory))
            {
              if (token.IsCancellationRequested)
                token.ThrowIfCancellationRequested();

              // Recursion is only reached when recursive is true, so passing true keeps the whole
              // subtree in the search.
              GetFiles(subDirectory, true, fileNames, token, searchPatterns);
            }
          }
        }
        catch (UnauthorizedAccessException) { }
      }
    }
  }
}
