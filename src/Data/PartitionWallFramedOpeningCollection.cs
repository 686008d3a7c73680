/*
 * Holds framed openings in a list whose add, remove and replace hooks throw NotSupportedException
 * while a read-only flag is set; SetIsReadOnly changes that flag and can push it down to each
 * contained opening.
 */
using System;
using WW.Collections.Generic;
namespace ALTENOR.Data {
    [Serializable]
    public class PartitionWallFramedOpeningCollection : ActiveList<PartitionWallFramedOpening> {
        private bool isReadOnly;
        /// <summary>
        /// Returns the previous flag, so locking an unlocked list returns false and a caller can
        /// restore that state afterwards.
        /// </summary>
        public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren ) {
            bool oldIsReadOnly = this.isReadOnly;
            this.isReadOnly = isReadOnly;
            if ( applyToChildren ) {
                foreach ( PartitionWallFramedOpening item in this ) {
                    // Passing applyToChildren on lets each opening cascade the flag further down.
                    item.SetIsReadOnly( isReadOnly, applyToChildren );
                }
            }
            return oldIsReadOnly;
        }
        protected override void OnAdding( int index, PartitionWallFramedOpening item ) {
            // When locked, this throws before the base hook is reached.
            AssertWritable();
            base.OnAdding( index, item );
        }
        protected override void OnRemoving( int index, PartitionWallFramedOpening item ) {
            AssertWritable();
            base.OnRemoving( index, item );
        }
        protected override void OnSetting( int index, PartitionWallFramedOpening oldItem, PartitionWallFramedOpening newItem ) {
            AssertWritable();
            base.OnSetting( index, oldItem, newItem );
        }
        protected void AssertWritable() {
            if ( isReadOnly ) {
                throw new NotSupportedException( "The object is readonly" );
            }
        }
    }
}
