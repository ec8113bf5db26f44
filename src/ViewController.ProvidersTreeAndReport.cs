/*
 * Turns the chosen mail source into an IMAP host, port and full address and starts the login on a
 * background worker, then serves the folder tree, the per-folder report table and the end-of-run
 * alerts on the controller's AppKit views. Tab1LoginProc writes Tab1SourceEmail, Tab1SourceHost
 * and Tab1SourcePort. That address is later both the prefix of each report row and the one node
 * name GetSelectedItems leaves out. GetSelectedItems appends to three lists in step, and
 * UpdateExportStatus reads them by the same index alongside the converted, failed and status
 * lists. The update methods set AppKit controls, which belong on the main thread.
 */
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.ComponentModel;
using MailBee.ImapMail;
using AppKit;
using Foundation;
using System.Diagnostics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Tab1 Login
        /// <summary>
        /// Reads the trimmed address and password, then picks host and port by the exact text of
        /// selectedSource. For most named providers the port is Constants.IMAP_PORT, and a bare
        /// user name with no '@' gets the provider's domain suffix: typing "user" becomes "user"
        /// plus that suffix, while "user@x" is kept as typed. It ends by starting the busy UI and a
        /// BackgroundWorker, so it returns before any connection is tried.
        /// </summary>
        public void Tab1LoginProc()
        {
            // Trimming here means leading or trailing spaces pasted into the fields never reach
            // the login or the '@' checks below.
            Tab1SourceEmail = Tab1Email.StringValue.Trim();
            Tab1SourcePass = Tab1Pass.StringValue.Trim();

            // Matching is by exact, case-sensitive string. A name not listed falls to default and
            // leaves host and port holding whatever these fields held before, for instance from an
            // earlier attempt.
            switch (selectedSource)
            {
                case "1&1 Mail":    //One and One 
                    {
                        Tab1SourceHost = Constants.ONEAND1_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        // LastIndexOf returns -1 only when the text holds no '@' at all, so any
                        // address typed in full is left alone. The same test is used in every
                        // provider case below.
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ONEAND1_ID;
                    }
                    break;
                case "126":    //126
                    {
                        Tab1SourceHost = Constants.ONE26_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ONE26_ID;
                    }
                    break;
                case "163":    //163
                    {
                        Tab1SourceHost = Constants.ONE63_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ONE63_ID;
                    }
                    break;
                case "AIM":    //AIM
                    {
                        Tab1SourceHost = Constants.AIM_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.AIM_ID;
                    }
                    break;
                // Like IBM Verse, GoDaddy and NameCheap, this case adds no suffix, so the user
                // must enter the whole address.
                case "Amazon Workmail":    //Amazon Workmail
                    {
                        Tab1SourceHost = Constants.AMAZON_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "AOL":   //AOL
                    {
                        // Here the suffix is added before host and port are set. The order has no
                        // effect because the steps touch different fields.
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.AOL_ID;
                        Tab1SourceHost = Constants.AOL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Arcor":   //Arcor
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ARCOR_ID;
                        Tab1SourceHost = Constants.ARCOR_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Aruba":   //Aruba
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ARUBA_ID;
                        Tab1SourceHost = Constants.ARUBA_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "AT&T":   //ATNT
                    {
                        Tab1SourceHost = Constants.ATNT_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ATNT_ID;
                    }
                    break;
                case "BOL":   //BOL
                    {
                        Tab1SourceHost = Constants.BOL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.BOL_ID;
                    }
                    break;
                case "BT Mail (btinternet)":    //BTMAIL
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.BTMAIL_ID;
                        Tab1SourceHost = Constants.BTMAIL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "BTOpenWorld Mail":    //BTOPENWORLDMAIL
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.BTOPENWORLDMAIL_ID;

                        Tab1SourceHost = Constants.BTOPENWORLDMAIL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Centurylink":   //Century Link
                    {
                        Tab1SourceHost = Constants.CENTURY_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.CENTURY_ID;
                    }
                    break;
                case "Charter Mail":   //Charter Mail
                    {
                        Tab1SourceHost = Constants.CHARTER_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.CHARTER_ID;
                    }
                    break;
                case "Comcast":   //Comcast
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.COMCAST_ID;
                        Tab1SourceHost = Constants.COMCAST_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Cox Mail":   //Cox Mail
                    {
                        Tab1SourceHost = Constants.COX_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.COX_ID;
                    }
                    break;
                case "Axigen":   //Axigen
                case "BlueHost":   //Bluehost
                case "DreamHost":   //Dreamhost
                case "EarthLink":   //EarthLink
                case "Horde Webmail":   //Horde Webmail
                case "HostGator":   //HostGator
                case "HostMonster":   //HostMonster
                case "IceWarp Cloud":   //IceWarp Cloud
                case "Network Solutions":   //Network Solutions
                case "Roundcube Webmail":   //Roundcube Webmail
                case "SiteGround":   //SiteGround
                case "SmarterMail":   //SmarterMail
                case "SquirrelMail Webmail":   //SquirrelMail Webmail
                case "Zimbra Cloud":   //Zimbra Cloud
                    {
                        int atIndex = Tab1SourceEmail.IndexOf('@');
                        string sDomain = "";
                        // Host is cleared first, so an address without '@' leaves it empty instead
                        // of keeping a host from an earlier choice.
                        Tab1SourceHost = "";
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (atIndex != -1)
                        {
                            // Substring from atIndex + 1 keeps everything after the first '@', so
                            // any further '@' stays in the domain text.
                            sDomain = Tab1SourceEmail.Substring(atIndex + 1);
                            Tab1SourceHost = "mail." + sDomain;
                        }
                    }
                    break;
                case "FastMail":   //FastMail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.FASTMAIL_ID;

                        Tab1SourceHost = Constants.FASTMAIL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Fastweb Mail":   //Fastweb Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.FAST_WEBNET_ID;

                        Tab1SourceHost = Constants.FAST_WEBNET_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "IBM Verse":   //IBM Verse
                    {
                        Tab1SourceHost = Constants.IBMV_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "iCloud":   //iCloud
                    {
                        Tab1SourceHost = Constants.ICLOUD_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ICLOUD_ID;
                    }
                    break;
                // For these generic choices nothing is fixed. Host and port come from the Tab1Host
                // and Tab1Port fields as typed text, and the address is not completed, so it must
                // already contain its domain.
                case "FTP Email Accounts":   //FTP Email Accounts
                case "ISP (Internet Service Provider)":   //ISP (Internet Service Provider)
                case "Webmail":   //Webmail
                case "IMAP Server":   //IMAP Server
                    {
                        Tab1SourceHost = Tab1Host.StringValue.Trim();
                        // The port is kept as the trimmed string from the field. No number check
                        // is made here, so an empty or non-numeric entry passes through unchanged.
                        Tab1SourcePort = Tab1Port.StringValue.Trim();
                    }
                    break;
                // Proton Mail mixes both rules: the address gets the provider suffix, yet host and
                // port still come from the fields.
                case "Proton Mail":   //ProtonMail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.PROTON_ID;

                        Tab1SourceHost = Tab1Host.StringValue.Trim();
                        Tab1SourcePort = Tab1Port.StringValue.Trim();
                    }
                    break;
                case "Gmail":   //Gmail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.GMAIL_ID;

                        Tab1SourceHost = Constants.GMAIL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "GMX":   //GMX
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.GMX_ID;

                        Tab1SourceHost = Constants.GMX_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "GoDaddy":   //GoDaddy
                    {
                        Tab1SourceHost = Constants.GODADDY_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                // G Suite uses the same suffix and host constants as Gmail, so the two choices
                // connect identically.
                case "G Suite":   //G Suite
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.GMAIL_ID;

                        Tab1SourceHost = Constants.GMAIL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                // Hotmail, Office 365 and Outlook.com all use the OUTLOOK suffix and host, so they
                // give the same settings.
                case "Hotmail":   //Hotmail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.OUTLOOK_ID;

                        Tab1SourceHost = Constants.OUTLOOK_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "KPN Mail":   //KPN Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.KPN_ID;

                        Tab1SourceHost = Constants.KPN_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Libero Mail":   //Libero Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.LIBERO_ID;

                        Tab1SourceHost = Constants.LIBERO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Lycos Mail":   //Lycos Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.LYCOS_ID;

                        Tab1SourceHost = Constants.LYCOS_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Mail.ru":   //Mail.ru
                    {
                        Tab1SourceHost = Constants.MAILRU_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.MAILRU_ID;
                    }
                    break;
                case "Mail2World":   //Mail2WorldMail
                    {
                        Tab1SourceHost = Constants.MAIL2WORLD_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.MAIL2WORLD_ID;
                    }
                    break;
                case "MWEB Webmail":   //MWEB Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.MWEB_ID;

                        Tab1SourceHost = Constants.MWEB_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "NameCheap":   //NameCheap
                    {
                        Tab1SourceHost = Constants.NAMECHEAP_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "NAVER":   //Naver
                    {
                        Tab1SourceHost = Constants.NAVER_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.NAVER_ID;
                    }
                    break;
                case "O2PL.com":   //O2PL
                    {
                        Tab1SourceHost = Constants.O2PL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.O2PL_ID;
                    }
                    break;
                case "Office 365":   //Office 365
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.OUTLOOK_ID;

                        Tab1SourceHost = Constants.OUTLOOK_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Outlook.com":   //Outlook.com
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.OUTLOOK_ID;

                        Tab1SourceHost = Constants.OUTLOOK_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "QQ.com":   //QQ Mail
                    {
                        Tab1SourceHost = Constants.QQCOM_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.QQCOM_ID;
                    }
                    break;
                case "Rackspace":   //Rackspace Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.RACKSPACE_ID;

                        Tab1SourceHost = Constants.RACKSPACE_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Rediffmail":   //Rediff Mail
                    {
                        Tab1SourceHost = Constants.REDIFF_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.REDIFF_ID;
                    }
                    break;
                case "Sapo":   //Sapo Mail
                    {
                        Tab1SourceHost = Constants.SAPO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.SAPO_ID;
                    }
                    break;
                case "Shaw Mail":   //Shaw Mail
                    {
                        Tab1SourceHost = Constants.SHAW_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.SHAW_ID;
                    }
                    break;
                case "Sky Mail":   //Sky Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.SKY_ID;

                        Tab1SourceHost = Constants.SKY_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Stofa Mail":   //Stofa Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.STOFA_ID;

                        Tab1SourceHost = Constants.STOFA_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Swisscom Bluewin":   //Swisscom Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.SWISSCOM_ID;

                        Tab1SourceHost = Constants.SWISSCOM_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Talk21 Mail":   //Talk21 Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.TALK21_ID;

                        Tab1SourceHost = Constants.TALK21_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Telenet":   //Telenet
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.TELENET_ID;

                        Tab1SourceHost = Constants.TELENET_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Telstra Mail":   //Telstra Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.TELSTRA_ID;

                        Tab1SourceHost = Constants.TELSTRA_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Telus Mail":   //Telus Mail
                    {
                        Tab1SourceHost = Constants.TELUS_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.TELUS_ID;
                    }
                    break;
                case "Tiscali":   //Tiscali Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.TISCALI_ID;

                        Tab1SourceHost = Constants.TISCALI_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "T-Online Mail":   //T-Online Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.T_ONLINE_ID;

                        Tab1SourceHost = Constants.T_ONLINE_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Verizon Mail (AOL Users)":   //Verizon Mail (AOL Users)
                    {
                        Tab1SourceHost = Constants.VAOL_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.VAOL_ID;
                    }
                    break;
                case "Verizon Mail (Yahoo Users)":   //Verizon Mail (Yahoo Users)
                    {
                        Tab1SourceHost = Constants.VYAHOO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.VYAHOO_ID;
                    }
                    break;
                case "Videotron":   //Videotron
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.VIDEOTRON_ID;

                        Tab1SourceHost = Constants.VIDEOTRON_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Virgin Media":   //Virgin Media
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.VIRGIN_ID;

                        Tab1SourceHost = Constants.VIRGIN_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Wanadoo Mail":   //Wanadoo Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.WANADOO_ID;

                        Tab1SourceHost = Constants.WANADOO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Web.de":   //Web.de
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.WEB_DE_ID;

                        Tab1SourceHost = Constants.WEB_DE_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Windstream":   //Windstream
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.WINDSTREAM_ID;

                        Tab1SourceHost = Constants.WINDSTREAM_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Yahoo Mail":   //Yahoo Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.YAHOO_ID;

                        Tab1SourceHost = Constants.YAHOO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                // Uses the same constants as Yahoo Mail, so the two entries give identical
                // settings.
                case "Yahoo Small Business Mail":   //Yahoo Mail
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.YAHOO_ID;

                        Tab1SourceHost = Constants.YAHOO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Yandex":   //Yandex
                    {
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.YANDEX_ID;

                        Tab1SourceHost = Constants.YANDEX_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                    }
                    break;
                case "Yeah":   //Yeah
                    {
                        Tab1SourceHost = Constants.YEAH_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;

                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.YEAH_ID;
                    }
                    break;
                case "Zoho Mail":   //Zoho
                    {
                        Tab1SourceHost = Constants.ZOHO_HOST;
                        Tab1SourcePort = Constants.IMAP_PORT;
                        if (Tab1SourceEmail.LastIndexOf("@") == -1)
                            Tab1SourceEmail = Tab1SourceEmail + Constants.ZOHO_ID;
                    }
                    break;
                // Unknown source names change nothing here. Login still proceeds with the current
                // host and port fields and the trimmed address.
                default:
                    break;
            }
            // The busy indicator and status text are set on the calling thread before the worker
            // starts, so the user sees feedback at once.
            Tab1ProgressBar.StartAnimation(this);
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            // Cleared before the worker runs, so a true left from an earlier connection can't be
            // read as this attempt's result.
            iTab1SourceConnectionStatus = false;
            
             // RunWorkerAsync runs NextButtonClick_Tab1_Thread on a thread-pool thread and returns
             // immediately. No RunWorkerCompleted or progress handler is attached here, so any
             // result or UI change has to come from that handler itself.
             BackgroundWorker thread = new BackgroundWorker();
             thread.DoWork += new DoWorkEventHandler(NextButtonClick_Tab1_Thread);
             thread.RunWorkerAsync();
        }
        #endregion

        #region Tab1 Utilities
        /// <summary>
        /// Returns the path parts of file that lie below root by dropping root plus one separator
        /// character and splitting on '/'. With root "/data/box" (9 characters) and file
        /// "/data/box/Inbox/a.eml", 10 characters are removed, leaving "Inbox/a.eml" and the result
        /// {"Inbox", "a.eml"}. It only counts characters and does not check that file starts with
        /// root.
        /// </summary>
        public String[] getSubDirInfo(string root, string file)
        {
            try
            {
                int rootLength = root.Length;
                // If file is shorter than root plus one character, Remove throws; the catch logs
                // it and null is returned, so callers must handle null. A trailing '/' yields an
                // empty last element.
                return file.Remove(0, rootLength + 1).Split('/');
            }
            catch (Exception e)
            {
                    string temp = String.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + temp + " in VC.getSubDirInfo func");
                return null;
            }
        }
        #endregion

        #region Tab2 Update UI Status
        /// <summary>
        /// Ends the folder scan in the UI. The message depends on Tab2StopFlag; then the spinner
        /// stops, the stop button is disabled and hidden, and the start buttons on Tab2 and Tab3
        /// are enabled.
        /// </summary>
        public void Tab2UIStatusUpdatePostFolderScan()
        {
            try
            {
                // Only the exact value 1 counts as stopped; any other value reports a completed
                // analysis.
                if (Tab2StopFlag == 1)
                {
                    Tab2WaitMessage2.StringValue = "Folder analysis is aborted.";
                }
                else
                {
                    Tab2WaitMessage2.StringValue = "Folder analysis is complete.";
                }
                Tab2WaitCursor.StopAnimation(this);
                Tab2StopButton.Enabled = false;
                Tab2StopButton.Hidden = true;

                // Both start buttons are enabled whether the scan finished or was stopped, so a
                // partly scanned tree can still start a run.
                Tab2StartBackup.Enabled = true;
                Tab3StartBackup.Enabled = true;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }

        /// <summary>
        /// Shows the running total iTotalMessages in the Tab4 count label. It reads the shared
        /// counter at call time, so the label changes only when this is called again.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab4ItemCountStatusText.StringValue = iTotalMessages.ToString();
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Empties the root node's list and then reloads, so the outline view asks its data source
        /// again and shows no rows. The nodeTree object itself stays and is reused.
        /// </summary>
        public void ClearTab2Tree()
        {
            nodeTree.NodeList.Clear();
            Tab2OutlineView.ReloadData();
        }
        #endregion

        #region Tab2 Refresh Treeview
        /// <summary>
        /// Reloads the outline, then expands the root and each of its direct children without going
        /// deeper, so two levels are open after a refresh.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                Tab2OutlineView.ReloadData();
                // The false argument opens only this item, not its descendants.
                Tab2OutlineView.ExpandItem(nodeTree, false);
                // A root without children needs no second level, so the loop is skipped.
                if (nodeTree.HasChildren)
                {
                    foreach (Node n in nodeTree.leaf)
                    {
                        Tab2OutlineView.ExpandItem(n, false);
                    }
                }
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.RefreshTab2 func");
            }

        }
        #endregion

        #region Tab2 Treeview Count Operations
        /// <summary>
        /// Recurses into the children of a node only when that node has a parent, so a call on a
        /// node with no parent returns at once.
        /// </summary>
        public void ShowAllNodes(Node node)
        {
            try
            {
                if (node.HasChildren)
                {
                    if (node.Parent != null)
                    {
                        foreach (Node n in node.leaf)
                        {
                            ShowAllNodes(n);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.ShowAllNodes func");
            }
        }

        /// <summary>
        /// Replaces the caller's node with the result of a depth-first search for folder, and
        /// returns 1 on a hit and 0 on a miss. On a miss the ref argument is set to null, so
        /// callers that keep using it must check the return value first.
        /// </summary>
        public int FindNode(ref Node node, string folder)
        {
            try
            {
                // found starts at 0 because searchFolder only ever sets it to 1. Its final value
                // is decided again from the returned node below.
                int found = 0;
                node = searchFolder(node, folder, ref found);
                if (node == null)
                    found = 0;
                else
                {
                    found = 1;
                    return found;
                }
                return 0;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Pre-order depth-first search: the node itself is checked before its children. The first
        /// node whose FullName equals folder exactly, case-sensitively, is returned. The shared
        /// found flag lets each level stop as soon as any deeper call hits.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found)
        {
            try
            {
                // A null node yields null without touching found.
                if (node == null)
                    return null;
                if (node.FullName == folder)
                {
                    found = 1;
                    return node;
                }
                if (node.HasChildren)
                {
                    foreach (Node n in node.leaf)
                    {
                        Node foundNode = searchFolder(n, folder, ref found);
                        // A child that returns null leaves found at 0, so the loop moves on to the
                        // next sibling. Once found is 1, the match is passed straight up through
                        // every level.
                        if (found == 1)
                            return foundNode;
                    }
                }
                // Reached only when neither this node nor any descendant matched.
                return null;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.searchFolder func");
                return null;
            }
        }
        #endregion

        #region Tab2 Post Scan Folder Count
        /// <summary>
        /// Walks the whole tree from node and, for every node whose State is 2 or 3, appends its
        /// UpdatedStr, root and fileCount to inputListFin, inputListFinRoot and
        /// TotEMailsPerFolderCountList. The three appends happen together, so index i in each list
        /// describes the same folder. Nothing is cleared here; a second walk over the same tree
        /// appends the same entries again unless the lists are emptied first.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            try
            {
                // Only the node named Root is skipped; its children are still visited by the loop
                // at the end.
                if (node.Name == "Root") {
                    // the root node itself is never added
                }
              else if (node.HasChildren)
                {
                    if (node.State == 2 || node.State == 3)
                    {
                        // A node whose FullName equals the login address is left out, so the
                        // account-level node never becomes a report row even when its state
                        // qualifies.
                        if (node.FullName != Tab1SourceEmail)
                        {
                            inputListFin.Add(node.UpdatedStr);
                            inputListFinRoot.Add(node.root);
                            TotEMailsPerFolderCountList.Add(node.fileCount);
                        }
                    }
                        
                }
                else
                {
                    // Leaves use the same state and name rules as nodes with children.
                    if (node.State == 2 || node.State == 3)
                    {
                        if (node.FullName != Tab1SourceEmail)
                        {
                            inputListFin.Add(node.UpdatedStr);
                            inputListFinRoot.Add(node.root);
                            TotEMailsPerFolderCountList.Add(node.fileCount);
                        }
                    }
                }
                // Recursion runs for every node, qualifying or not, so a qualifying folder under a
                // non-qualifying parent is still collected. Order is pre-order, parent before
                // children.
                foreach (Node n in node.leaf)
                {
                    GetSelectedItems(n);
                }

            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in VC.GetSelectedItems func");
            }
        }
        #endregion
        #region Tab4 updates
        /// <summary>
        /// Rebuilds the Tab4 report from the parallel per-folder lists, then reloads the table and
        /// scrolls to its last row. Each row holds the folder path prefixed with the login address
        /// and '/', the total, converted and failed counts, and the status text.
        /// </summary>
        public void UpdateExportStatus()
        {
            try
            {
                // The list is cleared first, so each call redraws the full report rather than
                // adding rows to the old ones.
                this.Tab4DataSourceObj.Tab4TableList.Clear();
                // Before any folder has a converted count, a single row is shown for the first
                // folder with its total and zero converted and failed counts.
                if (ConvertedEMailsPerFolderCountList.Count == 0)
                {
                    // inputListFin[0], TotEMailsPerFolderCountList[0] and ExportedStatusList[0]
                    // are read directly, so this branch needs at least one entry in each list.
                    // Otherwise the catch logs the exception and the table is not reloaded.
                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Tab1SourceEmail + "/" + inputListFin[0],
                        TotEMailsPerFolderCountList[0].ToString(), "0", "0", ExportedStatusList[0]));
                }
                else
                {
                    for (int i = 0; i < iFileCountForDispaly; i++)
                    {
                        // A row is added only when all five lists have an entry at i, so the table
                        // length follows the shortest list. For example, with iFileCountForDispaly
                        // 3 and FailedEMailsPerFolderCountList holding 2 entries, rows 0 and 1 are
                        // added and row 2 waits for a later call.
                        if (inputListFin.Count >= i + 1
                            && TotEMailsPerFolderCountList.Count >= i + 1
                            && ConvertedEMailsPerFolderCountList.Count >= i + 1
                            && FailedEMailsPerFolderCountList.Count >= i + 1
                            && ExportedStatusList.Count >= i + 1)
                        {
                            Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Tab1SourceEmail + "/" + inputListFin[i],
                                     TotEMailsPerFolderCountList[i].ToString(),
                                     ConvertedEMailsPerFolderCountList[i].ToString(),
                                     FailedEMailsPerFolderCountList[i].ToString(),
                                     ExportedStatusList[i]));
                        }
                    }
                }
                // Data source and a fresh delegate are set on every call before ReloadData, so the
                // table always draws from the rebuilt list in Tab4DataSourceObj.
                this.Tab4Table.DataSource = Tab4DataSourceObj;
                this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                this.Tab4Table.ReloadData();
                // Scrolls to row iFileCountForDispaly - 1, the last folder row counted for
                // display.
                this.Tab4Table.ScrollRowToVisible(iFileCountForDispaly - 1);
                // The file count control shows iCurMsgFilesCount as read at this moment.
                Tab4FileCount.DoubleValue = iCurMsgFilesCount;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in UpdateExportStatus func");
            }
        }

        /// <summary>
        /// Copies the shared Progress value into the Tab4 bar. UpdateIntermediateProgressBar writes
        /// the same bar, so whichever runs last decides what is shown.
        /// </summary>
        public void UpdateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = Progress;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in UpdateProgressBar func");
            }
        }

        /// <summary>
        /// Writes IntermediateProgress to the same bar as UpdateProgressBar; exceptions are only
        /// logged.
        /// </summary>
        public void UpdateIntermediateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in UpdateIntermediateProgressBar func");
            }
        }

        /// <summary>
        /// Shows strExpString in a critical alert and blocks in RunModal until the user closes it.
        /// strExpString is read only here, so it must be set before this call.
        /// </summary>
        public void OnExceptionRaisedInThread()
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = strExpString
            };
            alert.RunModal();
        }
        
        /// <summary>
        /// Final step of a run. It restores the close button, clears sourceLoginFlag, turns the
        /// stop button into a Show Report button, fills the bar to 100 and shows an aborted or
        /// completed alert chosen by StopFlag. Trial builds then get a second notice, and choosing
        /// Ok in the first alert opens the saving log.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                try
                {
                    // Its own try/catch means a failure here is logged with its own tag and the
                    // rest of the wrap-up still runs.
                    sourceLoginFlag = false;
                }
                catch (Exception ex) { string temp = String.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + temp + " in OEC0101"); }

                // The stop button is relabelled rather than replaced.
                StopButton.Title = "Show Report";
                // Set to 100 whether the run finished or was stopped.
                Tab4ProgressBar.DoubleValue = 100;
                NSAlert alert;
                // StopFlag true picks the aborted alert with a caution icon; otherwise the
                // completed alert is shown.
                if (StopFlag == true)
                {
                    alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText  = "Email erasing is aborted.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Conversion Aborted"
                    };
                }
                else
                {
                    alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Email erasing is completed successfully.",
                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                        MessageText = "Conversion Complete"
                    };
                }
                // Ok is added first, so RunModal returns NSAlertFirstButtonReturn (1000) for it
                // and 1001 for Cancel. The test below relies on this order.
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                var returnValue = alert.RunModal();

                // The trial notice is shown when strProductType is "1", after the first alert
                // closes, whichever button was chosen, and before the log can open.
                if (strProductType == "1")
                {
                    var trailAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "This will erase first 25 items in trial edition. Purchase licensed edition for erasing all data.",
                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
                        MessageText = "Trial version"
                    };
                    trailAlert.RunModal();
                }
                // Only Ok opens the log. The path is Desktop/TalsaTix/PRODUCTNAMEDIR/SavingLog.txt.
                // If the file cannot be opened, the error is logged and nothing is shown to the
                // user.
                if (returnValue == 1000)
                {
                    String logPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    logPath = logPath + "/TalsaTix" + "/" + Constants.PRODUCTNAMEDIR + "/" + "SavingLog.txt";
                    try
                    {
                        // UseShellExecute hands the path to the system, so the file opens in its
                        // default application instead of being run as a program.
                        Process.Start(new ProcessStartInfo(logPath) { UseShellExecute = true });
                    }
                    catch (Exception e)
                    {
                        string temp = String.Format("{0} exception caught", e);
                        Log.WriteErrorLog(" " + temp + " in OEC01");
                    }
                }
            }
            catch (Exception e)
            {
                string temp = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + temp + " in OEC02");
            }
        }


        #endregion Tab4 updates
    }
}
