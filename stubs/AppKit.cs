// Stand-in for Apple's AppKit framework (Xamarin.Mac binding) and the host that runs it, which
// this machine cannot have: a headless replacement with only the members MacMBoxExport calls.
// Controls keep their state; NSApplication.Main runs the main-thread queue and takes the user's
// input as typed lines on standard input (see README: set, pick, check, row, toggle, click,
// answer, choose, wait, show, quit). Alerts print their texts instead of drawing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace CoreGraphics
{
    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }

        public double X, Y, Width, Height;
    }
}

namespace AppKit
{
    public class NSApplication : NSObject
    {
        static BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int mainThreadId;

        public static NSApplication SharedApplication { get; private set; }

        public NSApplicationDelegate Delegate { get; set; }

        public NSWindow MainWindow { get; internal set; }

        internal static bool IsMainThread => Environment.CurrentManagedThreadId == mainThreadId;

        internal static void Post(Action action) => queue.Add(action);

        public static void Init()
        {
            queue = new BlockingCollection<Action>();
            mainThreadId = Environment.CurrentManagedThreadId;
            SharedApplication = new NSApplication();
        }

        /// <summary>
        /// Starts the application delegate, then runs queued main-thread work and the typed
        /// commands in turn until "quit" or the end of the input.
        /// </summary>
        public static void Main(string[] args)
        {
            var app = SharedApplication;
            var delegateType = Assembly.GetCallingAssembly().GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(NSApplicationDelegate)));
            app.Delegate ??= (NSApplicationDelegate)Activator.CreateInstance(delegateType);
            app.Delegate.DidFinishLaunching(new NSNotification());

