using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A file of a flattened directory node with the path of its folder relative to that
	/// directory; an empty RelativePath means the directory itself.
	/// </summary>
	[Serializable]
	public class DirectoryNodeEntry
	{
		private readonly string relativePath;
		private readonly FileNode file;

		public DirectoryNodeEntry(string relativePath, FileNode file)
		{
			this.relativePath = relativePath;
			this.file = file;
		}

		public string RelativePath
		{
			get { return relativePath; }
		}

		public FileNode File
		{
			get { return file; }
		}
	}
}
