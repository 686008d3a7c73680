/*
 * Holds the children of a file node, keyed by each node's Name through GetKeyForItem. Lookup and
 * removal by Id are done as linear scans in index order.
 */
namespace ALTENOR.Data.Business {
    using System;
    using WW.Collections.Generic;

    [Serializable]
    public class FileNodeCollection : ActiveKeyedCollection<string, FileNode> {
        /// <summary>
        /// Gets the key of the specified item, being its name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override string GetKeyForItem(FileNode item) {
            return item.Name;
        }

        /// <summary>
        /// Returns the first node whose Id matches, or null; because changed nodes have Guid.Empty
        /// ids, asking for Guid.Empty returns the first such node.
        /// </summary>
        public FileNode this[Guid id] {
            get {
                FileNode result = null;
                for (int i = 0; i < this.Count; i++) {
                    FileNode child = this[i];
                    if (child.Id == id) {
                        result = child;
                        break;
                    }
                }
                return result;
            }
        }

        public int IndexOfFileNodeWithId(Guid id) {
            int index = -1;

            for (int i = 0; i < this.Count; i++) {
                if (this[i].Id == id) {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns false and leaves the collection unchanged when no node has the id; otherwise it
        /// removes only the first match.
        /// </summary>
        public bool Remove(Guid id) {
            int index = IndexOfFileNodeWithId(id);
            bool result = index >= 0;
            if (result) {
                RemoveAt(index);
            }
            return result;
        }
    }
}
