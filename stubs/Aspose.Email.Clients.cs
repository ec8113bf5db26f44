// Stand-in for Aspose.Email's IMAP client (a paid library this machine cannot have): only the
// members MacMBoxExport calls, handing the real work on to MailKit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using MailKit;
using MailKit.Search;
using MailKit.Security;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions { Auto }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        public string Name { get; internal set; }

        public int TotalMessageCount { get; internal set; }
    }

    public class ImapMessageInfo
    {
        public string UniqueId { get; internal set; }
    }

    public class ImapPageInfo
    {
        public List<ImapMessageInfo> Items { get; } = new List<ImapMessageInfo>();
    }

    public class ImapClient : IDisposable
    {
        readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        IMailFolder selected;

        /// <summary>
        /// Connects (TLS from the start on 993, STARTTLS where offered elsewhere) and signs in with
        /// the LOGIN command at once, so a bad host or password throws here. A rejected sign-in
        /// throws with the server's answer; a server that does not answer, a TimeoutException.
        /// </summary>
        public ImapClient(string host, int port, string username, string password)
        {
            try
            {
                client.Connect(host, port, SecureSocketOptions.Auto);
                client.AuthenticationMechanisms.Clear();
                client.Authenticate(username, password);
            }
            catch (AuthenticationException e)
            {
                throw new AuthenticationException("NO LOGIN failed. " + e.Message, e);
            }
            catch (Exception e) when ((e as SocketException ?? e.InnerException as SocketException)?.SocketErrorCode == SocketError.TimedOut)
            {
                throw new TimeoutException(e.Message, e);
            }
            CurrentConnection = host + ":" + port;
        }

        public int Timeout { get => client.Timeout; set => client.Timeout = value; }

        /// <summary>
        /// Stored and never read: the connection always uses MailKit's automatic choice, unlike
        /// Aspose's client, which applies this setting to the connection.
        /// </summary>
        public SecurityOptions SecurityOptions { get; set; }

        /// <summary>No OAuth token: the sign-in is by password.</summary>
        public string AccessToken => null;

        public string CurrentConnection { get; }

        public string Delimiter => client.PersonalNamespaces[0].DirectorySeparator.ToString();

        public ImapFolderInfo CurrentFolder => selected == null ? null : new ImapFolderInfo { Name = selected.FullName, TotalMessageCount = selected.Count };

        public List<ImapFolderInfo> ListFolders() =>
            client.GetFolders(client.PersonalNamespaces[0]).Select(f => new ImapFolderInfo { Name = f.FullName }).ToList();

        public void SelectFolder(string folderName)
        {
            selected = client.GetFolder(folderName);
            // Opens the folder read-only, unlike Aspose, whose SelectFolder opens it for reading
            // and writing and which offers ExamineFolder for read-only use.
            selected.Open(FolderAccess.ReadOnly);
        }

        public List<ImapMessageInfo> ListMessages() =>
            selected.Search(SearchQuery.All).Select(uid => new ImapMessageInfo { UniqueId = uid.ToString() }).ToList();

        public MailMessage FetchMessage(string uniqueId) => new MailMessage(selected.GetMessage(UniqueId.Parse(uniqueId)));

        public bool ExistFolder(string folderName)
        {
            try
            {
                client.GetFolder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            int last = folderName.LastIndexOf(Delimiter, StringComparison.Ordinal);
            var parent = last < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : client.GetFolder(folderName.Substring(0, last));
            parent.Create(folderName.Substring(last + 1), true);
        }

        public string AppendMessage(string folderName, MailMessage message) => client.GetFolder(folderName).Append(message.Mime)?.ToString();

        public void Dispose()
        {
            if (client.IsConnected)
                client.Disconnect(true);
            client.Dispose();
        }
    }
}
