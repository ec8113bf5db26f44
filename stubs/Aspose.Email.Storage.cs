// Stand-in for Aspose.Email's mail stores (a paid library this machine cannot have): only the
// members MacMBoxExport calls. The mbox writer writes real mboxrd files. PersonalStorage is a
// plain stand-in: no served package writes Outlook's PST format, so its ".pst" file is a ZIP
// archive holding each message as an Outlook .msg file (MsgKit) under its folder's path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        readonly StreamWriter writer;

        public MboxrdStorageWriter(string filePath, bool leaveOpen)
        {
            writer = new StreamWriter(File.Create(filePath), Encoding.Latin1) { NewLine = "\n" };
        }

        /// <summary>A "From " line starts each message; a '>' is added before any line matching "^>*From ".</summary>
        public void WriteMessage(MailMessage message)
        {
            writer.WriteLine("From MAILER-DAEMON " + message.Mime.Date.UtcDateTime.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture));
            foreach (string line in Encoding.Latin1.GetString(message.ToBytes(NewLineFormat.Unix)).TrimEnd('\n').Split('\n'))
                writer.WriteLine(Regex.IsMatch(line, "^>*From ") ? ">" + line : line);
            writer.WriteLine();
        }

        public void Dispose() => writer.Dispose();
    }
}

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        readonly ZipArchive archive;

        PersonalStorage(string fileName)
        {
            archive = ZipFile.Open(fileName, ZipArchiveMode.Create);
            RootFolder = new FolderInfo(this, "");
        }

        public static PersonalStorage Create(string fileName, FileFormatVersion version) => new PersonalStorage(fileName);

        public FolderInfo RootFolder { get; }

        internal void Add(string entryName, MapiMessage message)
        {
            using var msg = new MemoryStream();
            if (message != null)
                message.Save(msg);
            lock (archive)
            {
                using var entry = archive.CreateEntry(entryName).Open();
                msg.WriteTo(entry);
            }
        }

        public void Dispose() => archive.Dispose();
    }

    public class FolderInfo
    {
        readonly PersonalStorage storage;
        readonly string path;
        readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        int count;

        internal FolderInfo(PersonalStorage storage, string path) { this.storage = storage; this.path = path; }

        public string DisplayName => Path.GetFileName(path.TrimEnd('/'));

        public FolderInfo AddSubFolder(string name)
        {
            var folder = new FolderInfo(storage, path + name + "/");
            storage.Add(folder.path, null);
            subFolders.Add(folder);
            return folder;
        }

        public FolderInfo GetSubFolder(string name) => subFolders.FirstOrDefault(f => f.DisplayName == name);

        /// <summary>Returns the entry's name, which stands for the message's entry id.</summary>
        public string AddMessage(MapiMessage message)
        {
            string entryName = path + (System.Threading.Interlocked.Increment(ref count)).ToString("D5") + ".msg";
            storage.Add(entryName, message);
            return entryName;
        }
    }
}
