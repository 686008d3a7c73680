/*
 * Models a tree of archive entries, where each node is either a directory holding child nodes or a
 * file whose contents are kept in memory as a single-entry zip, optionally encrypted before
 * compression. Content comes in through Bytes, Load or TryLoadCompressed and goes out through
 * Bytes, the SaveTo... methods or TrySaveCompressed. Archive storage writes the raw zip under a
 * repository path built from the creation date and Id. Parents subscribe to their children's
 * Changed events, so an edit on an active node clears its Id and repeats that reset up the chain
 * of active ancestors. Read-only state, cloning and revisions let a tree be frozen and then copied
 * into a writable version.
 */
namespace ALTENOR.Data.Business {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.Serialization;
    using WW.Collections.Generic;
    using ALTENOR.Presentation;
    using ICSharpCode.SharpZipLib.Zip;
    using ALTENOR.Security;
    
    
    /// <summary>
    /// Archive file node. Can be a directory node with nested directory and file
    /// nodes, or contain data bytes.
    /// </summary>
    [Serializable]
    public class FileNode : ICloneable, IGraphCloneable, IDeserializationCallback, IIdentifiable, IRevisionable {
        #region Private Fields

        /// <summary>
        /// A Guid is "Globally unique identifier", a random number that has practically no chance of ever
        /// being generated again.
        /// </summary>
        private System.Guid id;

        /// <summary>
        /// The logical id represents the logical file to which this file node belongs.
        /// </summary>
        private System.Guid logicalId;

        /// <summary>
        /// The name of the file node.
        /// </summary>
        private string name;

        /// <summary>
        /// Chooses between the two roles: directory nodes use children and file nodes use
        /// compressedBytes, and SaveRecursively and the Save methods branch on it.
        /// </summary>
        private bool isDirectory;

        /// <summary>
        /// When set, Bytes encrypts before compressing and decrypts after decompressing, so it must
        /// hold the same value when the contents are read as when they were written.
        /// </summary>
        private bool isEncrypted;

        /// <summary>
        /// Locked children are left out of VisibleChildren.
        /// </summary>
        private bool isLocked;

        /// <summary>
        /// Searched by ChildWithTag; it starts empty rather than null.
        /// </summary>
        private string tags = string.Empty;

        /// <summary>
        /// The creation time of the file node.
        /// </summary>
        private DateTime creationDateTime;

        /// <summary>
        /// If isDirectory == true, children contains the node's children collection.
        /// </summary>
        private FileNodeCollection children = new FileNodeCollection();

        /// <summary>
        /// The compressed file bytes.
        /// </summary>
        private Byte[] compressedBytes;

        /// <summary>
        /// False only between UnloadContents and the next Bytes assignment or successful
        /// TryLoadCompressed; while it is false the Bytes getter throws.
        /// </summary>
        private bool contentsLoaded = true;

        /// <summary>
        /// Gates OnChanged: while false, edits neither clear id nor raise Changed. GraphClone turns
        /// it off while it fills a clone.
        /// </summary>
        private bool active;

        /// <summary>
        /// Checked by AssertWritable in every property setter and changed only through
        /// SetIsReadOnly.
        /// </summary>
        private bool isReadOnly;

        #endregion // Private Fields

        #region Events
        //=============================================================================================

        [field: NonSerialized]
        public event EventHandler Changed;

        #endregion // Events

        #region Construction
        //=============================================================================================

        public FileNode() : this(string.Empty) {
        }

        public FileNode(string name) : this(name, false) {
        }

        /// <summary>
        /// Creates a FileNode in memory with specified name and bytes. The bytes are stored
        /// compressed as a single byte array. The referenced Id will not yet point to a file node.
        /// </summary>
        /// <param name="name">Name of file node to create.</param>
        /// <param name="bytes">Bytes to be stored in file node.</param>
        public FileNode(string name, byte[] bytes)
            : this(name, false) {
            // Goes through the Bytes setter, so the data is compressed here; IsEncrypted is still
            // false at this point, so these bytes are stored unencrypted.
            Bytes = bytes;
        }

        public FileNode(bool isDirectory) : this(string.Empty, isDirectory) {
        }

        //=============================================================================================
        /// <summary>
        /// Creates a FileNode in memory with specified name.
        /// </summary>
        /// <param name="name">Name of file node to create.</param>
        public FileNode(string name, bool isDirectory) {
            this.name = name;
            this.isDirectory = isDirectory;
            // Hooks the children collection, which the field initializer has already created, so
            // additions, removals and replacements reach OnChanged.
            SubscribeToEvents();
            // New nodes start active, so any later property change clears the Id.
            Activate();
        }

