/*
 * Keeps a tag list together with logs of the tags added and removed since the last Commit.
 * Matching goes through Cleanse and ignores case, so the list stores the cleansed form while the
 * logs keep tags exactly as passed in. Delimited renders the current list as comma-separated,
 * double-quoted strings.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class Tags {

        const char delimiter = ',';

        IList<string> values { get; set; }
        IList<string> additions { get; set; }
        IList<string> removals { get; set; }

        public string Delimited {
            get {
                var quoted = from x in values select string.Format("\"{0}\"", x);
                return string.Join(delimiter.ToString(), quoted.ToArray());
            }
        }

        public Tags() {
            this.values = new List<string>();
            this.additions = new List<string>();
            this.removals = new List<string>();
        }

        /// <summary>
        /// Copies the given values as-is: they are not cleansed or checked for duplicates, and they
        /// are not logged as additions.
        /// </summary>
        public Tags(IEnumerable<string> values) : this() {

            foreach (var item in values) {
                this.values.Add(item);
            }
        }

        /// <summary>
        /// Add(" Steel Door ") stores "SteelDoor" and logs " Steel Door ", and a later
        /// Add("steeldoor") does nothing. Dropping an earlier removal from the log only works if
        /// the same raw string is passed.
        /// </summary>
        public void Add(string tag) {
            if (!Contains(tag)) {
                this.values.Add(Cleanse(tag));
                this.additions.Add(tag);
                this.removals.Remove(tag);
            }
        }

        /// <summary>
        /// Splits on commas only; each piece goes through Add, so Cleanse drops surrounding spaces.
        /// </summary>
        public void AddDelimited(string delimited) {
            string[] split = delimited.Split(new char[] { delimiter });
            foreach (string tag in split) {
                
                this.Add(tag);
            }
        }

        /// <summary>
        /// Removes the stored value that matches the cleansed tag, ignoring case, and records the
        /// tag as removed.
        /// </summary>
        public void Remove(string tag) {
            if (Contains(tag)) {
                this.values.Remove(this.values.First(x => string.Equals(x, Cleanse(tag), StringComparison.OrdinalIgnoreCase)));
                this.removals.Add(tag);
                this.additions.Remove(tag);
            }
        }

        /// <summary>
        /// Clears both logs without changing the tag list.
        /// </summary>
        public void Commit() {
            this.additions.Clear();
            this.removals.Clear();
        }

        public IEnumerable<string> Additions {
            get {
                return this.additions;
            }            
        }

        public IEnumerable<string> Removals {
            get {
                return this.removals;
            }
        }

        private bool Contains(string tag) {
            return this.values.Contains(Cleanse(tag), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Trims, drops every space and turns double quotes into single quotes, so 'a "b"' becomes
        /// "a'b'"; a null tag throws here.
        /// </summary>
        private string Cleanse(string tag) {
            return tag.Trim().Replace(" ", string.Empty).Replace(@"""", "'");
        }
    }
}
