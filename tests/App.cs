using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using AppKit;
using MacMBoxExport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MacMBoxExport.Tests
{
    /// <summary>
    /// Runs the program as the host does, Main with the user's typed lines on standard input, on
    /// its own thread and in a fresh home folder, against the local IMAP server of
    /// scripts/imap-server.sh.
    /// </summary>
    sealed class App : IDisposable
    {
        public const string Port = "10143";
        readonly BlockingCollection<string> input = new BlockingCollection<string>();
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        readonly Thread thread;

        static App()
        {
            Environment.SetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL",
                Environment.GetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL") ?? "http://127.0.0.1:18080/");
        }

        public App()
        {
            Home = Directory.CreateTempSubdirectory("macmbox-home").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Console.SetIn(new LineReader(input));
            Console.SetOut(TextWriter.Synchronized(output));
            var previous = NSApplication.SharedApplication;
            thread = new Thread(() => typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
            thread.Start();
            Until(() => NSApplication.SharedApplication != previous && NSApplication.SharedApplication.MainWindow?.ContentViewController is ViewController);
            Controller = (ViewController)NSApplication.SharedApplication.MainWindow.ContentViewController;
        }

        public string Home { get; }

        public string Output => output.ToString();

        public ViewController Controller { get; }

        public void Type(params string[] lines)
        {
            foreach (string line in lines)
                input.Add(line);
        }

        /// <summary>Waits until the output holds the text, and returns the output.</summary>
        public string WaitFor(string text, int seconds = 30)
        {
            Until(() => Output.Contains(text), seconds);
            return Output;
        }

        public static void Until(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>A field or outlet of the ViewController.</summary>
        public T Get<T>(string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var type = typeof(ViewController);
            return (T)(type.GetField(name, flags)?.GetValue(Controller) ?? type.GetProperty(name, flags).GetValue(Controller));
        }

        /// <summary>Signs in through the "IMAP Server" source (row 1) and waits for the folder scan.</summary>
        public void SignIn(string user, string password = "secret")
        {
            Type("row SourceList 1", "click SourceListViewClick", "set Tab1Email " + user, "set Tab1Pass " + password,
                "set Tab1Host 127.0.0.1", "set Tab1Port " + Port, "click Tab1LoginClick");
            if (password == "secret")
                Until(() => Get<NSTextField>("Tab2WaitMessage2").StringValue == "Folder analysis is complete.");
        }

        public void Dispose()
        {
            input.Add("quit");
            thread.Join(TimeSpan.FromSeconds(30));
            Console.SetOut(console);
        }

        sealed class LineReader : TextReader
        {
            readonly BlockingCollection<string> lines;

            public LineReader(BlockingCollection<string> lines) { this.lines = lines; }

            public override string ReadLine() => lines.Take();
        }
    }
}