        #endregion // Construction

        #region Public Properties
        //=============================================================================================
        /// <summary>
        /// Gets the Guid identifier of this <see cref="FileNode"/>.
        /// </summary>
        public Guid Id {
            get {
                return id;
            }
            set {
                AssertWritable();
                // Unlike the other setters this one does not call OnChanged, so assigning an Id
                // neither clears itself again nor notifies parents.
                id = value;
            }
        }
        //=============================================================================================
        public Guid LogicalId {
            get {
                return logicalId;
            }
            set {
                AssertWritable();
                logicalId = value;
                OnChanged();
            }
        }
        //=============================================================================================
        /// <summary>
        /// Gets the name of this FileNode.
        /// </summary>
        public string Name {
            get {
                return name;
            }
            set {
                AssertWritable();
                name = value;
                // The name is also the zip entry name used by the next Bytes assignment; contents
                // that are already stored keep their old entry name, which the getter ignores
                // anyway.
                OnChanged();
            }
        }
        //=============================================================================================
        /// <summary>
        /// Gets a value in indicating whether this <see cref="FileNode"/> has children.
        /// </summary>
        public bool IsDirectory {
            get {
                return isDirectory;
            }
            set {
                AssertWritable();
                // Switching the flag does not move data between children and compressedBytes; it
                // only changes which of them the other methods use.
                isDirectory = value;
                OnChanged();
            }
        }

        //=============================================================================================
        public bool IsEncrypted {
            get {
                return isEncrypted;
            }
            set {
                AssertWritable();
                // Changing this after contents are stored makes the getter apply the opposite
                // transform to the existing data, so set it before assigning Bytes.
                isEncrypted = value;
                OnChanged();
            }
        }

        //=============================================================================================
        public bool IsLocked {
            get {
                return isLocked;
            }
            set {
                AssertWritable();
                isLocked = value;
                OnChanged();
            }
        }

        //=============================================================================================
        public string Tags {
            get {
                return tags;
            }
            set {
                AssertWritable();
                tags = value;
                OnChanged();
            }
        }

        //=============================================================================================
        /// <summary>
        /// Gets the creation timestamp of this <see cref="FileNode"/>.
        /// </summary>
        public DateTime CreationDateTime {
            get {
                return creationDateTime;
            }
            set {
                AssertWritable();
                // Part of the archive folder name used by SaveToArchive and LoadFromArchive, so
                // loading needs the same value that saving used.
                creationDateTime = value;
                OnChanged();
            }
        }
        //=============================================================================================
        /// <summary>
        /// Gets the collection of children <see cref="FileNode"/> objects for this directory node.
        /// </summary>
        public FileNodeCollection Children {
            get {
                // Returns the live collection; adding, removing or replacing items raises the
                // collection events handled below and so reaches OnChanged.
                return children;
            }
        }

        //=============================================================================================
        /// <summary>
        /// Gets or sets the contents of this FileNode, by default being a zero length byte array.
        /// </summary>
        [Browsable(false)]
        public Byte[] Bytes {
            get {
                // After UnloadContents, reading before a reload is an error rather than an empty
                // result.
                if (!contentsLoaded) {
                    throw new Exception("Contents are not loaded yet!");
                }

                if (compressedBytes == null) {
                    return null;
                } else {
                    using (ZipInputStream zipInputStream = new ZipInputStream(new MemoryStream(compressedBytes))) {
                        // Only the first entry is read; the buffer is sized from the entry's
                        // recorded Size, which the setter fills in before writing.
                        ZipEntry zipEntry = zipInputStream.GetNextEntry();
                        Byte[] uncompressedBytes = new Byte[zipEntry.Size];
                        // Reads are repeated until the buffer is full, because the stream may return
                        // fewer bytes than requested.
                        int offset = 0;
                        while (offset < uncompressedBytes.Length) {
                            int amountRead = zipInputStream.Read(uncompressedBytes, offset, uncompressedBytes.Length - offset);
                            if (amountRead <= 0) {
                                throw new EndOfStreamException(String.Format("End of stream reached with {0} bytes left to read.", uncompressedBytes.Length - offset));
                            }
                            offset += amountRead;
                        }
                        zipInputStream.Close();
                        Byte[] resultBytes = uncompressedBytes;
                        // Decryption comes after decompression, the reverse of the setter, which
                        // encrypts before compressing.
                        if (IsEncrypted) {
                            CryptoCore crCore = new CryptoCore();
                            resultBytes = crCore.DecryptBuffer(resultBytes);
                        }
                        return resultBytes;
                    }
                }
            }
            set {
                AssertWritable();
                // Null clears the contents, so the getter returns null and the save methods report
                // that there are no contents.
                if (value == null) {
                    compressedBytes = null;
                } else {
                    Byte[] uncompressedBytes = value;
                    // Encrypting first means the zip holds ciphertext: with IsEncrypted true, a
                    // plain buffer becomes encrypted bytes and then a one-entry zip named after
                    // the node.
                    if (IsEncrypted) {
                        CryptoCore crCore = new CryptoCore();
                        uncompressedBytes = crCore.EncryptBuffer(uncompressedBytes);
                    }
                    using (MemoryStream outputMemoryStream = new MemoryStream()) {
                        using (ZipOutputStream outputZipStream = new ZipOutputStream(outputMemoryStream)) {
                            ZipEntry entry = new ZipEntry(name);
                            // Setting Size before PutNextEntry records the length that the getter
                            // later uses to size its buffer.
                            entry.Size = uncompressedBytes.Length;
                            outputZipStream.PutNextEntry(entry);
                            outputZipStream.Write(uncompressedBytes, 0, uncompressedBytes.Length);
                            outputZipStream.Finish();
                            outputZipStream.Close();
                        }
                        // ToArray stays valid after the MemoryStream is closed, so the finished
                        // archive, trailing directory included, is captured.
                        compressedBytes = outputMemoryStream.ToArray();
                    }
                }
                // Assigning contents also restores the loaded state after UnloadContents.
                contentsLoaded = true;
                // OnChanged clears id, so a node with new contents needs a new Id before
                // SaveToArchive, whose file name is built from it.
                OnChanged();
            }
        }

