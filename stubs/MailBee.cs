// Stand-in for MailBee.NET's IMAP component (a paid library this machine cannot have): only the
// members MacMBoxExport calls, handing the real work on to MailKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.Mime
{
    public class MailMessage
    {
        readonly byte[] rawData;

        internal MailMessage(byte[] rawData) { this.rawData = rawData; }

        public byte[] GetMessageRawData() => rawData;
    }
}

namespace MailBee.ImapMail
{
    public class Folder
    {
        public string Name { get; internal set; }

        public string Delimiter { get; internal set; }
    }

    public class Imap
    {
        readonly ImapClient client = new ImapClient();
        IMailFolder selected;

        /// <summary>Port 993 is TLS from the start; other ports use STARTTLS where offered.</summary>
        public bool Connect(string serverName, int port)
        {
            client.Connect(serverName, port, SecureSocketOptions.Auto);
            return client.IsConnected;
        }

        /// <summary>Returns false when the server rejects the credentials.</summary>
        public bool Login(string accountName, string password)
        {
            try
            {
                client.Authenticate(accountName, password);
                return true;
            }
            catch (AuthenticationException)
            {
                return false;
            }
        }

        public void Disconnect() => client.Disconnect(true);

        public bool IsConnected => client.IsConnected;

        public List<Folder> DownloadFolders()
        {
            return client.GetFolders(client.PersonalNamespaces[0])
                .Select(f => new Folder { Name = f.FullName, Delimiter = f.DirectorySeparator.ToString() }).ToList();
        }

        public bool SelectFolder(string folderName)
        {
            selected = client.GetFolder(folderName);
            selected.Open(FolderAccess.ReadOnly);
            return true;
        }

        public int MessageCount => selected.Count;

        /// <summary>index is the 1-based sequence number in the selected folder, or a UID.</summary>
        public MailBee.Mime.MailMessage DownloadEntireMessage(long index, bool indexIsUid)
        {
            var message = indexIsUid ? selected.GetMessage(new UniqueId((uint)index)) : selected.GetMessage((int)index - 1);
            using var stream = new MemoryStream();
            message.WriteTo(stream);
            return new MailBee.Mime.MailMessage(stream.ToArray());
        }
    }
}
