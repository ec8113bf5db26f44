/*
 * Drives sign-in through the App harness by typing text commands that pick a provider row, fill
 * fields and click controls, then waits for printed output or reads field values. Each test owns
 * its App in a using block, so it is disposed when the test ends. The cases cover a folder scan, a
 * wrong password, a missing address, host fallback with its log entry, the help link handed to the
 * system opener, and the host, port and address a provider row sets.
 */
using System;
using System.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignsInToAnImapServerAndScansItsFolders()
        {
            using var app = new App();
            app.SignIn("alice");

            app.Type("show Tab1ConnectionStatusText", "show Tab2OutlineView", "show TabView");
            string output = app.WaitFor("TabView:");
            Assert.Contains("Tab1ConnectionStatusText: \"Connected\"", output);
            Assert.Contains("0: [ ] alice (0)", output);
            Assert.Contains("[x] INBOX (3)", output);
            Assert.Contains("[x] Archive (1)", output);
            // Leading spaces show nesting, so Projects sits under Work, which sits under Archive.
            Assert.Contains("  [x] Work (2)", output);
            Assert.Contains("    [x] Projects (2)", output);
            Assert.Contains("TabView: tab 1", output);

            // Once signed in, Next shows the folders again without a new sign-in.
            app.Type("click SelectEmailBackUpClick", "click NextButtonClick", "wait 1", "show TabView");
            // The expected text holds the tab line twice in a row, so the show typed after Next
            // must still report tab 1.
            app.WaitFor("TabView: tab 1\nTabView: tab 1");
        }

        [Fact]
        public void AWrongPasswordShowsTheLoginAlert()
        {
            using var app = new App();
            app.SignIn("alice", "wrong");
            app.WaitFor("alert: Authentication failed\n  Email or password is wrong.");
            app.Type("show Tab1ConnectionStatusText");
            app.WaitFor("Tab1ConnectionStatusText: \"Unable to connect.\"");
        }

        [Fact]
        public void AnEmptyAddressShowsEmailIsMissing()
        {
            using var app = new App();
            // Row 1 is the plain IMAP Server entry, and no Tab1Email is set, so login is clicked
            // with an empty address.
            app.Type("row SourceList 1", "click SourceListViewClick", "click Tab1LoginClick");
            app.WaitFor("alert: Email is missing");
        }

        [Fact]
        public void AFailedFirstHostFallsBackThroughTheProvidersHosts()
        {
            using var app = new App();
            // Horde Webmail tries mail.example.com, then example.com, then the address's domain.
            app.Type("row SourceList 32", "click SourceListViewClick", "set Tab1Email someone@example.com", "set Tab1Pass x", "click Tab1LoginClick");
            app.WaitFor("alert: Authentication failed\n  Error in authenticating.");
            // The failure is also written to ErrorLog.txt under the home Desktop folder, tagged
            // with the location it came from.
            Assert.Contains(" in VC.T1NT_L01009", File.ReadAllText(app.Home + "/Desktop/TalsaTix/MacMBoxExport/ErrorLog.txt"));
        }

        [Fact]
        public void HelpOpensTheProvidersPageThroughTheSystem()
        {
            using var app = new App();
            string opened = app.Home + "/opened.txt";
            // A fake xdg-open script writes its first argument to opened.txt; putting Home first
            // on PATH makes it win over the real opener.
            File.WriteAllText(app.Home + "/xdg-open", "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            File.SetUnixFileMode(app.Home + "/xdg-open", UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", app.Home + ":" + path);
            try
            {
                app.Type("row SourceList 77", "click SourceListViewClick", "click Tab1Help1Click");
                // The shell redirect creates the file before echo writes to it, so the wait also
                // needs a non-empty length.
                App.Until(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0);
                // echo adds a trailing newline, so the expected link ends with one.
                Assert.Equal(Constants.YAHOO_HELP_LINK + "\n", File.ReadAllText(opened));
            }
            finally
            {
                // PATH is process-wide, so it is restored even when an assertion fails, keeping
                // other tests off the fake opener.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Theory]
        [InlineData(29, "someone", Constants.GMAIL_HOST, "someone@gmail.com")]
        [InlineData(15, "someone@example.com", "mail.example.com", "someone@example.com")]
        [InlineData(76, "someone", Constants.WINDSTREAM_HOST, "someone@windstream.net")]
        public void AProviderMapsToItsHostPortAndDomain(int row, string email, string host, string fullEmail)
        {
            using var app = new App();
            app.Type("row SourceList " + row, "click SourceListViewClick", "set Tab1Email " + email, "set Tab1Pass x", "click Tab1LoginClick",
                "show Tab1ConnectionStatusText");
            app.WaitFor("Tab1ConnectionStatusText: \"Connecting. Please wait...\"");
            Assert.Equal(host, app.Get<string>("Tab1SourceHost"));
            Assert.Equal("993", app.Get<string>("Tab1SourcePort"));
            Assert.Equal(fullEmail, app.Get<string>("Tab1SourceEmail"));
        }
    }
}