        public bool ContentsLoaded {
            get {
                return contentsLoaded;
            }
        }

        //=============================================================================================
        public static FileNode CreateFile() {
            // Factory shorthands over the constructors; directories differ only in the isDirectory
            // flag.
            return new FileNode();
        }

        //=============================================================================================
        public static FileNode CreateFile(string name) {
            return new FileNode(name);
        }

        //=============================================================================================
        public static FileNode CreateDirectory() {
            return new FileNode(true);
        }

        //=============================================================================================
        public static FileNode CreateDirectory(string name) {
            return new FileNode(name, true);
        }

        //=============================================================================================
        /// <summary>
        /// Save this file node to the first enabled file repository in which it succeeds.
        /// </summary>
        /// <param name="fileRepositories">File repositories collection.</param>
        public void SaveToArchive(FileRepositoryCollection fileRepositories) {
            // Tries repositories in the order returned. The first successful write returns, and
            // each failing repository is disabled and reported before the next one is tried.
            foreach (FileRepository fileRepository in fileRepositories.GetEnabledFileRepositories()) {
                // The path is repository/creation day as yyyy-MM-dd/id.zip, so the same
                // creationDateTime and id are needed to find the file again.
                string fileName = GetFileName(fileRepository.Directory, creationDateTime, id);
                string fileDir = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(fileDir)) {
                    try {
                        // A failure here is ignored; the write that follows then fails too and is
                        // handled as a repository failure.
                        Directory.CreateDirectory(fileDir);
                    } catch (IOException) {
                    }
                }
                // The stored zip bytes are written unchanged, so the archive file is the same
                // single-entry zip that Bytes decodes.
                if (TrySaveCompressed(fileName)) {
                    return;
                } else {
                    fileRepository.Enabled = false;
                    fileRepositories.ErrorReporter.Report(new FileRepositoryException("Error storing file " + Name + " in repository " + fileRepository.Directory + ".", fileRepository, null));
                }
            }
            // Reached when there are no enabled repositories or every one of them failed.
            throw new FileRepositoryException(String.Format("SaveToArchive: No enabled file repository succeeded.\n\nCreation: {0} Id: {1}", creationDateTime, id), null, null);
        }

        //=============================================================================================
        /// <summary>
        /// Load file node from the first enabled file repository that holds it.
        /// </summary>
        /// <param name="fileRepositories">File repositories collection.</param>
        /// <remarks>Assume the creation dateTime and ID are filled in already and this function loads the contents.</remarks>
        public void LoadFromArchive(FileRepositoryCollection fileRepositories) {
            // A missing file counts as a failure, so a repository that simply lacks this file is
            // also disabled and reported.
            foreach (FileRepository fileRepository in fileRepositories.GetEnabledFileRepositories()) {
                string fileName = GetFileName(fileRepository.Directory, creationDateTime, id);
                if (TryLoadCompressed(fileName)) {
                    return;
                } else {
                    fileRepository.Enabled = false;
                    fileRepositories.ErrorReporter.Report(new FileRepositoryException("Error loading " + Name + " from " + fileRepository.Directory, fileRepository, null));
                }
            }
            throw new FileRepositoryException(String.Format("LoadFromArchive: No enabled file repository succeeded.\n\nCreation: {0} Id: {1}", creationDateTime, id), null, null);
        }

