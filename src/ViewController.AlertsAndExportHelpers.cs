/*
 * Provides shared ViewController helpers for the export flow. It maps the chosen format title to
 * and from the iExportType code, shows and hides progress indicators and the window's close
 * button, resets per-run counters and lists, and shows modal alerts for connection and login
 * failures. Tab2_IMAPLoginThread runs on a BackgroundWorker and calls Tab2IMAP_Login to build
 * imapClientDest. It posts every UI change back with BeginInvokeOnMainThread and, on success,
 * starts a second worker for the tab 4 work. CreateIMAPFolder builds a slash-separated folder path
 * one level at a time on an IMAP server. Many methods catch their own exceptions and log them with
 * a short location tag rather than rethrowing.
 */
using System;
using AppKit;
using Foundation;
using MailBee.Mime;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading;
using System.ComponentModel;
using System.IO;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Mime;
using System.Linq;
using Aspose.Email.Mapi;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Catch exception or termination or Quit 


        /// <summary>
        /// Winds down a run that ended in error. It restores the close button, releases both IMAP
        /// clients, shows the report state and asks the user whether to open the saving log. The
        /// outer try means a failure in any UI step is only logged, so the caller never sees an
        /// exception.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                // The close button is shown again first, so the window can still be closed if a
                // later step throws.
                ShowXButton();
                // Each client is disposed in its own try. If the first client was never created or
                // its Dispose throws, the second is still disposed, and the report UI below is
                // still shown.
                try
                {
                    imapClient.Dispose();
                }
                catch (Exception ex)
                {
                    string strr = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strr + " in OECICOE0101");
                }
                try
                {
                    imapClientDest.Dispose();
                }
                catch (Exception ex)
                {
                    string strr = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strr + " in OECICOE0102");
                }
                // The stop button is relabelled so that it now acts as the entry to the report.
                StopButton.Title = "Show Report";

                // The bar is set to full even though the run stopped early, which marks the run as
                // over.
                Tab4ProgressBar.DoubleValue = 100;
                NSAlert abortedAlert = new NSAlert()
                {
                    InformativeText = "Email erasing is not complete due to some error.",
                    AlertStyle = NSAlertStyle.Informational,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted"

                };
                abortedAlert.AddButton("Ok");
                abortedAlert.AddButton("Cancel");
                // RunModal blocks until the user picks a button: 1000 is the first button added
                // ("Ok") and 1001 is the second ("Cancel").
                var abortedResponse = abortedAlert.RunModal();

                // A product type of "1" gets an extra notice after the aborted alert closes,
                // whichever button was pressed.
                if (strProductType == "1")
                {
                    NSAlert ErrorAlert = new NSAlert()
                    {
                        InformativeText = "This will erase first 25 items in trial edition. Purchase licensed edition for erasing all data.",
                        AlertStyle = NSAlertStyle.Informational,
                        Icon = NSImage.ImageNamed("NSInfo"),
                        MessageText = "Trial version"
                    };
                    ErrorAlert.RunModal();
                }
                // Only "Ok" opens the log. "Cancel" simply leaves the report state in place.
                if (abortedResponse == 1000)
                {
                    // The log path is built from the user's desktop folder, a fixed subfolder and
                    // Constants.PRODUCTNAMEDIR, ending in SavingLog.txt.
                    string LogDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    LogDir += ("/TalsaTix" + "/" + Constants.PRODUCTNAMEDIR + "/" + "SavingLog.txt");
                    try
                    {
                        // UseShellExecute hands the file path to the system, so it opens in
                        // whatever app is registered for text files. If that fails, the error is
                        // only logged.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(LogDir) { UseShellExecute = true });
                    }
                    catch(Exception ex)
                    {
                        String err = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + err + " in OECICOE01");
                    }
                }
            }
            catch(Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in OECICOE02");
            }
        }


        #endregion

        #region Selected Export Type


        /// <summary>
        /// Reads the title of the item chosen in Tab2Combo and stores the matching ExportOptions
        /// value in iExportType. A title that matches no case leaves iExportType unchanged. This
        /// method has no try, so a combo with no selected item throws to the caller.
        /// </summary>
        public void GetSelectedExportType()
        {
            string SelectedExportType = this.Tab2Combo.SelectedItem.Title;
            switch (SelectedExportType)
            {
                case "MBOX":
                    iExportType = (int)ExportOptions.MBOX;
                    break;
                case "CSV":
                    iExportType = (int)ExportOptions.CSV;
                    break;
                case "PST":
                    iExportType = (int)ExportOptions.PST;
                    break;
                case "EMLX":
                    iExportType = (int)ExportOptions.EMLX;
                    break;
                case "MSG":
                    iExportType = (int)ExportOptions.MSG;
                    break;
                case "HTML":
                    iExportType = (int)ExportOptions.HTML;
                    break;
                case "MHT":
                    iExportType = (int)ExportOptions.MHT;
                    break;
                case "Thunderbird":
                    iExportType = (int)ExportOptions.TB;
                    break;
                case "OLM":
                    iExportType = (int)ExportOptions.OLM;
                    break;
                case "DOC":
                    iExportType = (int)ExportOptions.DOC;
                    break;
                case "TXT":
                    iExportType = (int)ExportOptions.TXT;
                    break;
                case "PDF":
                    iExportType = (int)ExportOptions.PDF;
                    break;
                case "G Suite":
                    iExportType = (int)ExportOptions.G_SUITE;
                    break;
                case "IMAP":
                    iExportType = (int)ExportOptions.IMAP;
                    break;
                case "Gmail":
                    iExportType = (int)ExportOptions.GMAIL;
                    break;
                case "Office365":
                    iExportType = (int)ExportOptions.OFFICE365;
                    break;
                case "Outlook":
                    iExportType = (int)ExportOptions.OUTLOOK;
                    break;
                case "Rediffmail":
                    iExportType = (int)ExportOptions.REDIFF;
                    break;
                case "Yahoo":
                    iExportType = (int)ExportOptions.YAHOO;
                    break;
                case "EML":
                    iExportType = (int)ExportOptions.EML;
                    break;
            }
        }

		/// <summary>
		/// Does the reverse of GetExportTypeString's partner method: it turns an ExportOptions code
		/// back into the same combo title that GetSelectedExportType matches. So for these twenty
		/// formats, a title becomes a code and the code becomes the same title again.
		/// </summary>
		public string GetExportTypeString(int ExportType)
		{
			// Any code without a case returns this single space, not null or an empty string.
			// Callers that test for an empty result will not detect an unknown code.
			string SelectedExportType = " ";
			switch (ExportType)
			{
				case (int)ExportOptions.MBOX:
					SelectedExportType = "MBOX";
					break;
				case (int)ExportOptions.CSV:
					SelectedExportType = "CSV";
					break;
				case (int)ExportOptions.PST:
					SelectedExportType = "PST";
					break;
				case (int)ExportOptions.EMLX:
					SelectedExportType = "EMLX";
					break;
				case (int)ExportOptions.MSG:
					SelectedExportType = "MSG";
					break;
				case (int)ExportOptions.HTML:
					SelectedExportType = "HTML";
					break;
				case (int)ExportOptions.MHT:
					SelectedExportType = "MHT";
					break;
				case (int)ExportOptions.TB:
					SelectedExportType = "Thunderbird";
					break;
				case (int)ExportOptions.OLM:
					SelectedExportType = "OLM";
					break;
				case (int)ExportOptions.DOC:
					SelectedExportType = "DOC";
					break;
				case (int)ExportOptions.TXT:
					SelectedExportType = "TXT";
					break;
				case (int)ExportOptions.PDF:
					SelectedExportType = "PDF";
					break;
				case (int)ExportOptions.G_SUITE:
					SelectedExportType = "G Suite";
					break;
				case (int)ExportOptions.IMAP:
					SelectedExportType = "IMAP";
					break;
				case (int)ExportOptions.GMAIL:
					SelectedExportType = "Gmail";
					break;
				case (int)ExportOptions.OFFICE365:
					SelectedExportType = "Office365";
					break;
				case (int)ExportOptions.OUTLOOK:
					SelectedExportType = "Outlook";
					break;
				case (int)ExportOptions.REDIFF:
					SelectedExportType = "Rediffmail";
					break;
				case (int)ExportOptions.YAHOO:
					SelectedExportType = "Yahoo";
					break;
				case (int)ExportOptions.EML:
					SelectedExportType = "EML";
					break;
			}
			return SelectedExportType;
		}
        #endregion

        #region Wheels


        /// <summary>
        /// Shows the tab 2 spinner and starts it. Tab2StopBusyCursor and StopTab2ProgressBar only
        /// stop the animation and leave the control visible.
        /// </summary>
        public void Tab2ShowBusyCursor()
        {
            this.Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
        }
        public void Tab2StopBusyCursor()
        {
            Tab2WaitCursor.StopAnimation(this);
        }
     
        /// <summary>
        /// Unhides FirstProgressBar before animating it. HideFirstProgressBar stops the animation
        /// and then hides the bar, so the pair leaves the bar in its starting hidden state.
        /// </summary>
        public void ShowFirstProgressBar()
        {
            FirstProgressBar.Hidden = (false);
            FirstProgressBar.StartAnimation(this);
        }
        public void HideFirstProgressBar()
        {
            FirstProgressBar.StopAnimation(this);
            FirstProgressBar.Hidden = (true);
        }
        /// <summary>
        /// Has the DoWork handler signature, so it can run on a BackgroundWorker thread. It only
        /// posts ShowTab1ProgressBar1 to the main thread, because AppKit controls must be changed
        /// there.
        /// </summary>
        private void ShowTab1ProgressBar(object sender, DoWorkEventArgs e)
        {
            BeginInvokeOnMainThread(delegate {
                ShowTab1ProgressBar1();
            });
        }
        public void ShowTab1ProgressBar1()
        {
            Tab1ProgressBar.Hidden = false;
            Tab1ProgressBar.StartAnimation(this);

            Tab1ConnectionStatusText.StringValue = "Connecting0. Please wait...";
        }
        public void HideTab1ProgressBar()
        {
            Tab1ProgressBar.StopAnimation(this);
            Tab1ProgressBar.Hidden = true;
        }

        /// <summary>
        /// Hides the window's standard close button so the window can't be closed while work runs.
        /// This needs View.Window to be non-null, meaning the view is already in a window.
        /// ShowXButton undoes it.
        /// </summary>
        public void HideXButton()
        {
            this.View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
        }

        public void ShowXButton()
        {
            this.View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
        }

        #endregion

        #region  Thread Initialization


        /// <summary>
        /// Resets the counters, flags and per-folder lists that the export threads fill. It should
        /// run before each new run so that totals and per-folder counts don't carry over from the
        /// last run.
        /// </summary>
        public void ThreadInitializaion()
        {
            try
            {
                //Variable Initialization for MBOX Thread
                iFileCountForDispaly = 0;
                iCurMsgFilesCount = 0;
                MainThreadCompleteFlag = 0;
                // The resets run in order inside one try. If any list is null, the
                // NullReferenceException is logged and every reset after it is skipped, leaving
                // old values in place.
                TotOtherCountList.Clear();
                ExportedStatusList.Clear();
                ConvertedEMailsPerFolderCountList.Clear();
                FailedEMailsPerFolderCountList.Clear();
                inputListFinPSTFolderInfo.Clear();
                inputListFinOLMFolderInfo.Clear();
                inputListFinMBOXFileInfo.Clear();
                inputListFinCSVFolderInfo.Clear();
                inputListFinCSVAttFolderInfo.Clear();
                inputListFinTBFileInfo.Clear();
                iCurConvertedEMailsPerFolder = 0;
                // bMainThreadComplete and MainThreadCompleteFlag both go back to their "not done"
                // values, so any code that polls them waits for the new run.
                bMainThreadComplete = false;
                iTotConvertedEmailsCount = 0;
                iTotFailedEmailsCount = 0;
                iTotFoldersSkippedCount = 0;
                curFolderList.Clear();
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.TI01");
            }
        }
        #endregion

        #region  Alert Methods


        /// <summary>
        /// Asks, only once, whether to retry after a lost connection. The answer goes into
        /// Connection1AlertFlag: true for "Ok" and false for "Cancel".
        /// </summary>
        public void Connection1Alert()
        {
            try
            {
                // Once Connection1AlertResponse is 1, later calls return at once without a dialog,
                // and Connection1AlertFlag keeps the last answer. Connection1Alert1 sets and
                // checks the same field, so whichever alert shows first blocks both.
                if (Connection1AlertResponse == 1)
                    return;
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Connection lost. Please make sure your system is connected to internet. Try Again?",
                    MessageText = "Connection lost"
                };
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                
                var returnValue = alert.RunModal();
                // The guard is set after the dialog closes and before the answer is checked, so
                // even a choice that sets no flag still stops further prompts.
                Connection1AlertResponse = 1;
                if (returnValue == 1000)
                {
                    Connection1AlertFlag = true;
                }
                if (returnValue == 1001)
                {
                    Connection1AlertFlag = false;
                }
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.C1A01");
                // If the dialog itself fails, the flag falls back to true, the same as if the user
                // had pressed "Ok".
                Connection1AlertFlag = true;
            }
        }
        /// <summary>
        /// A single-button version of the connection alert that records no answer. It shares the
        /// once-only guard with Connection1Alert.
        /// </summary>
        public void Connection1Alert1()
        {
            try
            {
                if (Connection1AlertResponse == 1)
                    return;
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Server connection failure. Couldn't not connect to server.",
                    MessageText = "Connection lost"
                };
                alert.RunModal();

                Connection1AlertResponse = 1;
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.C1A01");
            }
        }

        /// <summary>
        /// Reports wrong credentials, then, for some providers, opens a help page through the
        /// shell. The page opens only after the modal alert is dismissed. For any other
        /// selectedSource value, only the alert is shown.
        /// </summary>
        public void IMAPLoginAlert()
        {
            try
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Email or password is wrong. Please enter valid Email Address or Password.",
                    MessageText = "Authentication failed"
                };
                alert.RunModal();
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.ILA01");
            }
            try
            {
                // "G Suite" and "Gmail" fall through to the same help link. The two Yahoo source
                // names open the same Yahoo link.
                switch (selectedSource)
                {
                    case "G Suite":
                    case "Gmail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.GMAIL_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Small Business Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                }
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.ITOA02");
            }

        }
        /// <summary>
        /// Reports a bad host address. Its help-page step is the same as in IMAPLoginAlert, chosen
        /// by selectedSource. Tab2IMAP_Login calls it when the exception text contains
        /// "TimeoutException".
        /// </summary>
        public void IMAPTimeOutAlert()
        {
            try
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Please enter valid host address.",
                    MessageText = "Authentication failed"
                };
                alert.RunModal();
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.ITOA01");
            }
            try
            {
                switch (selectedSource)
                {
                    case "G Suite":
                    case "Gmail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.GMAIL_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Small Business Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                }
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.ITOA02");
            }
        }

		/// <summary>
		/// The fallback alert that Tab2IMAP_Login shows when the exception text matches none of the
		/// credential or timeout patterns. Unlike the two alerts above, it opens no help page.
		/// </summary>
		public void IMAPAlert()
		{
			try
			{
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Please check your internet connection or host address.",
					MessageText = "Authentication failed"
				};
				alert.RunModal();
			}
			catch (Exception ex)
			{
				String err = String.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + err + " in VC.IA01");
			}
		}
		/// <summary>
		/// Asks the user to enter a full address with its domain and to turn on IMAP. No method in
		/// this file calls it.
		/// </summary>
		public void IMAPLoginError()
		{
			try
			{
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Error in authenticating. Please enter full email address along with domain name (@yourdomain.com) and its password. Make sure its IMAP setting should be turn on.",
					MessageText = "Authentication failed"
				};
				alert.RunModal();
			}
			catch (Exception ex)
			{
				String err = String.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + err + " in VC.ILE01");
			}
		}

        #endregion
        #region Tab4 Back Button 


        public void EnableTab4BackButton()
        {

        }
         
        #endregion

        #region IMAP Folder 


        /// <summary>
        /// Makes sure every level of a slash-separated path exists on the server. On success it
        /// rewrites dir to the server-side name built with the server's delimiter and returns 0. On
        /// any failure it returns 1 and leaves dir as it was. For example, with the delimiter "."
        /// and dir "A/B/C", the loop checks or creates "A", then "A.B", then "A.B.C", and sets dir
        /// to "A.B.C".
        /// </summary>
        public int CreateIMAPFolder(ref string dir, ImapClient imapClient)
        {
            int slashIndex = 0;
            string subDir = dir;
            string strTmp = "";
            try
            {
                // Each pass takes the text before the first '/' as the next level. When no '/' is
                // left, the rest of subDir is the last level, and the loop ends through break or
                // return.
                while (slashIndex != -1)
                {
                    slashIndex
                        = subDir.IndexOf('/');
                    if (slashIndex != -1)
                    {
                        String folderpart = subDir.Substring(0, slashIndex);
                        // strTmp collects the full server path so far. The first level has no
                        // leading delimiter, and each later level adds the delimiter and then the
                        // part.
                        if (strTmp.Length > 0)
                            strTmp = strTmp + imapClient.Delimiter + folderpart;
                        else
                            strTmp = folderpart;
                        var currentFolder = imapClient.CurrentFolder;
                        if (false == imapClient.ExistFolder(strTmp))
                        {
                            try
                            {
                                imapClient.CreateFolder(strTmp);
                            }
                            catch (Exception ex)
                            {
                                String err = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + err + " in VC.CIF01");
                                // When the server's refusal text contains "NAME NOT ALLOWED", the
                                // level is retried once with "1" added. Later levels are then
                                // built under the renamed folder, so "A/B" with "A" refused
                                // becomes "A1.B" with the delimiter ".". A second failure returns
                                // 1.
                                if (err.ToUpper().Contains("NAME NOT ALLOWED")) {
                                    try
                                    {
                                        strTmp = strTmp + "1";
                                        imapClient.CreateFolder(strTmp);
                                    }
                                    catch(Exception exG)
                                    {
                                        String errG = String.Format("{0} exception caught", exG);
                                        Log.WriteErrorLog(" " + errG + " in VC.CIF0101");
                                        return 1;
                                    }
                                }
                                else
                                    return 1;
                            }
                        }
                        // Removes the part just handled and its slash, so the next IndexOf finds
                        // the next separator.
                        subDir = subDir.Remove(0, slashIndex + 1);
                    }
                    else
                    {
                        if (strTmp.Length > 0)
                            strTmp = strTmp + imapClient.Delimiter + subDir;
                        else
                            strTmp = subDir;
                        // If the full path already exists, the loop stops without creating
                        // anything, and dir still gets the delimiter-joined name.
                        if (true == imapClient.ExistFolder(strTmp))
                        {
                            break;
                        }
                        try
                        {

                            imapClient.CreateFolder(strTmp);
                            break;
                        }
                        catch (Exception ex)
                        {
                            String err = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + err + " in VC.CIF02");
                            if (err.ToUpper().Contains("NAME NOT ALLOWED")) {
                                try
                                {
                                    strTmp = strTmp + "1";
                                    imapClient.CreateFolder(strTmp);
                                }
                                catch (Exception exG)
                                {
                                    String errG = String.Format("{0} exception caught", exG);
                                    Log.WriteErrorLog(" " + errG + " in VC.CIF0101");
                                    return 1;
                                }
                            }
                            else
                                return 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.CIF03");
                return 1;
            }
            dir = strTmp;
            return 0;
        }

		#endregion

		#region Other


        /// <summary>
        /// Shows a warning with no detail text. It has no buttons added, so RunModal shows the
        /// alert's default single button.
        /// </summary>
        public void MboxErrorAlert()
        {
            try
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Error in creating mbox file."
                };
                alert.RunModal();
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.MEA01");
            }
        }

        /// <summary>
        /// Splits a path on '/' into its parts, so "a/b/c" gives three items. If dir is null, the
        /// NullReferenceException is caught and null is returned, so callers must check for null
        /// before indexing.
        /// </summary>
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                return dir.Split('/');
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.GSDI01");
                return null;
            }
        }
        /// <summary>
        /// Finds the Thunderbird "Local Folders" directory under the user's Library folder,
        /// returning the literal "Not Found" if it can't. The profile named in profiles.ini is
        /// tried first, then the first profile folder ending in ".default".
        /// </summary>
        public string FindThunderbirdPath()
        {
            string path = "Not Found";
            try
            {
                string profilesPath;
                string relativePath = string.Empty;

                string userPathThunderbird = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                profilesPath = userPathThunderbird + "/Library/Thunderbird/Profiles";

                try
                {
                    userPathThunderbird = userPathThunderbird + "/Library/Thunderbird/profiles.ini";
                    using (StreamReader reader = new StreamReader(userPathThunderbird))
                    {
                        // Only the second line of profiles.ini is used, and the first is skipped
                        // without being checked. For a second line "Default=Profiles/xyz.default",
                        // removing the prefix leaves "xyz.default". A different second line stays
                        // as it is and then fails the existence test below.
                        reader.ReadLine();
                        // read second line
                        relativePath = reader.ReadLine() ?? string.Empty;
                        relativePath = relativePath.Replace("Default=Profiles/", "");
                    }

                }
                catch (Exception) { }


                DirectoryInfo profilesDir
                    = new DirectoryInfo(profilesPath);

                // Find profile directory.
                string profileDirPath = string.Empty;

                // The length check is needed because, with an empty relativePath, the path would
                // be the Profiles folder itself, which may exist.
                if ((Directory.Exists(profilesPath + "/" + relativePath)) && (relativePath.Length > 0))
                {
                    profileDirPath = profilesPath + "/" + relativePath;
                }
                else
                {
                    // Takes the first matching folder in enumeration order, which is not sorted.
                    // If the Profiles folder is missing, enumeration throws, and the catch returns
                    // "Not Found".
                    foreach (var dir in profilesDir.EnumerateDirectories())
                    {
                        // Test directory name.
                        if (dir.Name.EndsWith(".default"))
                        {
                            profileDirPath = dir.FullName;
                            break;
                        }
                    }
                }
                // "/Mail/Local Folders" is added only when a profile was found. Its existence is
                // not checked, so a found profile without that folder still returns the joined
                // path.
                if (profileDirPath.Length > 0)
                {
                    profileDirPath = profileDirPath + "/Mail/Local Folders";
                    path = profileDirPath;
                }
                return path;
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.FTBP01");
                return path;
            }
        }
        /// <summary>
        /// Switches the left panes and opens the reports view, then selects the fourth tab (index
        /// 3). This needs TabView to have at least four items.
        /// </summary>
        public void CallTab4()
        {
            Tab2LeftPane.Hidden = (true);
            Tab1LeftPane.Hidden = (false);
            EmailBackupReportsClick(this);
            var itemTab4 = TabView.Item(3);
            TabView.Select(itemTab4);
        }

        public void StopTab2ProgressBar()
        {
            Tab2WaitCursor.StopAnimation(this);
        }
        public void ChangeTab2StatusTextFailure()
        {
            Tab2WaitMessage2.StringValue = "Unable to connect.";
        }
        public void ChangeTab2StatusTextSuccess()
        {
            Tab2WaitMessage2.StringValue = "Connected";
        }
        /// <summary>
        /// Builds imapClientDest from the destination host, port, email and password fields, with
        /// SecurityOptions.Auto. It returns 0 on success and 1 on failure. It runs on a worker
        /// thread, so every alert is posted to the main thread instead of being shown directly.
        /// </summary>
        public int Tab2IMAP_Login()
        {
            try
            {
                // A non-numeric port throws here, and the outer catch reports it with the generic
                // alert.
                int port = int.Parse(IMAPPortDest);
                try
                {

                    imapClientDest
                        = new ImapClient(IMAPHostDest, port, IMAPEmailDest, IMAPPassDest);

                    imapClientDest.SecurityOptions
                        = SecurityOptions.Auto;
                }
                catch (Exception ex)
                {
                    String err = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + err + " in VC.T1NT_L01");
                    // The alert is chosen by searching the exception's full text. "Invalid
                    // Credentials" and "NO LOGIN failed" show the login alert, a
                    // "TimeoutException" shows the host alert, and anything else shows the generic
                    // connection alert.
                    if (err.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1) {
                        BeginInvokeOnMainThread(delegate {
                            IMAPLoginAlert();
                        });
                    }
                    else if (err.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                    {
                        BeginInvokeOnMainThread(delegate
                        {
                            IMAPLoginAlert();
                        });
                    }
                    else if (err.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1) {
                        BeginInvokeOnMainThread(delegate {
                            IMAPTimeOutAlert();
                        });
                    }
                    else {
                        BeginInvokeOnMainThread(delegate {
                            IMAPAlert();
                        });
                    }

                    return 1;
                }
                // These two property reads run inside the outer try, so an exception they raise is
                // classified by the same text matching below and returns 1.
                var serverSupportForXOAuth = imapClientDest.AccessToken;
                var ImapConn = imapClientDest.CurrentConnection;

                if (null == imapClientDest)
                {
                    Log.WriteErrorLog("imapclient is null in VC.T1NT_L02");
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                String err = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + err + " in VC.T1NT_L03");
                if (err.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1) {
                    this.BeginInvokeOnMainThread(delegate {
                        IMAPLoginAlert();
                    });
                }
                else if (err.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    this.BeginInvokeOnMainThread(delegate
                    {
                        IMAPLoginAlert();
                    });
                }
                else if (err.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1) {
                    this.BeginInvokeOnMainThread(delegate {
                        IMAPTimeOutAlert();
                    });
                }
                else {
                    this.BeginInvokeOnMainThread(delegate {
                        IMAPAlert();
                    });
                }

                return 1;
            }

        }

        /// <summary>
        /// The DoWork handler for the destination login. On failure it posts the failure text,
        /// stops the spinner and restores the close button, then returns. On success it posts the
        /// success text, the "Stop" label and the switch to tab 4, and then starts the tab 4
        /// worker.
        /// </summary>
        private void Tab2_IMAPLoginThread(object sender, DoWorkEventArgs e)
        {
            if (Tab2IMAP_Login() == 1)
            {
                // Each UI step is posted separately with BeginInvokeOnMainThread. They run later
                // on the main thread in the order they were posted, so this method returns without
                // waiting for them.
                BeginInvokeOnMainThread(delegate
                {
                    ChangeTab2StatusTextFailure();
                });
                BeginInvokeOnMainThread(delegate
                {
                    StopTab2ProgressBar();
                });
                BeginInvokeOnMainThread(delegate
                {
                    ShowXButton();
                });
                return;
            }
            BeginInvokeOnMainThread(delegate
            {
                ChangeTab2StatusTextSuccess();
            });
            BeginInvokeOnMainThread(delegate
            {
                StopTab2ProgressBar();
            });
            BeginInvokeOnMainThread(delegate
            {
                ShowStopButton();
            });
            BeginInvokeOnMainThread(delegate
            {
                CallTab4();
            });
            // A new BackgroundWorker is started from this worker thread. The posted UI updates may
            // still be queued when bkThreadTab4Next_DoWork begins.
            BackgroundWorker bgWork = new BackgroundWorker();
            bgWork.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
            bgWork.RunWorkerAsync();

        }
        public void ShowStopButton()
        {
            StopButton.Title = "Stop";
        }
        /// <summary>
        /// Turns the start buttons on tabs 2 and 3 on or off together, so both always share one
        /// state.
        /// </summary>
        public void EnableStartBackupButton()
        {
            this.Tab2StartBackup.Enabled = true;
            this.Tab3StartBackup.Enabled = true;
        }
        public void DisableStartBackupButton()
        {
            this.Tab2StartBackup.Enabled = false;
            this.Tab3StartBackup.Enabled = false;
        }
     
        /// <summary>
        /// Writes one folder's results to the log. The index comes from the ThreadParam passed as
        /// the worker argument and is used to read inputListFin and the converted, failed and total
        /// count lists. Every one of these lists must have an entry at that index, because an
        /// out-of-range index throws with no catch here.
        /// </summary>
        public void UpdateLog(Object data, DoWorkEventArgs eArgs)
        {
            int index = ((ThreadParam)eArgs.Argument).index;           
            Log.WriteLog("Folder: " + inputListFin[index]);
            Log.WriteLog("Converted Messages Count: " + ConvertedEMailsPerFolderCountList[index].ToString());
            Log.WriteLog("Failed Messages Count: " + FailedEMailsPerFolderCountList[index].ToString());
            Log.WriteLog("Total Messages: " + TotEMailsPerFolderCountList[index].ToString());
            Log.WriteLog("\n");

        }

        #endregion
    }
}
