using System;
using System.IO;

using Else.Base.Model;

namespace Else.Base.Zip
{
	/// <summary>
	/// zip interface
	/// </summary>
	public interface IZip : IDisposable
	{
		/// <summary>
		/// create file
		/// </summary>
		void Create(string fileName);

		/// <summary>
		/// create file
		/// </summary>
		void Create(Stream outStream);

		/// <summary>
		/// add stream to archive
		/// </summary>
		void AddEntryStream(string entryName, Stream dataStream);

		/// <summary>
		/// load file
		/// </summary>
		void Load(string fileName);

		/// <summary>
		/// load file
		/// </summary>
		void Load(Stream inStream);

		/// <summary>
		/// contains entry?
		/// </summary>
		bool HasEntry(string entryName);

		/// <summary>
		/// has it?
		/// </summary>
		bool HasEntry(string entryName, bool checkBoth);

		/// <summary>
		/// has encypted entries?
		/// </summary>
		bool HasEncryptedEntries();

		/// <summary>
		/// is entry encrypted?
		/// </summary>
		bool IsEncryptedEntry(string entryName);

		/// <summary>
		/// is entry encrypted?
		/// </summary>
		bool IsEncryptedEntry(string entryName, Func<MemoryStream, bool> encrytionChecker);

		/// <summary>
		/// read stream out
		/// </summary>
		Stream GetEntryStream(string entryName);

		/// <summary>
		/// stream names
		/// </summary>
		string[] StreamNames { get; }

		/// <summary>
		/// close file
		/// </summary>
		void Close();

		/// <summary>
		/// is open?
		/// </summary>
		bool IsOpen { get; }

	}
}