        public bool TrySaveCompressed(string filename) {
            try {
                // Save the compressed bytes as they are:
                using (FileStream outputStream = File.Create(filename)) {
                    // Expects compressedBytes to be set; only IOException is turned into false,
                    // and other exceptions reach the caller.
                    outputStream.Write(compressedBytes, 0, compressedBytes.Length);
                    outputStream.Close();
                }
                return true;
            } catch (IOException) {
                // This archive paths failed.
                return false;
            }
        }

        public bool TryLoadCompressed(string filename) {
            // Returning false for a missing file lets LoadFromArchive move on to the next
            // repository.
            if (!File.Exists(filename)) {
                return false;
            } else {
                try {
                    // Read the file contents:
                    using (FileStream inputStream = File.OpenRead(filename)) {
                        int index = 0;
                        int amount = (int)inputStream.Length;
                        compressedBytes = new Byte[inputStream.Length];

                        // Read may return fewer bytes than asked, so the loop advances index and
                        // shrinks amount until the file is consumed. A zero read before then
                        // throws EndOfStreamException, which is an IOException, so the catch turns
                        // it into false.
                        while (amount > 0) {
                            int amountRead = inputStream.Read(compressedBytes, index, amount);
                            if (amountRead <= 0) {
                                throw new EndOfStreamException(String.Format("End of stream reached with {0} bytes left to read.", amount));
                            }

                            amount -= amountRead;
                            index += amountRead;
                        }
                        inputStream.Close();
                    }
                    // The bytes are kept raw; decompression and decryption wait until the Bytes
                    // getter.
                    contentsLoaded = true;
                    return true;
                } catch (IOException) {
                    // This archive paths failed.
                    return false;
                }
            }
        }

        /// <summary>
        /// Save this file node to the specified file.
        /// </summary>
        /// <param name="filename">File to save the contents to.</param>
        /// <exception cref="ApplicationException">if file node has no contents.</exception>
        public void SaveToFile(string filename) {
            // An unloaded node also ends up here, because UnloadContents sets the bytes to null.
            if (compressedBytes == null) {
                // There are no file contents:
                throw new ApplicationException("File has no contents to save.");
            } else {
                // Save bytes without compression:
                using (FileStream outputStream = File.Create(filename)) {
                    // Bytes decompresses and, when IsEncrypted, decrypts, so the file receives the
                    // original plain content.
                    Byte[] destinationBytes = Bytes;
                    outputStream.Write(destinationBytes, 0, destinationBytes.Length);
                    outputStream.Flush();
                    outputStream.Close();
                }
            }
        }

        //=============================================================================================
        /// <summary>
        /// Save this file node to the specified directory.
        /// </summary>
        /// <param name="directory">Directory to save the file node to.</param>
        /// <exception cref="ApplicationException">if file node has no contents.</exception>
        public void SaveToDirectory(string directory) {
            if (compressedBytes == null) {
                // There are no file contents:
                throw new ApplicationException("File has no contents to save.");
            } else {
                // A null or empty directory falls back to the process's current directory.
                if (string.IsNullOrEmpty(directory)) {
                    // Use default root directory:
                    directory = Environment.CurrentDirectory;
                }
                // CombineWithinDirectory throws if the node name would resolve outside directory,
                // for example a name such as '../x'.
                string filename = CombineWithinDirectory(directory, name.ToString());
                SaveToFile(filename);
            }
        }

        /// <summary>
        /// For each descendent directory, save its children into the specified directory.
        /// </summary>
        /// <remarks>Ignore whether the children have the same names. Last one wins.</remarks>
        public void SaveToDirectoryFlatten(string directory) {
            // Every descendant file lands directly in directory whatever its depth; File.Create
            // overwrites, so of two files with the same name the one visited later remains.
            FileNodeCollection children = this.Children;
            foreach (FileNode file in children) {
                if (file.IsDirectory) {
                    file.SaveToDirectoryFlatten(directory);
                } else {
                    file.SaveToDirectory(directory);
                }
            }
        }

