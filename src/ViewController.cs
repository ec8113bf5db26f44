/*
 * Declares the state that the partial ViewController shares across its files and prepares the
 * window when the view loads. ViewDidLoad builds the folder tree's data source and the five report
 * columns. It then fills the provider list, the filter date pickers, the export type and naming
 * choices and the default destination, and runs the product checks last. The sign-in fields feed
 * the login methods, which read host, port, email, password and provider name and report back
 * through sourceLoginFlag. The small helpers show or hide groups of controls, keeping HostHideFlag
 * in step with the host box.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Pst;
using Foundation;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    [Register("ViewController")]
    public partial class ViewController : NSViewController
    {
        #region Fields
        // Source sign-in
        Imap objMailBee;
        ImapClient imapClient;
        ImapClient imapClientDest;
        /// <summary>
        /// Set true by either login overload on success and false when all attempts fail. A port
        /// that cannot be parsed leaves it unchanged.
        /// </summary>
        bool sourceLoginFlag;
        /// <summary>
        /// Compared by exact, case-sensitive equality with provider names such as "GoDaddy". Any
        /// name without its own branch gets a single sign-in attempt.
        /// </summary>
        string selectedSource;
        string Tab1SourceEmail;
        string Tab1SourcePass;
        /// <summary>
        /// The first host tried. For Horde Webmail and the thirteen-name group, it is retried
        /// without a leading "mail.".
        /// </summary>
        string Tab1SourceHost;
        /// <summary>
        /// Kept as text and parsed with int.Parse at the start of each login. A non-numeric value
        /// makes the login return 1, and every fallback host uses the same port.
        /// </summary>
        string Tab1SourcePort;
        int iLibFlag;
        bool iTab1SourceConnectionStatus;
        bool HostHideFlag;
        int iBKMode;

        // Folder scan
        Node nodeTree;
        int iTotalMessages;
        int Tab2StopFlag;
        bool StopFlag;

        // Per-folder lists of a run, index-aligned with inputListFin
        List<string> inputListFin = new List<string>();
        List<string> inputListFinRoot = new List<string>();
        List<int> TotEMailsPerFolderCountList = new List<int>();
        List<int> ConvertedEMailsPerFolderCountList = new List<int>();
        List<int> FailedEMailsPerFolderCountList = new List<int>();
        List<string> ExportedStatusList = new List<string>();
        List<FolderInfo> inputListFinPSTFolderInfo = new List<FolderInfo>();
        List<string> inputListFinOLMFolderInfo = new List<string>();
        List<string> inputListFinMBOXFileInfo = new List<string>();
        List<string> inputListFinCSVFolderInfo = new List<string>();
        List<string> inputListFinCSVAttFolderInfo = new List<string>();
        List<string> inputListFinTBFileInfo = new List<string>();
        List<int> TotOtherCountList = new List<int>();
        List<string> curFolderList = new List<string>();
        List<List<ImapPageInfo>> pagesListArr = new List<List<ImapPageInfo>>();

        // Progress and counters
        int iFileCountForDispaly;
        int iCurMsgFilesCount;
        double Progress;
        double IntermediateProgress;
        int MainThreadCompleteFlag;
        bool bMainThreadComplete;
        int iCurConvertedEMailsPerFolder;
        int iTotConvertedEmailsCount;
        int iTotFailedEmailsCount;
        int iTotFoldersSkippedCount;
        Tab4TableDataSource Tab4DataSourceObj;

        // Export type, naming, filters and destination
        int iExportType;
        int SelectedNamingCon;
        bool DateRangeFilterFlag;
        bool FromFilterFlag;
        bool ToFilterFlag;
        bool SubjectFilterFlag;
        string strSubCtrl;
        string strFromCtrl;
        string strToCtrl;
        DateTime filterStartDate;
        DateTime filterEndDate;
        string strDestFilePathTab3;
        string IMAPEmailDest;
        string IMAPPassDest;
        string IMAPHostDest;
        string IMAPPortDest;
        int IMAPAppendAlertReturnFlag;
        bool SkipFile;

        // Alerts, product and config
        int Connection1AlertResponse;
        bool Connection1AlertFlag;
        string strExpString;
        string strProductType;
        /// <summary>
        /// Recomputed on every access. SpecialFolderOption.Create makes sure the application data
        /// folder exists before the product folder name is appended with "/".
        /// </summary>
        string CONFIGFILEPATH => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) + "/" + Constants.PRODUCTNAMEDIR;
        string CONFIGFILENAMEWITHPATH => CONFIGFILEPATH + "/" + Constants.CONFIGFILE;
        #endregion

        [Outlet]
        NSTextField textField { get; set; }

        [Outlet]
        NSTextField textField2 { get; set; }

        public ViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Sets up the tree, the report table and the lists that the storyboard holds, then reads
        /// the product type.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            nodeTree = new Node();
            Tab2OutlineView.DataSource = new Tab2OutlineDataSource(nodeTree);
            Tab2OutlineView.Delegate = new Tab2OutlineDelegate();

            Tab4DataSourceObj = new Tab4TableDataSource();
            // The fifth column is created here rather than taken from an outlet. Titles are
            // matched to columns by index, so both arrays must keep the same length and order.
            NSTableColumn[] tab4Columns = { Tab4TableColumn1, Tab4TableColumn2, Tab4TableColumn3, Tab4TableColumn4, new NSTableColumn() };
            string[] tab4Titles = { "Folder", "Total", "Saved", "Failed", "Status" };
            for (int i = 0; i < tab4Columns.Length; i++)
            {
                tab4Columns[i].Title = tab4Titles[i];
                Tab4Table.AddColumn(tab4Columns[i]);
            }

            SourceList.Initialize();
            // The first string of each item is its group heading and the rest are entries.
            // Provider names must match, character for character, the strings the login methods
            // compare selectedSource with.
            SourceList.AddItem(new SourceListItem("OTHER SOURCES", "IMAP Server", "ISP (Internet Service Provider)", "Webmail", "FTP Email Accounts"));
            SourceList.AddItem(new SourceListItem("EMAIL PROVIDERS", "1&1 Mail", "126", "163", "AIM", "Amazon Workmail", "AOL", "Arcor", "Aruba",
                "AT&T", "Axigen", "BlueHost", "BOL", "BT Mail (btinternet)", "BTOpenWorld Mail", "Centurylink", "Charter Mail", "Comcast", "Cox Mail",
                "DreamHost", "EarthLink", "FastMail", "Fastweb Mail", "G Suite", "Gmail", "GMX", "GoDaddy", "Horde Webmail", "HostGator", "HostMonster",
                "Hotmail", "IBM Verse", "IceWarp Cloud", "iCloud", "KPN Mail", "Libero Mail", "Lycos Mail", "Mail.ru", "Mail2World", "MWEB Webmail",
                "NameCheap", "NAVER", "Network Solutions", "O2PL.com", "Office 365", "Outlook.com", "Proton Mail", "QQ.com", "Rackspace", "Rediffmail",
                "Roundcube Webmail", "Sapo", "Shaw Mail", "SiteGround", "Sky Mail", "SmarterMail", "SquirrelMail Webmail", "Stofa Mail",
                "Swisscom Bluewin", "T-Online Mail", "Talk21 Mail", "Telenet", "Telstra Mail", "Telus Mail", "Tiscali", "Verizon Mail (AOL Users)",
                "Verizon Mail (Yahoo Users)", "Videotron", "Virgin Media", "Wanadoo Mail", "Web.de", "Windstream", "Yahoo Mail",
                "Yahoo Small Business Mail", "Yandex", "Yeah", "Zimbra Cloud", "Zoho Mail"));
            SourceList.ReloadData();
            // A null item with true expands every group from the root.
            SourceList.ExpandItem(null, true);

            // Filter dates: 1 Jan 2000 up to the last day of this year.
            for (int day = 1; day <= 31; day++)
            {
                SDate.AddItem(day.ToString());
                EDate.AddItem(day.ToString());
            }
            foreach (string month in new[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" })
            {
                SMonth.AddItem(month);
                EMonth.AddItem(month);
            }
            for (int year = 2000; year <= DateTime.Now.Year; year++)
            {
                SYear.AddItem(year.ToString());
                EYear.AddItem(year.ToString());
            }
            // Index 30 is "31" and index 11 is "Dec". The year list starts at 2000, so the current
            // year sits at index Year minus 2000. The end date therefore defaults to 31 Dec of
            // this year.
            EDate.SelectItem(30);
            EMonth.SelectItem(11);
            EYear.SelectItem(DateTime.Now.Year - 2000);

            foreach (string type in new[] { "PST", "EML", "EMLX", "MSG", "MBOX", "HTML", "MHT", "CSV", "Thunderbird", "OLM", "DOC", "TXT",
                "IMAP", "Gmail", "G Suite", "Yahoo", "Rediffmail", "Office365", "Outlook" })
                Tab2Combo.AddItem(type);

            // The layouts of GetSavingName, in the order of SelectedNamingCon.
            foreach (string layout in new[] { "Subject_D-M-Y", "From_Subject_Y-M-D", "From_Subject_D-M-Y", "D-M-Y_From_Subject",
                "Y-M-D H_M_S_From_Subject", "Y-M-D-HM", "From_Y-M-D-HM", "M-D-Y_Subject_From", "Y-M-D_From_Subject", "Number" })
                PopupNameCon.AddItem(layout);

            // The destination defaults to the Desktop; the Create option has the folder created if
            // it is missing.
            strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create);
            DestPathField.StringValue = strDestFilePathTab3;

            // ActLic starts hidden, and the product checks run only after every control above has
            // been filled.
            ActLic.Hidden = true;
            CheckProductType();
            PostActivation();
        }

        public void HideHostBox()
        {
            // The flag and the box's Hidden state are always set together, so code can read the
            // flag instead of the control.
            HostHideFlag = true;
            Tab1HostBox.Hidden = true;
        }

        public void UnHideHostBox()
        {
            HostHideFlag = false;
            Tab1HostBox.Hidden = false;
        }

        public void HideTab2TreeStatusUI()
        {
            Tab2WaitCursor.Hidden = true;
            Tab2WaitMessage.Hidden = true;
            Tab2WaitMessage2.Hidden = true;
            Tab2StopButton.Hidden = true;
        }

        public void UnHideTab2TreeStatusUI()
        {
            Tab2WaitCursor.Hidden = false;
            Tab2WaitMessage.Hidden = false;
            Tab2WaitMessage2.Hidden = false;
            Tab2StopButton.Hidden = false;
        }

        /// <summary>The window's title follows the controller's.</summary>
        public void SetWindowTitle(string title)
        {
            Title = title;
        }
    }
}
