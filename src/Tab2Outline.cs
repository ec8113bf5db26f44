/*
 * Drives the second tab's folder tree from a Node tree. The data source puts the single root node
 * at the top and each node's NodeList below it, and the delegate draws each node as a checkbox
 * whose clicks write State back into the node.
 */
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>The folder tree of the second tab: the account's root node and its folders.</summary>
    public class Tab2OutlineDataSource : NSOutlineViewDataSource
    {
        readonly Node rootNode;

        public Tab2OutlineDataSource(Node rootNode)
        {
            this.rootNode = rootNode;
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            // The top level always has exactly one row, the root node; below it each node has as
            // many rows as its NodeList holds.
            return item == null ? 1 : ((Node)item).NodeList.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return item == null ? rootNode : ((Node)item).NodeList[(int)childIndex];
        }
    }

    /// <summary>Each row is a checkbox with the folder's name and message count.</summary>
    public class Tab2OutlineDelegate : NSOutlineViewDelegate
    {
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = (Node)item;
            var check = new NSButton
            {
                Title = node.Name + " (" + node.fileCount + ")",
                State = node.State == 2 || node.State == 3 ? NSCellStateValue.On : NSCellStateValue.Off
            };
            // A click stores 2 or 0 in the node, so a node first shown checked from state 3 holds
            // 0 after one click and 2 after another.
            check.Activated += (sender, e) => node.State = check.State == NSCellStateValue.On ? 2 : 0;
            return check;
        }
    }
}
