using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class CopyTests
    {
        /// <summary>Signs in to bob's mailbox, the destination, emptied.</summary>
        static ImapClient EmptyDestination()
        {
            var client = new ImapClient();
            client.Connect("127.0.0.1", int.Parse(App.Port), SecureSocketOptions.None);
            client.Authenticate("bob", "secret");
            foreach (var folder in client.GetFolders(client.PersonalNamespaces[0]).Where(f => f.FullName != "INBOX").OrderByDescending(f => f.FullName.Length))
                folder.Delete();
            client.Inbox.Open(FolderAccess.ReadWrite);
            foreach (var uid in client.Inbox.Search(SearchQuery.All))
                client.Inbox.AddFlags(uid, MessageFlags.Deleted, true);
            client.Inbox.Expunge();
            return client;
        }

        static void Copy(App app, string password)
        {
            app.SignIn("alice");
            app.Type("pick Tab2Combo IMAP", "click PopupExportTypeClick", "set Tab2Box3EmailEdit bob", "set Tab2Box3PassEdit " + password,
                "set Tab2Box3HostEdit 127.0.0.1", "set Tab2Box3PortEdit " + App.Port, "click StartBackupClick");
        }

        [Fact]
        public void CopiesTheCheckedFoldersToAnotherMailbox()
        {
            using var destination = EmptyDestination();
            using var app = new App();
            Copy(app, "secret");
            app.WaitFor("alert: Conversion Complete");

            var counts = destination.GetFolders(destination.PersonalNamespaces[0]).ToDictionary(f => f.FullName, f => { f.Open(FolderAccess.ReadOnly); return f.Count; });
            Assert.Equal(3, counts["INBOX"]);
            Assert.Equal(2, counts["Work"]);
            Assert.Equal(2, counts["Work.Projects"]);
            Assert.Equal(1, counts["Archive"]);
            var projects = destination.GetFolder("Work.Projects");
            projects.Open(FolderAccess.ReadOnly);
            Assert.Contains("Design document", projects.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject));
        }

        [Fact]
        public void AWrongDestinationPasswordShowsTheLoginAlertAndCopiesNothing()
        {
            using var destination = EmptyDestination();
            using var app = new App();
            Copy(app, "wrong");
            app.WaitFor("alert: Authentication failed\n  Email or password is wrong.");
            app.Type("show Tab2WaitMessage2", "show TabView");
            string output = app.WaitFor("TabView:");
            Assert.Contains("Tab2WaitMessage2: \"Unable to connect.\"", output);
            Assert.Contains("TabView: tab 1", output);
            Assert.Equal(new[] { "INBOX" }, destination.GetFolders(destination.PersonalNamespaces[0]).Select(f => f.FullName));
            destination.Inbox.Open(FolderAccess.ReadOnly);
            Assert.Equal(0, destination.Inbox.Count);
        }
    }
}
