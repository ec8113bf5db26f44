// Stand-in for Apple's Foundation framework (Xamarin.Mac binding), which this machine cannot
// have: a headless replacement with only the members MacMBoxExport calls. Work queued for the
// main thread runs on the loop of AppKit.NSApplication.Main.
using System;
using System.Threading;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject() { }

        public NSObject(IntPtr handle) { }

        public void BeginInvokeOnMainThread(Action action) => AppKit.NSApplication.Post(action);

        /// <summary>Runs the action on the main thread and waits until it is done.</summary>
        public void InvokeOnMainThread(Action action)
        {
            if (AppKit.NSApplication.IsMainThread)
            {
                action();
                return;
            }
            using var done = new ManualResetEventSlim();
            AppKit.NSApplication.Post(() => { try { action(); } finally { done.Set(); } });
            done.Wait();
        }

        public virtual void Dispose() { }
    }

    public class NSString : NSObject
    {
        readonly string value;

        public NSString(string value) { this.value = value; }

        public override string ToString() => value;
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string value) { Value = value; }

        public string Value { get; }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string value) : base(value) { }

        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) { }
    }

    public struct NSRange
    {
        public NSRange(nint location, nint length) { Location = location; Length = length; }

        public nint Location;
        public nint Length;
    }

    public class NSUrl : NSObject
    {
        public NSUrl(string path) { Path = path; }

        public string Path { get; }
    }

    public class NSNotification : NSObject { }

    public class NSBundle : NSObject { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }

        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; }
    }
}
