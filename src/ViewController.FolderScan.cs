/*
 * Builds the second tab's folder tree from the signed-in IMAP account, using whichever client
 * iLibFlag picks. The whole folder list is read first. Each folder is then opened to read its
 * message count and merged into nodeTree by its path, creating any missing parent nodes on the
 * way. Progress updates and the final refresh are posted to the main thread, and a stop request is
 * checked between folders. The Next button reruns the first tab's step on a background worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Aspose.Email.Clients.Imap;
using Foundation;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Tab2 Folder Scan
        /// <summary>
        /// Lists every folder of the signed-in account (iLibFlag 1: MailBee, 2: Aspose) into
        /// nodeTree, checked, with its message count, until Tab2StopFlag asks to stop. A node's
        /// UpdatedStr is its path joined with '/', its FullName the server's name.
        /// </summary>
        public void FillDataForTab2Tree()
        {
            // Only the total is reset. Nodes already under nodeTree stay, and a folder whose path
            // is found again keeps its node and has its count overwritten.
            iTotalMessages = 0;
            // With Aspose every folder takes the client's single delimiter, while with MailBee
            // each folder carries its own.
            var folders = new List<(string name, string delimiter)>();
            if (iLibFlag == 1)
            {
                foreach (Folder folder in objMailBee.DownloadFolders())
                    folders.Add((folder.Name, folder.Delimiter));
            }
            else
            {
                foreach (ImapFolderInfo folder in imapClient.ListFolders())
                    folders.Add((folder.Name, imapClient.Delimiter));
            }
            foreach (var (fullName, delimiter) in folders)
            {
                // The stop flag is checked once per folder, so a folder already being counted
                // finishes first. After the break, RefreshTab2 still runs and shows the folders
                // found so far.
                if (Tab2StopFlag == 1)
                    break;
                int count = 0;
                try
                {
                    if (iLibFlag == 1)
                    {
                        objMailBee.SelectFolder(fullName);
                        count = objMailBee.MessageCount;
                    }
                    else
                    {
                        imapClient.SelectFolder(fullName);
                        count = imapClient.CurrentFolder.TotalMessageCount;
                    }
                }
                catch (Exception ex)
                {
                    // A folder that cannot be opened, such as a parent that holds no mail, counts 0.
                    string failureError = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + failureError + " in VC.FDFT01");
                }

                // For server name INBOX.Work with delimiter '.', the first pass finds or adds
                // INBOX (path INBOX) and the second adds INBOX.Work (path INBOX/Work). A parent
                // that the server does not list gets no count of its own here.
                Node node = nodeTree;
                string serverName = "";
                foreach (string name in fullName.Split(delimiter))
                {
                    serverName = serverName.Length == 0 ? name : serverName + delimiter + name;
                    string path = node == nodeTree ? name : node.UpdatedStr + "/" + name;
                    // Only direct children are searched, and by path, so the same name under two
                    // parents makes two separate nodes.
                    Node child = node.NodeList.Find(n => n.UpdatedStr == path);
                    if (child == null)
                    {
                        child = new Node { Name = name, FullName = serverName, UpdatedStr = path, root = Tab1SourceEmail, Parent = node, State = 2 };
                        node.NodeList.Add(child);
                    }
                    node = child;
                }
                node.fileCount = count;
                iTotalMessages += count;
                BeginInvokeOnMainThread(() =>
                {
                    Tab2ScanInProgressStatusUpdate();
                });
            }
            BeginInvokeOnMainThread(() =>
            {
                RefreshTab2();
            });
        }

        [Action("Tab2StopButtonClick:")]
        private void Tab2StopButtonClick(NSObject sender)
        {
            // The scan loop reads this at its next folder, and nothing here resets it.
            Tab2StopFlag = 1;
        }

        /// <summary>Once signed in, Next shows the second tab again without a new sign-in or scan.</summary>
        [Action("NextButtonClick:")]
        private void NextButtonClick(NSObject sender)
        {
            BackgroundWorker thread = new BackgroundWorker();
            thread.DoWork += new DoWorkEventHandler(NextButtonClick_Tab1_Thread);
            thread.RunWorkerAsync();
        }
        #endregion
    }
}
