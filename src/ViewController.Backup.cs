/*
 * Turns the user's choices into a run of saving mail, folder by folder. StartBackupClick copies
 * each setting it needs from the controls into shared fields on the main thread, then starts a
 * BackgroundWorker: mailbox targets go first to Tab2_IMAPLoginThread, file types straight to
 * bkThreadTab4Next_DoWork. The worker walks inputListFin, pulls each folder's messages lazily
 * through FolderMessages, filters them with CheckMessageSave and hands each one to SaveMessage,
 * which writes a file or calls AppendToDestination. Per-folder lists share the folder's index i,
 * running totals feed the report, StopFlag is checked between messages, and screen updates are
 * posted to the main thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using AppKit;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Foundation;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Start Backup
        /// <summary>
        /// The start-backup button of tabs 2 and 3. Reads the checked folders, export type,
        /// filters, file naming and destination from the view, then saves to files on a worker,
        /// or first signs in to the destination mailbox.
        /// </summary>
        [Action("StartBackupClick:")]
        private void StartBackupClick(NSObject sender)
        {
            // Any failure here, such as a date that does not exist, is logged and the worker is
            // not started.
            try
            {
                // These lists are refilled for each run; emptying them first keeps the folders and
                // counts of an earlier run out of this one.
                inputListFin.Clear();
                inputListFinRoot.Clear();
                TotEMailsPerFolderCountList.Clear();
                GetSelectedItems(nodeTree);
                GetSelectedExportType();
                SubjectFilterFlag = Tab3Check1SubCheck.State == NSCellStateValue.On;
                FromFilterFlag = Tab3Check1FromCheck.State == NSCellStateValue.On;
                ToFilterFlag = Tab3Check1ToCheck.State == NSCellStateValue.On;
                DateRangeFilterFlag = Tab3Check1DateRangeCheck.State == NSCellStateValue.On;
                strSubCtrl = Tab3Check1SubText.StringValue;
                strFromCtrl = Tab3Check1FromText.StringValue;
                strToCtrl = Tab3Check1ToText.StringValue;
                // The month popups are zero-based, so index 0 gives month 1, while year and day
                // come from the item titles. A day the month lacks, such as 31 with February,
                // makes the DateTime constructor throw, and the catch below ends the click before
                // any worker starts.
                filterStartDate = new DateTime(int.Parse(SYear.SelectedItem.Title), (int)SMonth.IndexOfSelectedItem + 1, int.Parse(SDate.SelectedItem.Title));
                filterEndDate = new DateTime(int.Parse(EYear.SelectedItem.Title), (int)EMonth.IndexOfSelectedItem + 1, int.Parse(EDate.SelectedItem.Title));
                SelectedNamingCon = (int)PopupNameCon.IndexOfSelectedItem;
                strDestFilePathTab3 = DestPathField.StringValue;
                // Cleared so that a stop from the previous run does not end this one at once.
                StopFlag = false;
                ThreadInitializaion();
                HideXButton();

                BackgroundWorker worker = new BackgroundWorker();
                // This test relies on the enum order: every member from IMAP onward is a mailbox
                // target and every one before it a file type, so a new file type must be added
                // before IMAP.
                if (iExportType >= (int)ExportOptions.IMAP)
                {
                    // The named services have a fixed host; IMAP takes the typed one.
                    IMAPEmailDest = Tab2Box3EmailEdit.StringValue.Trim();
                    IMAPPassDest = Tab2Box3PassEdit.StringValue;
                    // Only the generic IMAP case below replaces this default with the typed port.
                    IMAPPortDest = Constants.IMAP_PORT;
                    switch ((ExportOptions)iExportType)
                    {
                        case ExportOptions.IMAP:
                            IMAPHostDest = Tab2Box3HostEdit.StringValue.Trim();
                            IMAPPortDest = Tab2Box3PortEdit.StringValue.Trim();
                            break;
                        case ExportOptions.GMAIL:
                        case ExportOptions.G_SUITE:
                            IMAPHostDest = Constants.GMAIL_HOST;
                            break;
                        case ExportOptions.YAHOO:
                            IMAPHostDest = Constants.YAHOO_HOST;
                            break;
                        case ExportOptions.REDIFF:
                            IMAPHostDest = Constants.REDIFF_HOST;
                            break;
                        // OFFICE365 and OUTLOOK are the only members left here, and both use the
                        // same host.
                        default:
                            IMAPHostDest = Constants.OUTLOOK_HOST;
                            break;
                    }
                    Tab2ShowBusyCursor();
                    // Mailbox targets sign in first, so no export worker is attached here.
                    worker.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
                }
                else
                {
                    // File exports need no sign-in: the stop button and the report tab are shown,
                    // then the export worker is attached.
                    ShowStopButton();
                    CallTab4();
                    worker.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                }
                // The worker runs on a background thread, so the click returns at once while
                // saving goes on.
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                string failureError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError + " in VC.SBC01");
            }
        }
        #endregion

        #region Export Worker
        /// <summary>
        /// Saves every message of each checked folder that passes the filters: into files by
        /// export type, or into the destination mailbox. Stop ends it early, and the trial
        /// edition processes only the first 25 items.
        /// </summary>
        private void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The trial edition (any product type but 2 and 3) processes the first 25 items only.
                bool trialLimitReached() => strProductType != "2" && strProductType != "3" && iTotConvertedEmailsCount + iTotFailedEmailsCount >= 25;
                // The sum over the checked folders is the denominator of the progress percentage
                // below.
                int totalMessages = TotEMailsPerFolderCountList.Sum();
                PersonalStorage pst = null;
                string olmFile = null;
                if (iExportType == (int)ExportOptions.PST)
                {
                    // One PST file, named after the source address, receives every folder of the
                    // run and is closed only after the loop.
                    pst = PersonalStorage.Create(UniqueFileName(strDestFilePathTab3, Tab1SourceEmail, ".pst"), FileFormatVersion.Unicode);
                }
                else if (iExportType == (int)ExportOptions.OLM)
                {
                    // The OLM archive holds the folder that its messages are written to first.
                    olmFile = UniqueFileName(strDestFilePathTab3, Tab1SourceEmail, ".olm");
                    // Dropping the four characters of ".olm" gives the working folder, for example
                    // "Out/box.olm" becomes "Out/box", and later paths of this run are built under
                    // it.
                    strDestFilePathTab3 = olmFile.Remove(olmFile.Length - 4);
                }

                // The loop ends after the last folder, at a stop, or once the trial limit is met;
                // the limit is checked again for each message below.
                for (int i = 0; i < inputListFin.Count && !StopFlag && !trialLimitReached(); i++)
                {
                    // One entry per started folder goes into each per-folder list, so index i
                    // addresses this folder in all of them, and their Count later tells how many
                    // folders were started.
                    ConvertedEMailsPerFolderCountList.Add(0);
                    FailedEMailsPerFolderCountList.Add(0);
                    ExportedStatusList.Add("Saving");
                    iFileCountForDispaly = i + 1;
                    string folder = inputListFin[i];
                    // With folder "Inbox/Work" and destination "Out" this is "Out/Inbox/Work"; for
                    // OLM the folder sits inside the archive's account message tree under the
                    // working folder.
                    string folderPath = strDestFilePathTab3 + "/" + (olmFile != null ? "Accounts/" + Tab1SourceEmail + "/com.microsoft.__Messages/" : "") + folder;
                    // The last path segment, "Work" in the example, names the CSV file.
                    string folderName = Path.GetFileName(folderPath);
                    curFolderList.Add(folderPath);
                    MboxrdStorageWriter mbox = null;
                    StreamWriter csv = null;
                    string destFolder = folder;
                    try
                    {
                        switch ((ExportOptions)iExportType)
                        {
                            case ExportOptions.MBOX:
                            case ExportOptions.TB:
                                // Thunderbird keeps a subfolder's mbox file in "<parent>.sbd".
                                string mboxPath = iExportType == (int)ExportOptions.TB ? strDestFilePathTab3 + "/" + folder.Replace("/", ".sbd/") : folderPath;
                                // For "Inbox/Work" a TB export writes "Out/Inbox.sbd/Work" with no
                                // extension and an MBOX export writes "Out/Inbox/Work.mbox"; the
                                // parent directories are created first.
                                Directory.CreateDirectory(Path.GetDirectoryName(mboxPath));
                                mbox = new MboxrdStorageWriter(UniqueFileName(Path.GetDirectoryName(mboxPath), Path.GetFileName(mboxPath), iExportType == (int)ExportOptions.TB ? "" : ".mbox"), false);
                                break;
                            case ExportOptions.CSV:
                                Directory.CreateDirectory(folderPath);
                                csv = new StreamWriter(UniqueFileName(folderPath, folderName, ".csv"));
                                // The header has eight quoted columns, each followed by a comma;
                                // one row per saved message follows it.
                                csv.WriteLine("\"Date\",\"Subject\",\"Body\",\"From\",\"To\",\"Cc\",\"Attachments\",\"Attachment Folder\",");
                                break;
                            case ExportOptions.PST:
                                FolderInfo pstFolder = pst.RootFolder;
                                // Each path segment is looked up under the previous one and added
                                // if missing, so "Inbox/Work" reuses an existing Inbox and creates
                                // Work beneath it.
                                foreach (string name in folder.Split('/'))
                                    pstFolder = pstFolder.GetSubFolder(name) ?? pstFolder.AddSubFolder(name);
                                // SaveMessage finds this PST folder by the index i, so one entry
                                // is added per folder, in folder order.
                                inputListFinPSTFolderInfo.Add(pstFolder);
                                break;
                            default:
                                if (iExportType >= (int)ExportOptions.IMAP)
                                {
                                    // CreateIMAPFolder may rewrite destFolder through ref, and
                                    // messages are appended to that name rather than the tree
                                    // name; a return of 1 sends the folder to the catch below.
                                    if (CreateIMAPFolder(ref destFolder, imapClientDest) == 1)
                                        throw new IOException("Could not create " + folder + " in the destination mailbox.");
                                }
                                else
                                {
                                    Directory.CreateDirectory(folderPath);
                                }
                                break;
                        }

                        // Cleared for each folder, so a skip chosen during one folder ends only
                        // that folder.
                        SkipFile = false;
                        foreach (MailMessage message in FolderMessages(folder))
                        {
                            if (StopFlag || SkipFile || trialLimitReached())
                                break;
                            // Every message read is counted, whether or not the filters keep it,
                            // so progress and naming follow messages read, not messages saved.
                            iCurMsgFilesCount++;
                            // A null subject is passed as empty text to the filter.
                            if (CheckMessageSave(message.From.ToString(), message.To.ToString(), message.Subject ?? "", message.Date))
                            {
                                try
                                {
                                    SaveMessage(message, i, folderPath, destFolder, mbox, csv);
                                    ConvertedEMailsPerFolderCountList[i]++;
                                    iTotConvertedEmailsCount++;
                                }
                                catch (Exception ex)
                                {
                                    // A message that fails is counted and logged, and the folder
                                    // goes on with the next message.
                                    FailedEMailsPerFolderCountList[i]++;
                                    iTotFailedEmailsCount++;
                                    string failureError = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + failureError + " in VC.BT4N02");
                                }
                            }
                            // Progress in percent: 30 read of 120 in all gives 25.0; Math.Max
                            // keeps the divisor at least 1 when the folder counts sum to 0.
                            Progress = 100.0 * iCurMsgFilesCount / Math.Max(1, totalMessages);
                            // AppKit controls must be updated on the main thread, so the status
                            // and the bar are posted there without waiting.
                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                                UpdateProgressBar();
                            });
                        }
                        // A stop inside the folder marks it Aborted; a break for SkipFile or the
                        // trial limit still marks it Completed.
                        ExportedStatusList[i] = StopFlag ? "Aborted" : "Completed";
                    }
                    catch (Exception ex)
                    {
                        // A folder that cannot be read or written is skipped; the run goes on.
                        ExportedStatusList[i] = "Skipped";
                        iTotFoldersSkippedCount++;
                        string failureError = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + failureError + " in VC.BT4N01");
                    }
                    // The writers are closed after every folder, finished or skipped, so each MBOX
                    // or CSV file is flushed before the next folder opens its own.
                    mbox?.Dispose();
                    csv?.Dispose();
                    // The report entry for folder i is written through a handler of the worker's
                    // shape, with the index wrapped in a ThreadParam.
                    UpdateLog(this, new DoWorkEventArgs(new ThreadParam { index = i }));
                }
                // Folders that a stop or the trial limit left out count as skipped.
                iTotFoldersSkippedCount += inputListFin.Count - ConvertedEMailsPerFolderCountList.Count;
                pst?.Dispose();
                // The OLM archive is built from the working folder only once all messages are in
                // it.
                if (olmFile != null)
                    CreateOLMFile(strDestFilePathTab3, olmFile);
                BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
            }
            catch (Exception ex)
            {
                string failureError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError + " in VC.BT4N03");
                // A failure outside the per-folder handling ends the run through the error path
                // instead of the normal completion.
                BeginInvokeOnMainThread(() =>
                {
                    OnExportCompleteInCaseOfError();
                });
            }
        }

        /// <summary>The messages of a folder of the tree, fetched through the client that signed in.</summary>
        IEnumerable<MailMessage> FolderMessages(string folder)
        {
            // The tree label is mapped to the server's folder name before selecting; the result is
            // null when no node of nodeTree carries that label.
            string serverName = FolderServerName(nodeTree, folder);
            // Messages are yielded one at a time, so each is downloaded only when the export loop
            // asks for it, and a break in that loop stops further downloads.
            if (iLibFlag == 1)
            {
                objMailBee.SelectFolder(serverName);
                // This client numbers messages from 1 to MessageCount, and each raw message is
                // parsed into a MailMessage.
                for (int n = 1; n <= objMailBee.MessageCount; n++)
                    yield return MailMessage.Load(new MemoryStream(objMailBee.DownloadEntireMessage(n, false).GetMessageRawData()));
            }
            else
            {
                imapClient.SelectFolder(serverName);
                // The other client lists the folder first, then fetches each message by its unique
                // id.
                foreach (ImapMessageInfo info in imapClient.ListMessages())
                    yield return imapClient.FetchMessage(info.UniqueId);
            }
        }

        static string FolderServerName(Node node, string folder)
        {
            // Depth first from node: the first node whose UpdatedStr equals folder gives its
            // FullName; a branch with no match yields null and the search moves on to the next
            // child.
            return node.UpdatedStr == folder ? node.FullName : node.leaf.Select(n => FolderServerName(n, folder)).FirstOrDefault(name => name != null);
        }

        /// <summary>Saves one message of folder i in the chosen export type.</summary>
        void SaveMessage(MailMessage message, int i, string folderPath, string destFolder, MboxrdStorageWriter mbox, StreamWriter csv)
        {
            // This must happen before the MAPI conversion on the next line, whose result is what
            // the PST receives.
            if (iExportType == (int)ExportOptions.PST)
                message.BodyEncoding = Encoding.UTF8;
            // The MAPI copy is built for every type, since the name and the TXT and CSV text are
            // taken from it.
            MapiMessage mapiMessage = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
            // The running count of messages read goes into the name, the same number the OLM file
            // name uses below.
            string name = GetSavingName(mapiMessage, message, iCurMsgFilesCount);
            switch ((ExportOptions)iExportType)
            {
                case ExportOptions.EML:
                    message.Save(UniqueFileName(folderPath, name, ".eml"), SaveOptions.DefaultEml);
                    break;
                case ExportOptions.EMLX:
                    message.Save(UniqueFileName(folderPath, name, ".emlx"), SaveOptions.DefaultEmlx);
                    break;
                case ExportOptions.MSG:
                    mapiMessage.Save(UniqueFileName(folderPath, name, ".msg"));
                    break;
                case ExportOptions.HTML:
                    message.Save(UniqueFileName(folderPath, name, ".html"), SaveOptions.DefaultHtml);
                    break;
                case ExportOptions.MHT:
                    message.Save(UniqueFileName(folderPath, name, ".mht"), SaveOptions.DefaultMhtml);
                    break;
                case ExportOptions.DOC:
                    // Word opens a web archive saved with the .doc extension.
                    message.Save(UniqueFileName(folderPath, name, ".doc"), SaveOptions.DefaultMhtml);
                    break;
                case ExportOptions.TXT:
                    // Header lines are joined with "\n" and followed by a blank line, then the
                    // plain body of the MAPI copy.
                    File.WriteAllText(UniqueFileName(folderPath, name, ".txt"), "From: " + message.From + "\nTo: " + message.To + "\nCc: " + message.CC
                        + "\nDate: " + message.Date + "\nSubject: " + message.Subject + "\n\n" + mapiMessage.Body);
                    break;
                case ExportOptions.MBOX:
                case ExportOptions.TB:
                    // The writer opened for this folder before its message loop receives the
                    // message.
                    mbox.WriteMessage(message);
                    break;
                case ExportOptions.CSV:
                    csv.WriteLine(GetCSVStringFromEmail(mapiMessage, message, folderPath));
                    break;
                case ExportOptions.PST:
                    inputListFinPSTFolderInfo[i].AddMessage(mapiMessage);
                    break;
                case ExportOptions.OLM:
                    Directory.CreateDirectory(folderPath);
                    // Each message becomes its own XML file named by the running count in five
                    // digits, for example 7 gives "message_00007.xml".
                    CreateXMLFile(message, mapiMessage, folderPath + "/message_" + iCurMsgFilesCount.ToString("D5") + ".xml", folderPath);
                    break;
                default:
                    // Every member from IMAP onward reaches this default and goes to the
                    // destination mailbox.
                    AppendToDestination(message, destFolder);
                    break;
            }
        }

        /// <summary>
        /// Copies a message into the destination mailbox. On failure the user chooses: Abort
        /// skips the rest of the folder, Retry signs in again and tries once more, Ignore goes on.
        /// </summary>
        void AppendToDestination(MailMessage message, string destFolder)
        {
            try
            {
                imapClientDest.AppendMessage(destFolder, message);
            }
            catch (Exception ex)
            {
                string failureError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError + " in VC.ATD01");
                // Preset to 1, so the original exception is rethrown unless IMAPAppendAlert leaves
                // 0.
                IMAPAppendAlertReturnFlag = 1;
                // InvokeOnMainThread waits until the alert returns, so the flag is read only after
                // the user's choice.
                InvokeOnMainThread(() =>
                {
                    IMAPAppendAlert();
                });
                // Rethrowing makes the caller in the export loop count the message as failed.
                if (IMAPAppendAlertReturnFlag != 0)
                    throw;
                // The second try has no catch of its own; if it fails too, the caller counts the
                // message as failed.
                imapClientDest.AppendMessage(destFolder, message);
            }
        }

        /// <summary>folder/name + extension, numbered " (1)", " (2)", ... when that file exists.</summary>
        static string UniqueFileName(string folder, string name, string extension)
        {
            // For "Out", "Inbox", ".csv" with "Out/Inbox.csv" and "Out/Inbox (1).csv" present, the
            // result is "Out/Inbox (2).csv"; an empty extension gives the bare names that TB uses.
            string path = folder + "/" + name + extension;
            for (int n = 1; File.Exists(path); n++)
                path = folder + "/" + name + " (" + n + ")" + extension;
            return path;
        }
        #endregion
    }
}
