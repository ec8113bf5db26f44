/*
 * Holds the run's report rows and shows them in a table. Each Tab4Table carries one folder's
 * figures as text, Tab4TableDataSource keeps the list whose size is the row count, and
 * Tab4TableDelegate builds a text field for each cell from that same list.
 */
using System.Collections.Generic;
using AppKit;

namespace MacMBoxExport
{
    /// <summary>A row of the report table on the fourth tab: one folder of the run.</summary>
    public class Tab4Table
    {
        public Tab4Table(string folder, string total, string converted, string failed, string status)
        {
            Folder = folder;
            Total = total;
            Converted = converted;
            Failed = failed;
            Status = status;
        }

        public string Folder { get; }
        public string Total { get; }
        public string Converted { get; }
        public string Failed { get; }
        public string Status { get; }
    }

    public class Tab4TableDataSource : NSTableViewDataSource
    {
        public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

        /// <summary>
        /// The row count follows Tab4TableList, so rows added to the list appear only after the
        /// table reloads.
        /// </summary>
        public override nint GetRowCount(NSTableView tableView) => Tab4TableList.Count;
    }

    /// <summary>Shows each row's values under the column titles that ViewDidLoad gives.</summary>
    public class Tab4TableDelegate : NSTableViewDelegate
    {
        readonly Tab4TableDataSource dataSource;

        /// <summary>
        /// The delegate reads rows from this object, so it must be the same data source the table
        /// uses, or the row count and the cells would come from different lists.
        /// </summary>
        public Tab4TableDelegate(Tab4TableDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var item = dataSource.Tab4TableList[(int)row];
            // Cells are chosen by column title text: the "Saved" column shows Converted, and any
            // other title, including a renamed one, shows Status.
            switch (tableColumn.Title)
            {
                case "Folder": return new NSTextField { StringValue = item.Folder };
                case "Total": return new NSTextField { StringValue = item.Total };
                case "Saved": return new NSTextField { StringValue = item.Converted };
                case "Failed": return new NSTextField { StringValue = item.Failed };
                default: return new NSTextField { StringValue = item.Status };
            }
        }
    }
}