            var input = Console.In;
            var lines = new BlockingCollection<string>();
            new System.Threading.Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                RunFor(TimeSpan.Zero);
                if (!lines.TryTake(out string line, 10))
                {
                    if (lines.IsCompleted)
                        break;
                    continue;
                }
                RunFor(TimeSpan.Zero);
                if (!app.Execute(line))
                    break;
            }
        }

        static void RunFor(TimeSpan time)
        {
            var end = DateTime.UtcNow + time;
            while (queue.TryTake(out Action action, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds)))
                Report(action);
        }

        static void Report(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }

        bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                return true;
            string name = parts.Length > 1 ? parts[1] : "";
            string value = parts.Length > 2 ? parts[2] : "";
            var controller = MainWindow.ContentViewController;
            Report(() =>
            {
                switch (parts[0])
                {
                    case "set": ((NSControl)Outlet(controller, name)).StringValue = value; break;
                    case "pick": ((NSPopUpButton)Outlet(controller, name)).SelectItem(value); break;
                    case "check": ((NSButton)Outlet(controller, name)).State = value == "on" ? NSCellStateValue.On : NSCellStateValue.Off; break;
                    case "row": ((NSTableView)Outlet(controller, name)).ClickedRow = int.Parse(value); break;
                    case "toggle": ((NSOutlineView)Outlet(controller, name)).Toggle(int.Parse(value)); break;
                    case "click": Action(controller, name).Invoke(controller, new object[] { controller }); break;
                    case "answer": NSAlert.NextAnswer = int.Parse(name); break;
                    case "choose": NSOpenPanel.NextPath = line.Trim().Substring(6).Trim(); break;
                    case "wait": RunFor(TimeSpan.FromSeconds(double.Parse(name, CultureInfo.InvariantCulture))); break;
                    case "show": Console.WriteLine(name + ": " + ((NSView)Outlet(controller, name)).Describe()); break;
                    case "quit": break;
                    default: Console.WriteLine("unknown command: " + parts[0]); break;
                }
            });
            return parts[0] != "quit";
        }

        static object Outlet(NSViewController controller, string name)
        {
            var property = controller.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property?.GetCustomAttribute<OutletAttribute>() == null)
                throw new ArgumentException("no outlet " + name);
            return property.GetValue(controller);
        }

        static MethodInfo Action(NSViewController controller, string name)
        {
            return controller.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == name + ":")
                ?? throw new ArgumentException("no action " + name);
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
    }

    public class NSStoryboard : NSObject
    {
        Assembly assembly;

        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            // Any name and bundle give a storyboard, unlike AppKit, which fails for a storyboard
            // that is not in the bundle. Controllers are then found by their Register name, not by
            // a storyboard identifier.
            return new NSStoryboard { assembly = Assembly.GetCallingAssembly() };
        }

        /// <summary>Creates the [Register]ed controller through its handle constructor.</summary>
        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            var type = assembly.GetTypes().First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == identifier);
            return (NSObject)Activator.CreateInstance(type, IntPtr.Zero);
        }
    }

    [Flags]
    public enum NSWindowStyle : ulong { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }

    public enum NSBackingStore : ulong { Buffered = 2 }

    public enum NSWindowButton : ulong { CloseButton, MiniaturizeButton, ZoomButton }

    public class NSWindow : NSObject
    {
        readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();
        NSViewController contentViewController;

        /// <summary>
        /// All arguments are ignored, so this window has no frame or style, unlike AppKit, which
        /// creates the window from them.
        /// </summary>
        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) { }

        public string Title { get; set; } = "";

        /// <summary>Loads the controller's view; the window's title follows the controller's.</summary>
        public NSViewController ContentViewController
        {
            get => contentViewController;
            set
            {
                contentViewController = value;
                value.View.Window = this;
                Title = value.Title ?? Title;
            }
        }

        public NSButton StandardWindowButton(NSWindowButton button)
        {
            lock (buttons)
            {
                // Any button is made on first request, whatever the style, whereas AppKit returns
                // null for a button that the window's style does not have.
                if (!buttons.ContainsKey(button))
                    buttons[button] = new NSButton();
                return buttons[button];
            }
        }

        /// <summary>
        /// Only records the window as MainWindow, whereas AppKit also shows it and makes it the key
        /// window.
        /// </summary>
        public void MakeKeyAndOrderFront(NSObject sender) => NSApplication.SharedApplication.MainWindow = this;
    }

    public class NSViewController : NSObject
    {
        NSView view;
        string title;

        public NSViewController() { }

        public NSViewController(IntPtr handle) : base(handle) { }

        /// <summary>On first use creates the view and every [Outlet], as a storyboard would, then calls ViewDidLoad.</summary>
        public NSView View
        {
            get
            {
                if (view == null)
                {
                    view = new NSView();
                    foreach (var outlet in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(p => p.GetCustomAttribute<OutletAttribute>() != null && p.GetValue(this) == null))
                        outlet.SetValue(this, Activator.CreateInstance(outlet.PropertyType, true));
                    ViewDidLoad();
                }
                return view;
            }
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                if (view?.Window != null)
                    view.Window.Title = value;
            }
        }

        public virtual void ViewDidLoad() { }
    }

    public class NSView : NSObject
    {
        public bool Hidden { get; set; }

        public NSWindow Window { get; internal set; }

        internal virtual string Describe() => Hidden ? "hidden" : "shown";

        internal string Flags() => (this is NSControl control && !control.Enabled ? " disabled" : "") + (Hidden ? " hidden" : "");
    }

    public class NSControl : NSView
    {
        public bool Enabled { get; set; } = true;

        public string StringValue { get; set; } = "";

        public double DoubleValue
        {
            get => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Empty, so the control keeps its size, whereas AppKit resizes it to fit its content.
        /// </summary>
        public void SizeToFit() { }

        internal override string Describe() => "\"" + StringValue + "\"" + Flags();
    }

    public class NSTextField : NSControl { }

    public class NSSecureTextField : NSTextField { }

    public class NSComboBox : NSTextField { }

    public class NSBox : NSView { }

    public class NSScrollView : NSView { }

    public class NSSplitView : NSView { }

    public class NSTabViewItem : NSObject
    {
        internal int Index;
    }

    public class NSTabView : NSView
    {
        readonly Dictionary<nint, NSTabViewItem> items = new Dictionary<nint, NSTabViewItem>();
        int selected;

        public NSTabViewItem Item(nint index)
        {
            // Any index gets an item, made on first use, unlike AppKit, which raises for an index
            // past its last tab.
            if (!items.ContainsKey(index))
                items[index] = new NSTabViewItem { Index = (int)index };
            return items[index];
        }

        public void Select(NSTabViewItem item) => selected = item.Index;

        internal override string Describe() => "tab " + selected + Flags();
    }

    public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

    public class NSButton : NSControl
    {
        public NSButton() { Cell = new NSButtonCell(this); }

        public string Title { get; set; } = "";

        public NSCellStateValue State { get; set; }

        public bool Bordered { get; set; } = true;

        public NSButtonCell Cell { get; }

        public event EventHandler Activated;

        internal void Toggle()
        {
            State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            Activated?.Invoke(this, EventArgs.Empty);
        }

        internal override string Describe() => "\"" + Title + "\" " + State.ToString().ToLowerInvariant() + Flags();
    }

    public class NSButtonCell : NSObject
    {
        readonly NSButton button;

        internal NSButtonCell(NSButton button) { this.button = button; }

        public string Title => button.Title;

        public NSAttributedString AttributedTitle { set => button.Title = value.Value; }

        public NSColor BackgroundColor { get; set; }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; internal set; }
    }

    public class NSPopUpButtonCell : NSObject { }

    public class NSPopUpButton : NSButton
    {
        readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public nint IndexOfSelectedItem { get; private set; } = -1;

        public NSMenuItem SelectedItem => IndexOfSelectedItem < 0 ? null : items[(int)IndexOfSelectedItem];

        /// <summary>An item with the same title moves to the end, as AppKit does.</summary>
        public void AddItem(string title)
        {
            var selected = SelectedItem;
            items.RemoveAll(i => i.Title == title);
            items.Add(new NSMenuItem { Title = title });
            IndexOfSelectedItem = selected == null ? 0 : items.FindIndex(i => i.Title == selected.Title);
        }

        public void RemoveItem(string title)
        {
            int index = items.FindIndex(i => i.Title == title);
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(title), "no item " + title);
            items.RemoveAt(index);
            if (index < IndexOfSelectedItem || IndexOfSelectedItem == items.Count)
                IndexOfSelectedItem--;
        }

        public void RemoveAllItems()
        {
            items.Clear();
            IndexOfSelectedItem = -1;
        }

        public void SelectItem(nint index)
        {
            if (index < -1 || index >= items.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            IndexOfSelectedItem = index;
        }

        public void SelectItem(string title)
        {
            int index = items.FindIndex(i => i.Title == title);
            SelectItem(index < 0 ? throw new ArgumentException("no item " + title) : index);
        }

        internal override string Describe() =>
            string.Join(", ", items.Select((item, i) => i == IndexOfSelectedItem ? "[" + item.Title + "]" : item.Title)) + Flags();
    }

    public class NSProgressIndicator : NSView
    {
        bool animating;

        public double DoubleValue { get; set; }

        public void StartAnimation(NSObject sender) => animating = true;

        public void StopAnimation(NSObject sender) => animating = false;

        internal override string Describe() => DoubleValue.ToString(CultureInfo.InvariantCulture) + (animating ? " animating" : "") + Flags();
    }

    public class NSTableColumn : NSObject
    {
        public string Title { get; set; }
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
    }

    public class NSTableView : NSControl
    {
        readonly List<NSTableColumn> columns = new List<NSTableColumn>();

        public NSTableViewDataSource DataSource { get; set; }

        public NSTableViewDelegate Delegate { get; set; }

        public nint ClickedRow { get; internal set; } = -1;

        public void AddColumn(NSTableColumn tableColumn) => columns.Add(tableColumn);

        public NSTableColumn[] TableColumns() => columns.ToArray();

        public void ReloadData() { }

        public void ScrollRowToVisible(nint row) { }

        internal override string Describe()
        {
            var rows = Enumerable.Range(0, (int)(DataSource?.GetRowCount(this) ?? 0)).Select(row => "\n  " + row + ": " +
                string.Join(" | ", columns.Select(column => (Delegate?.GetViewForItem(this, column, row) as NSControl)?.StringValue)));
            return string.Concat(rows) + Flags();
        }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;

        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSOutlineView : NSTableView
    {
        readonly HashSet<NSObject> expanded = new HashSet<NSObject>();

        public new NSOutlineViewDataSource DataSource { get; set; }

        public new NSOutlineViewDelegate Delegate { get; set; }

        public void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item != null)
                expanded.Add(item);
            if (expandChildren)
                foreach (var child in Children(item))
                    ExpandItem(child, true);
        }

        IEnumerable<NSObject> Children(NSObject item)
        {
            nint count = DataSource?.GetChildrenCount(this, item) ?? 0;
            for (nint i = 0; i < count; i++)
                yield return DataSource.GetChild(this, i, item);
        }

        /// <summary>The visible rows: every child of an expanded item, depth first.</summary>
        List<(NSObject item, int level)> Rows(NSObject parent = null, int level = 0)
        {
            var rows = new List<(NSObject, int)>();
            foreach (var child in Children(parent))
            {
                rows.Add((child, level));
                if (expanded.Contains(child))
                    rows.AddRange(Rows(child, level + 1));
            }
            return rows;
        }

        NSView ViewFor(NSObject item) => Delegate?.GetView(this, TableColumns().FirstOrDefault(), item);

        /// <summary>Clicks the checkbox that the delegate shows in the row.</summary>
        internal void Toggle(int row) => ((NSButton)ViewFor(Rows()[row].item)).Toggle();

        internal override string Describe()
        {
            var rows = Rows().Select((row, i) =>
            {
                var view = ViewFor(row.item);
                string text = view is NSButton button ? "[" + (button.State == NSCellStateValue.On ? "x" : " ") + "] " + button.Title
                    : view is NSControl control ? control.StringValue
                    : DataSource.GetObjectValue(this, TableColumns().FirstOrDefault(), row.item)?.ToString();
                return "\n  " + i + ": " + new string(' ', 2 * row.level) + text;
            });
            return string.Concat(rows) + Flags();
        }
    }

    public enum NSAlertStyle : ulong { Warning, Informational, Critical }

    public class NSAlert : NSObject
    {
        internal static nint? NextAnswer;

        public NSAlertStyle AlertStyle { get; set; }

        public NSImage Icon { get; set; }

        public string MessageText { get; set; }

        public string InformativeText { get; set; }

        /// <summary>
        /// The button is not kept, unlike AppKit, which adds it to the alert so that its position
        /// sets its answer: 1000 for the first button, 1001 for the next.
        /// </summary>
        public NSButton AddButton(string title) => new NSButton { Title = title };

        /// <summary>Prints the texts and returns the button that "answer" chose, else the first (1000).</summary>
        public nint RunModal()
        {
            Console.WriteLine("alert: " + MessageText + (string.IsNullOrEmpty(InformativeText) ? "" : "\n  " + InformativeText));
            nint answer = NextAnswer ?? 1000;
            NextAnswer = null;
            return answer;
        }
    }

    public enum NSImageName { Caution, StatusAvailable, StopProgressTemplate }

    public class NSImage : NSObject
    {
        public string Name { get; private set; }

        public static NSImage ImageNamed(NSImageName name) => ImageNamed("NS" + name);

        /// <summary>
        /// Any name gives an image, unlike AppKit, which returns null for a name it cannot find.
        /// </summary>
        public static NSImage ImageNamed(string name) => new NSImage { Name = name };
    }

    public class NSColor : NSObject
    {
        /// <summary>
        /// The arguments are ignored and every color is alike, whereas AppKit builds the color from
        /// them.
        /// </summary>
        public static NSColor FromCalibratedRgb(int red, int green, int blue) => new NSColor();

        public static NSColor SystemGreen { get; } = new NSColor();

        public static NSColor Blue { get; } = new NSColor();
    }

    public static class NSStringAttributeKey
    {
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
    }

    public class NSSavePanel : NSObject
    {
        public NSUrl Url { get; private set; }

        /// <summary>Returns 1 with the path that "choose" gave, else 0 (cancelled).</summary>
        public nint RunModal()
        {
            string path = NSOpenPanel.NextPath;
            NSOpenPanel.NextPath = null;
            Url = path == null ? null : new NSUrl(path);
            return path == null ? 0 : 1;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        internal static string NextPath;

        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        /// <summary>
        /// These three are only stored, so any path given by "choose" comes back whether it is a
        /// file or a folder, whereas AppKit's panel allows only what they permit.
        /// </summary>
        public bool CanChooseFiles { get; set; }

        public bool CanChooseDirectories { get; set; }

        public bool AllowsMultipleSelection { get; set; }
    }
}
