/*
 * Holds the ordered recently-used entries, front first. Moving an entry up one slot resets its
 * counter to 0.
 */
using System.Collections.Generic;
using StartMenu.Start.LruPrograms;

namespace StartMenu.Start.LruPrograms
{
    public class LruList
    {
        private List<LruListItem> _items = new List<LruListItem>();

        public List<LruListItem> Items
        {
            get { return this._items; }
        }

        public void MoveUp(LruListItem item)
        {
            // IndexOf compares references here. An index of 0 (already first) or -1 (not in the
            // list) leaves everything unchanged.
            var idx = this.Items.IndexOf(item);
            if(idx > 0)
            {
                this.Items.RemoveAt(idx);
                this.Items.Insert(idx-1, item);
                item.CounterToMoveUp = 0;
            }
        }
    }
}