        /// <summary>
        /// Returns the directory contents as a name/content list. Corresponding to the way
        /// <see cref="SaveDirectoryNode"/> writes the files.
        /// </summary>
        /// <returns>The directory contents.</returns>
        public IList<DirectoryNodeEntry> GetDirectoryNodeEntries() {
            if (!IsDirectory) {
                throw new InvalidOperationException("GetDirectoryNodeEntries can only be called on directory FileNodes.");
            }

            // Keys compare case-insensitively, so names that differ only in case count as the same
            // entry.
            List<DirectoryNodeEntry> entries = new List<DirectoryNodeEntry>();
            Dictionary<string, int> entryIndexByKey =
                new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            foreach (FileNode child in Children) {
                if (child.IsDirectory) {
                    // A first-level subdirectory's name becomes the relative path of every file
                    // beneath it, however deep; for example root/A/B/f.txt yields the entry ('A',
                    // f.txt).
                    AddFlattenedFileEntries(
                        child,
                        child.Name,
                        entries,
                        entryIndexByKey);
                } else {
                    // Files directly under this node get an empty relative path.
                    AddDirectoryNodeEntry(
                        string.Empty,
                        child,
                        entries,
                        entryIndexByKey);
                }
            }

            return entries;
        }

        /// <summary>
        /// Walks a subtree depth-first and keeps relativePath fixed, so deeper directories add
        /// nothing to the path.
        /// </summary>
        private static void AddFlattenedFileEntries(
            FileNode directory,
            string relativePath,
            List<DirectoryNodeEntry> entries,
            Dictionary<string, int> entryIndexByKey) {
            foreach (FileNode child in directory.Children) {
                if (child.IsDirectory) {
                    AddFlattenedFileEntries(
                        child,
                        relativePath,
                        entries,
                        entryIndexByKey);
                } else {
                    AddDirectoryNodeEntry(
                        relativePath,
                        child,
                        entries,
                        entryIndexByKey);
                }
            }
        }

        private static void AddDirectoryNodeEntry(
            string relativePath,
            FileNode file,
            List<DirectoryNodeEntry> entries,
            Dictionary<string, int> entryIndexByKey) {
            // Joining with a newline keeps ('A','bc') and ('Ab','c') as distinct keys.
            string key = relativePath + '\n' + file.Name;
            int existingEntryIndex;
            // A duplicate replaces the earlier entry in place: the entry keeps the first file's
            // position but holds the later file. For example, root/A/x and root/A/B/x both get the
            // key A, newline, x; if x is visited before B, the entry ends up holding root/A/B/x at
            // the index where root/A/x was added.
            if (entryIndexByKey.TryGetValue(key, out existingEntryIndex)) {
                entries[existingEntryIndex] = new DirectoryNodeEntry(
                    relativePath,
                    file);
            } else {
                // The index is recorded before Add so that it points at the new entry.
                entryIndexByKey.Add(key, entries.Count);
                entries.Add(new DirectoryNodeEntry(
                    relativePath,
                    file));
            }
        }

        //=============================================================================================
        /// <summary>
        /// Save this directory node to the specified directory.
        /// </summary>
        /// <param name="parentDirectory">Directory in which to create a directory for it's name and save it's children to.</param>
        /// <exception cref="InvalidOperationException">if file node is not a directory node.</exception>
        public void SaveDirectoryNode(string parentDirectory) {
            if (!IsDirectory) {
                throw new InvalidOperationException("SaveDirectoryNode can only be called on directory FileNodes.");
            }
            // Creates a folder named after this node under parentDirectory, and throws if that
            // name escapes it.
            string directory = CombineWithinDirectory(parentDirectory, Name);
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }
            // Only first-level subdirectories get folders; GetDirectoryNodeEntries flattens deeper
            // directory nodes into them, so no folders are created for those. Empty first-level
            // directories still get a folder here.
            foreach (FileNode child in Children) {
                if (child.IsDirectory) {
                    string childDir = CombineWithinDirectory(directory, child.Name);
                    if (!Directory.Exists(childDir)) {
                        Directory.CreateDirectory(childDir);
                    }
                }
            }

