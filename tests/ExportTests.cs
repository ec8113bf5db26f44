using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ExportTests
    {
        /// <summary>Signs in, picks the type and destination, sets the options and starts the backup.</summary>
        static string Export(App app, string user, string type, string destination, params string[] options)
        {
            app.SignIn(user);
            app.Type("pick Tab2Combo " + type, "click PopupExportTypeClick");
            if (destination != null)
                app.Type("choose " + Directory.CreateDirectory(destination).FullName, "click BrowseButtonClick");
            app.Type(options);
            app.Type("click StartBackupClick");
            app.WaitFor("alert: Conversion");
            app.Type("show Tab4Table");
            return app.WaitFor("Tab4Table:");
        }

        [Theory]
        [InlineData("EML", true)]
        [InlineData("EMLX", true)]
        [InlineData("MSG", true)]
        [InlineData("MBOX", true)]
        [InlineData("HTML", false)]
        [InlineData("MHT", true)]
        [InlineData("CSV", true)]
        [InlineData("PST", true)]
        [InlineData("Thunderbird", true)]
        [InlineData("OLM", true)]
        [InlineData("DOC", true)]
        [InlineData("TXT", false)]
        public void ExportsTheCheckedFoldersToEachFileType(string type, bool keepsAttachments)
        {
            using var app = new App();
            string destination = app.Home + "/backup";
            if (type == "Thunderbird")
                destination = Directory.CreateDirectory(app.Home + "/Library/Thunderbird/Profiles/test.default").FullName + "/Mail/Local Folders";
            string output = Export(app, "alice", type, type == "Thunderbird" ? null : destination);

            Assert.Contains("alice/Work/Projects | 2 | 2 | 0 | Completed", output);
            var messages = ReadBack(type, destination);
            Assert.Equal(8, messages.Count);
            Assert.Contains(messages, m => m.Subject == "Quarterly report");
            var design = Assert.Single(messages, m => m.Subject == "Design document");
            Assert.Equal(keepsAttachments, design.Attachments.Contains("design.txt"));
        }

        [Theory]
        [InlineData("OLM", "Re: \"Final\" plan")]
        [InlineData("CSV", "Re: Final plan")]
        public void AQuotedSubjectANonAsciiNameAndAnInlineImageKeepTheirPlace(string type, string subject)
        {
            using var app = new App();
            Export(app, "dora", type, app.Home + "/backup");
            var messages = ReadBack(type, app.Home + "/backup");
            Assert.Contains(messages, m => m.Subject == subject && m.Attachments.SequenceEqual(new[] { "Résumé.txt" }));
            Assert.Contains(messages, m => m.Subject == "Newsletter" && m.Attachments.SequenceEqual(new[] { "logo.png" }));
        }

        [Theory]
        [InlineData(new[] { "check Tab3Check1SubCheck on", "set Tab3Check1SubText REPORT" }, new[] { "Quarterly report" })]
        [InlineData(new[] { "check Tab3Check1DateRangeCheck on", "pick SDate 1", "pick SMonth Jan", "pick SYear 2025", "pick EDate 31", "pick EMonth Mar", "pick EYear 2025" },
            new[] { "Project kickoff", "Quarterly report", "Lunch on Friday" })]
        public void AFilterKeepsOnlyTheMatchingMessages(string[] filter, string[] subjects)
        {
            using var app = new App();
            Export(app, "alice", "EML", app.Home + "/backup", filter);
            Assert.Equal(subjects.OrderBy(s => s), ReadBack("EML", app.Home + "/backup").Select(m => m.Subject).OrderBy(s => s));
        }

        [Fact]
        public void TheTrialEditionSavesOnlyTheFirst25Items()
        {
            using var app = new App();
            string output = Export(app, "bulk", "EML", app.Home + "/backup");
            Assert.Contains("alert: Trial version", output);
            Assert.Contains("bulk/INBOX | 30 | 25 | 0 | Completed", output);
            Assert.Equal(25, Directory.GetFiles(app.Home + "/backup/INBOX").Length);

            // A second run in the same session counts from 0 again.
            app.Type("choose " + Directory.CreateDirectory(app.Home + "/again").FullName, "click BrowseButtonClick", "click StartBackupClick");
            App.Until(() => Regex.Matches(app.Output, "alert: Conversion").Count == 2);
            app.Type("show Tab4FileCount");
            Assert.Contains("Tab4FileCount: \"25\"", app.WaitFor("Tab4FileCount:"));
        }

        [Fact]
        public void StopEndsTheRunWithTheAbortedTexts()
        {
            using var app = new App();
            app.SignIn("bulk");
            app.Type("pick Tab2Combo EML", "click PopupExportTypeClick", "choose " + app.Home, "click BrowseButtonClick",
                "click StartBackupClick", "click StopButtonClick");
            string output = app.WaitFor("alert: Conversion Aborted\n  Email erasing is aborted.");
            Assert.Contains("alert: Abort\n  Are you sure, you want to stop ?", output);
            App.Until(() => File.ReadAllText(app.Home + "/Desktop/TalsaTix/MacMBoxExport/SavingLog.txt").Contains("Email erasing aborted."));
        }

        /// <summary>The subject and attachment names of every message written under the folder.</summary>
        static List<(string Subject, string[] Attachments)> ReadBack(string type, string folder)
        {
            string[] Files(string pattern) => Directory.GetFiles(folder, pattern, SearchOption.AllDirectories);
            (string, string[]) Mime(MimeMessage m) => (m.Subject, m.Attachments.Select(a => ((MimePart)a).FileName).ToArray());
            (string, string[]) Msg(Stream s) { var m = new MsgReader.Outlook.Storage.Message(s); return (m.Subject, m.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().Select(a => a.FileName).ToArray()); }
            switch (type)
            {
                case "EML":
                case "MHT":
                case "DOC":
                    return Files("*." + type.ToLowerInvariant()).Select(f => Mime(MimeMessage.Load(f))).ToList();
                case "EMLX":
                    return Files("*.emlx").Select(f =>
                    {
                        byte[] bytes = File.ReadAllBytes(f);
                        int newline = Array.IndexOf(bytes, (byte)'\n');
                        return Mime(MimeMessage.Load(new MemoryStream(bytes, newline + 1, int.Parse(Encoding.ASCII.GetString(bytes, 0, newline)))));
                    }).ToList();
                case "MSG":
                    return Files("*.msg").Select(f => Msg(File.OpenRead(f))).ToList();
                case "MBOX":
                case "Thunderbird":
                    return Files(type == "MBOX" ? "*.mbox" : "*").SelectMany(f =>
                    {
                        var parser = new MimeParser(File.OpenRead(f), MimeFormat.Mbox);
                        var read = new List<(string, string[])>();
                        while (!parser.IsEndOfStream)
                            read.Add(Mime(parser.ParseMessage()));
                        return read;
                    }).ToList();
                case "HTML":
                    return Files("*.html").Select(f => (Regex.Match(File.ReadAllText(f), "<title>(.*)</title>").Groups[1].Value, new string[0])).ToList();
                case "TXT":
                    return Files("*.txt").Select(f => (Regex.Match(File.ReadAllText(f), "\nSubject: (.*)\n").Groups[1].Value, new string[0])).ToList();
                case "CSV":
                    return Files("*.csv").SelectMany(f => CsvRows(File.ReadAllText(f)).Skip(1).Select(row =>
                        (row[1], row[6].Split("; ", StringSplitOptions.RemoveEmptyEntries).Where(a => File.Exists(Path.GetDirectoryName(f) + "/" + a)).ToArray()))).ToList();
                case "PST":
                    return ZipFile.OpenRead(Files("*.pst").Single()).Entries.Where(e => e.Name.EndsWith(".msg")).Select(e =>
                    {
                        var copy = new MemoryStream();
                        e.Open().CopyTo(copy);
                        return Msg(copy);
                    }).ToList();
                default:
                    var olm = ZipFile.OpenRead(Files("*.olm").Single());
                    return olm.Entries.Where(e => e.Name.EndsWith(".xml")).Select(e =>
                    {
                        var email = XDocument.Load(e.Open()).Root.Element("email");
                        foreach (string time in new[] { "OPFMessageCopySentTime", "OPFMessageCopyReceivedTime", "OPFMessageCopyModDate" })
                            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d$", (string)email.Element(time));
                        // An attachment counts where its URL names a file of the archive, of the size given.
                        var attachments = email.Descendants("messageAttachment")
                            .Where(a => olm.GetEntry((string)a.Attribute("OPFAttachmentURL"))?.Length == (long)a.Attribute("OPFAttachmentContentFileSize"))
                            .Select(a => (string)a.Attribute("OPFAttachmentName"));
                        return ((string)email.Element("OPFMessageCopySubject"), attachments.ToArray());
                    }).ToList();
            }
        }

        /// <summary>The fields of each CSV record: quoted, with no doubled quotes inside.</summary>
        static IEnumerable<string[]> CsvRows(string text)
        {
            return Regex.Matches(text, "((\"[^\"]*\",)+)\r?\n").Select(row => Regex.Matches(row.Groups[1].Value, "\"([^\"]*)\",").Select(f => f.Groups[1].Value).ToArray());
        }
    }
}
