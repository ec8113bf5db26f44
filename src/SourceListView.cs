/*
 * Feeds an outline of grouped mail sources. SourceListView installs a SourceListDataSource,
 * AddItem appends a group to its Items, and the data source answers the outline from those groups,
 * with each group's titles as its children. Initialize must run before Data or AddItem, since Data
 * casts whatever DataSource is set.
 */
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>The list of mail sources on the first tab: groups of provider titles.</summary>
    [Register("SourceListView")]
    public class SourceListView : NSOutlineView
    {
        public SourceListDataSource Data => (SourceListDataSource)DataSource;

        public void Initialize()
        {
            DataSource = new SourceListDataSource();
        }

        public void AddItem(SourceListItem item)
        {
            Data.Items.Add(item);
        }
    }

    public class SourceListItem : NSObject
    {
        public SourceListItem(string title, params string[] items)
        {
            Title = title;
            // Children are built with no titles of their own, so the tree is two levels deep and
            // every child has an empty Items list.
            Items = items.Select(item => new SourceListItem(item)).ToList();
        }

        public string Title { get; }

        public List<SourceListItem> Items { get; }
    }

    public class SourceListDataSource : NSOutlineViewDataSource
    {
        public List<SourceListItem> Items = new List<SourceListItem>();

        /// <summary>Rows count every group title and, below it, its items.</summary>
        internal SourceListItem ItemForRow(int row)
        {
            // Flattens groups and items in display order: with groups A (a1, a2) and B (b1), rows
            // run A, a1, a2, B, b1, so row 3 is B; a row past the end throws.
            return Items.SelectMany(group => new[] { group }.Concat(group.Items)).ElementAt(row);
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            // A null item stands for the top level, which holds the groups.
            return item == null ? Items.Count : ((SourceListItem)item).Items.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return item == null ? Items[(int)childIndex] : ((SourceListItem)item).Items[(int)childIndex];
        }

        public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return new NSString(((SourceListItem)item).Title);
        }
    }
}