            // Duplicates have already been collapsed in the entries, so each target path is
            // written once.
            foreach (DirectoryNodeEntry entry in GetDirectoryNodeEntries()) {
                string fileDirectory = entry.RelativePath.Length == 0
                    ? directory
                    : CombineWithinDirectory(directory, entry.RelativePath);
                // SaveToDirectory throws ApplicationException for a file with no contents, which
                // stops the rest of the save.
                entry.File.SaveToDirectory(fileDirectory);
            }
        }

        //=============================================================================================
        public IEnumerable<FileNode> FlattenChildren() {
            // Lazily yields only files, depth-first in collection order, and never returns the
            // directories themselves. Because iteration is deferred, changes made to the tree
            // before enumeration are seen.
            IEnumerable<FileNode> childFiles = this.Children;
            foreach (FileNode subFile in childFiles) {
                if (subFile.IsDirectory) {
                    IEnumerable<FileNode> recurse = subFile.FlattenChildren();
                    foreach (FileNode deeperSubFile in recurse) {
                        yield return deeperSubFile;
                    }
                } else {
                    yield return subFile;
                }
            }
        }

        //=============================================================================================
        public void SaveRecursively(string directory, bool createChildDir) {
            // Only file nodes need contents; directory nodes pass this check even though their
            // compressedBytes is null.
            if (!isDirectory && compressedBytes == null) {
                // There are no file contents:
                throw new ApplicationException("File has no contents to save.");
            }
            if (string.IsNullOrEmpty(directory)) {
                // Use default root directory:
                directory = Environment.CurrentDirectory;
            }

            // Create child directory if it does not exist yet:
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }

            if (isDirectory) {
                // Each child goes into directory/name when createChildDir is set, otherwise
                // straight into directory, and children always get true. For example,
                // SaveRecursively(out, false) on root R with subfolder D holding f writes out/D/f,
                // and with true it writes out/R/D/f. An empty directory node creates only the
                // folder it was given, not one for its own name.
                foreach (FileNode child in children) {
                    string newDir;
                    if (createChildDir) {
                        newDir = CombineWithinDirectory(directory, name);
                    } else {
                        newDir = directory;
                    }
                    child.SaveRecursively(newDir, true);
                }
            } else {
                // A file node writes its plain contents to directory/name.
                string filename = CombineWithinDirectory(directory, name.ToString());
                SaveToFile(filename);
            }
        }
        //=============================================================================================
        public void RenameRecursively(Dictionary<string, string> renameFiles) {
            // Only file names are matched and replaced; directory names stay as they are. Each
            // rename goes through the Name setter, so it is subject to the read-only check and
            // clears ids up the active chain.
            if (isDirectory) {
                foreach (FileNode child in children) {
                    child.RenameRecursively(renameFiles);
                }
            } else {
                if (renameFiles.ContainsKey(this.Name)) {
                    this.Name = renameFiles[this.Name];
                }
            }
        }
        /// <summary>
        /// Reads the whole file with the same partial-read loop as TryLoadCompressed, then stores
        /// it through Bytes, which compresses it and, when IsEncrypted, encrypts it. Unlike
        /// TryLoadCompressed, failures propagate to the caller.
        /// </summary>
        public void Load(string filename) {
            using (FileStream inputStream = File.OpenRead(filename)) {
                int index = 0;
                int amount = (int)inputStream.Length;
                Byte[] data = new Byte[inputStream.Length];

                while (amount > 0) {
                    int amountRead = inputStream.Read(data, index, amount);
                    if (amountRead <= 0) {
                        throw new EndOfStreamException(String.Format("End of stream reached with {0} bytes left to read.", amount));
                    }

                    amount -= amountRead;
                    index += amountRead;
                }
                inputStream.Close();
                Bytes = data;
            }
        }

        /// <summary>
        /// Loads the specified file into a <see cref="FileNode"/>.
        /// </summary>
        /// <param name="filename">The file to load into a <see cref="FileNode"/>.</param>
        /// <returns></returns>
        public static FileNode LoadFromFile(string filename) {
            // The node is named after the file's last path segment, and as a new node it stores
            // the contents unencrypted.
            FileNode result = new FileNode(Path.GetFileName(filename));

            result.Load(filename);

            return result;
        }

        public void CleanName() {
            // Goes through the Name setter, so it fires OnChanged even when the name was already
            // clean.
            Name = StringUtil.GetSafeFilename(name, "-");
        }

        public void UnloadContents() {
            // Frees the in-memory zip without a writability check or change notification; the
            // Bytes getter then throws until LoadFromArchive or a Bytes assignment reloads it.
            compressedBytes = null;
            contentsLoaded = false;
        }

        //=============================================================================================
        /// <summary>
        /// Find file node with specified filename <paramref name="filename"/>.
        /// </summary>
        /// <param name="filename">File to find in (sub)directory.</param>
        /// <returns>The found file node. Otherwise 'null'.</returns>
        public FileNode Find(string filename) {
            // Searches depth-first, comparing each child before searching its subtree, with exact
            // case-sensitive name matching; this node's own name is not tested.
            FileNode result = null;
            foreach (FileNode child in children) {
                if (child.Name == filename) {
                    result = child;
                    break;
                } else {
                    result = child.Find(filename);
                    if (result != null) {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Activation controls whether OnChanged clears id and raises Changed; the constructor
        /// activates a node and GraphClone deactivates a clone while copying.
        /// </summary>
        public void Activate() {
            active = true;
        }

        public void Deactivate() {
            active = false;
        }

        #endregion // Public Methods

        //=============================================================================================
        /// <summary>
        /// Returns string representation of this instance.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString() {
            return String.Format("Name: {0}, id: {1}, is directory: {2}", name, id, isDirectory);
        }

        public static bool AreReferencesEqual(FileNode a, FileNode b) {
            if (a == null && b == null) {
                return true;
            } else if (a == null || b == null) {
                return false;
            } else {
                // Nodes count as equal when their Ids match, so two distinct nodes whose Ids were
                // both cleared by OnChanged compare equal; two nulls are also equal.
                var result = a.Id == b.Id;
                return result;
            }
        }

        //=============================================================================================
        /// <summary>
        /// Called when [changed].
        /// </summary>
        protected virtual void OnChanged() {
            // Clearing id marks the node as modified, and raising Changed lets the parent's
            // child_Changed repeat this one level up. For example, renaming a file inside an
            // active directory clears the Ids of the file, the directory and each active ancestor
            // above it.
            if (active) {
                id = Guid.Empty;
                if (Changed != null) {
                    Changed(this, null);
                }
            }
        }

        //=============================================================================================
        protected void AssertWritable() {
            if (isReadOnly) {
                throw new NotSupportedException("The object is readonly");
            }
        }

        #region Private Methods

        //=============================================================================================
        private static string GetFileName(string fileRepositoryDirectory, DateTime fileDateTime, Guid fileId) {
            string prefix = GetDirectoryName(fileRepositoryDirectory, fileDateTime);
            // For example, repository R, a creation time on some day and id G give R/that day as
            // yyyy-MM-dd/G.zip, with the Guid in its default hyphenated form.
            string result = Path.Combine(prefix, fileId + ".zip");
            return result;
        }

        //=============================================================================================
        private static string GetDirectoryName(string fileRepositoryDirectory, DateTime fileDateTime) {
            string result = Path.Combine(fileRepositoryDirectory, fileDateTime.ToString("yyyy-MM-dd"));
            return result;
        }

        //=============================================================================================
        private static string CombineWithinDirectory(string directory, string childName) {
            char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // The base is resolved to an absolute path, using the current directory when none is
            // given, and trailing separators are removed so the prefix test below works the same
            // for every input.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? Environment.CurrentDirectory : directory).TrimEnd(separators);
            // The returned path keeps the caller's form of directory; only the check uses full
            // paths.
            string result = Path.Combine(directory ?? string.Empty, childName);
            // Adding a separator before combining, then resolving with GetFullPath, collapses .
            // and .. segments; a rooted childName replaces the base entirely in Path.Combine and
            // so fails the check.
            string fullPath = Path.GetFullPath(Path.Combine(basePath + Path.DirectorySeparatorChar, childName)).TrimEnd(separators);
            // Accepts the base itself or anything beneath it, case-insensitively. Requiring the
            // separator after the base stops 'out2' from passing as inside 'out'; for example,
            // with directory 'out', 'a/b' passes while '../x' resolves beside out and throws.
            if (!string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) {
                throw new InvalidOperationException("The name '" + childName + "' refers to a location outside the directory '" + directory + "'.");
            }
            return result;
        }

        #endregion // Private Methods

        private void children_Set(object sender, int index, FileNode oldItem, FileNode newItem) {
            // Moves the parent's subscription from the replaced child to the new one, so only
            // current children can reset this node.
            oldItem.Changed -= child_Changed;
            newItem.Changed += child_Changed;
            OnChanged();
        }
        private void children_Removed(object sender, int index, FileNode item) {
            // A removed child no longer propagates its changes, but the removal itself counts as a
            // change.
            item.Changed -= child_Changed;
            OnChanged();
        }
        private void children_Added(object sender, int index, FileNode item) {
            // A new child is hooked so that its later edits bubble up here.
            item.Changed += child_Changed;
            OnChanged();
        }
        private void child_Changed(object sender, EventArgs e) {
            OnChanged();
        }

        public class SortComparer : IComparer<FileNode> {
            public int Compare(FileNode x, FileNode y) {
                // Directories sort before files; within each group, names compare
                // case-insensitively using the current culture.
                if (x.isDirectory && !y.isDirectory) {
                    return -1;
                } else if (!x.isDirectory && y.isDirectory) {
                    return 1;
                } else {
                    return string.Compare(x.name, y.name, true);
                }
            }
        }

        public class CreationComparer : IComparer<FileNode> {
            public int Compare(FileNode x, FileNode y) {
                // Directories come first, then nodes with the oldest creationDateTime first.
                if (x.isDirectory && !y.isDirectory) {
                    return -1;
                } else if (!x.isDirectory && y.isDirectory) {
                    return 1;
                } else {
                    return DateTime.Compare(x.creationDateTime, y.creationDateTime);
                }
            }
        }

        #region IDeserializationCallback Members
        public void OnDeserialization(object sender) {
            // Changed is marked NonSerialized, so after deserialization the parent rehooks both
            // the collection events and each child's Changed; without this, edits would stop
            // bubbling up.
            SubscribeToEvents();
            foreach (FileNode child in children) {
                child.Changed += child_Changed;
            }
        }
        #endregion

        #region ICloneable Members
        //=============================================================================================
        public object Clone() {
            // Each call uses a fresh context, so the clone shares no node objects with earlier
            // clones.
            var result = GraphClone(new GraphCloneContext());
            return result;
        }
        #endregion

        #region IGraphCloneable Members
        public IGraphCloneable GraphClone(GraphCloneContext context) {
            // Returns the clone already made when this node was reached earlier in the same
            // context, so a node reachable twice is copied once.
            var result = (FileNode)context.GetClone(this);
            if (result == null) {
                result = new FileNode();
                // Registered before the children are copied, so a path that leads back here finds
                // this clone.
                context.RegisterClone(this, result);
                // Deactivated so that the child additions below do not clear the copied id through
                // OnChanged.
                result.Deactivate();
                result.id = this.id;
                result.logicalId = this.logicalId;
                result.name = this.name;
                result.isDirectory = this.isDirectory;
                result.isEncrypted = this.isEncrypted;
                result.isLocked = this.isLocked;
                result.tags = this.tags;
                result.creationDateTime = this.creationDateTime;
                // The compressed array is shared by reference; the setter and the loaders here
                // always assign a new array rather than writing into an existing one, so new
                // contents on one node do not appear in the other.
                result.compressedBytes = this.compressedBytes;
                foreach (FileNode child in children) {
                    var clonedChild = (FileNode)context.GraphClone(child);
                    result.children.Add(clonedChild);
                }
                result.contentsLoaded = this.contentsLoaded;
                // active is copied last, after the children are in place; isReadOnly is not
                // copied, so the clone starts writable.
                result.active = this.active;
            }
            return result;
        }
        #endregion

        private void SubscribeToEvents() {
            // Called from the constructor and again after deserialization.
            children.Inserted += new ItemEventHandler<FileNode>(children_Added);
            children.Removed += new ItemEventHandler<FileNode>(children_Removed);
            // This event only gets raised when doing "children[x] = newFileNode".
            children.Set += new ItemSetEventHandler<FileNode>(children_Set);
        }

        #region IRevisionable Members
        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
        }

        public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren) {
            // Keep old state to return it.
            bool oldState = this.isReadOnly;
            // Only this node's previous flag is returned, not those of its children.
            this.isReadOnly = isReadOnly;
            if (applyToChildren) {
                // Recurses through the whole subtree with the same value.
                foreach (FileNode child in children) {
                    child.SetIsReadOnly(isReadOnly, applyToChildren);
                }
            }
            return oldState;
        }

        public IRevisionable CreateNewRevision() {
            // The copy keeps the Id and active state of the source, so its first edit clears its
            // Id; unlocking the whole subtree leaves every node of the revision editable.
            var copy = (FileNode)this.Clone();
            copy.SetIsReadOnly(false, true);
            return copy;
        }
        #endregion

        public FileNodeCollection VisibleChildren {
            get {
                // Builds a new collection on each call; it holds the same node objects rather than
                // copies and is not wired to this node's change handling.
                FileNodeCollection result = new FileNodeCollection();
                foreach (FileNode child in Children) {
                    if (!child.IsLocked) {
                        result.Add(child);
                    }
                }
                return result;
            }
        }

        public FileNode ChildWithTag(CommonTags tag) {
            FileNode result = null;
            foreach (FileNode child in Children) {
                if (child.Tags.ContainsTag(tag)) {
                    // Among children that carry the tag, picks the one with the latest
                    // CreationDateTime; on equal times the first one found stays, and with no
                    // match null is returned. For example, tagged children created at times 1, 3
                    // and 2 yield the one at 3.
                    if (result == null || result.CreationDateTime < child.CreationDateTime) {
                        result = child;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same selection as the overload above, for a tag given as text.
        /// </summary>
        public FileNode ChildWithTag(string tag) {
            FileNode result = null;
            foreach (FileNode child in Children) {
                if (child.Tags.ContainsTag(tag)) {
                    if (result == null || result.CreationDateTime < child.CreationDateTime) {
                        result = child;
                    }
                }
            }
            return result;
        }
    }
}
