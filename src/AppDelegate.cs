/*
 * Builds the main view controller from the Main storyboard at launch and shows it in a 1000 by 640
 * window that can be closed and minimized but not resized.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace MacMBoxExport
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        NSWindow window;

        public override void DidFinishLaunching(NSNotification notification)
        {
            var controller = (ViewController)NSStoryboard.FromName("Main", null).InstantiateControllerWithIdentifier("ViewController");
            window = new NSWindow(new CGRect(0, 0, 1000, 640), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable, NSBackingStore.Buffered, false)
            {
                ContentViewController = controller
            };
            window.MakeKeyAndOrderFront(this);
        }
    }
}
