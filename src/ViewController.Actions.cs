/*
 * Handles the Cocoa actions of the main window's view controller. These cover switching between
 * the source and export steps, picking a mail source and logging in to it, and choosing an export
 * type and destination. They also keep the day popup in line with the chosen month and year, and
 * stop a run or open its log. The handlers share state held on the partial class: selectedSource
 * (set by a source-list click, read by login validation and both help-link handlers),
 * HostHideFlag, iBKMode, StopFlag and strDestFilePathTab3. Validation reports through modal
 * NSAlert dialogs, help pages open by shell-executing a URL, and most handlers catch every
 * exception and pass it to Log.WriteErrorLog with a short tag instead of letting it reach AppKit.
 */
using System;
using Foundation;
using AppKit;
using MailBee.ImapMail;
using MailBee.Mime;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Disables the two Tab3Check2x checkboxes while Radio1 is on and enables them otherwise,
        /// then calls AttSizeClick directly so that handler re-runs with the new state at once
        /// instead of waiting for its own click.
        /// </summary>
        [Action("RadioClick:")]
        private void RadioClick(NSObject sender)
        {
            // Only the On state counts here, so Off and Mixed both take the else branch and
            // re-enable both checkboxes.
            if(Radio1.State == NSCellStateValue.On)//select all option
            {
                Tab3Check21.Enabled = false;
                Tab3Check22.Enabled = false;
            }
            else
            {
                Tab3Check21.Enabled = true;
                Tab3Check22.Enabled = true;
            }
            // The controller itself is passed as sender, so AttSizeClick receives this object, not
            // a control.
            AttSizeClick(this);
        }


        /// <summary>
        /// Marks the source-selection step as active: its button drops its border and gets the
        /// highlight colour, the other three step buttons keep borders, the Tab2 left pane replaces
        /// Tab1's, and the tab view moves to its first item. StartEmailBackupClick is the mirror
        /// image, so the two must keep hiding opposite panes and selecting different tab indexes.
        /// </summary>
        [Action("SelectEmailBackUpClick:")]
        private void SelectEmailBackUpClick(NSObject sender)
        {
           
            SelectEmailBkSource.Bordered = false;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = true;
            this.SelectEmailBkSource.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = false;
            Tab1LeftPane.Hidden = true;
            
            // The tab is picked by position, so reordering the tab view's items changes which page
            // this button shows.
            NSTabViewItem item1 = TabView.Item(0);
            TabView.Select(item1);
        }
        /// <summary>
        /// Mirror of SelectEmailBackUpClick for the start step: highlights StartEmailBk, shows
        /// Tab1LeftPane instead of Tab2LeftPane and selects the tab at index 1.
        /// </summary>
        [Action("StartEmailBackupClick:")]
        private void StartEmailBackupClick(NSObject sender)
        {
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = false;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = true;
            this.StartEmailBk.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            
            NSTabViewItem item1 = TabView.Item(1);
            TabView.Select(item1);
        }
        /// <summary>
        /// One button serves two roles, decided only by its current title: while it reads "Stop" it
        /// asks for confirmation before setting StopFlag, and while it reads "Show Report" it opens
        /// the saved log. Any other title does nothing, and any exception, such as the log failing
        /// to open, is logged rather than shown.
        /// </summary>
        [Action("StopButtonClick:")]
        private void StopButtonClick(NSObject sender)
        {
            try
            {
                // Titles are compared exactly, case included, so any code that renames the button
                // must use these two strings.
                if (StopButton.Title == "Stop")
                {
                    NSAlert alert = new NSAlert();
                    alert.AlertStyle = NSAlertStyle.Informational;
                    alert.InformativeText = "Are you sure, you want to stop ?";
                    alert.Icon = NSImage.ImageNamed("NSComputer");
                    alert.MessageText = "Abort";
                    alert.AddButton("Ok");
                    alert.AddButton("Cancel");
                    // RunModal blocks until the user answers; AppKit returns 1000 for the first
                    // button added, here "Ok", and 1001 for the second, "Cancel".
                    nint value = alert.RunModal();
                    if (value == 1000)
                    {
                        // The handler only records the request in the shared flag; it does not
                        // halt anything itself, and Cancel leaves the flag as it was.
                        StopFlag = true;
                        
                    }
                }
                else if(StopButton.Title == "Show Report")
                {                    
                    // The path is plain concatenation of the Desktop folder, a fixed subfolder,
                    // Constants.PRODUCTNAMEDIR and SavingLog.txt; UseShellExecute makes the system
                    // open the file with its default application instead of trying to run it as a
                    // program.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt") { UseShellExecute = true });
                }
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                // The tag is a fixed string naming the handler, so log lines can be traced back to
                // this click.
                Log.WriteErrorLog(" " + errmsg + " in VC.T4StopButtonClick func");
            }
            
                
        }

        /// <summary>
        /// Lets Tab3Check1SubText be edited only while Tab3Check1SubCheck is on; disabling the
        /// field does not clear it, so text typed earlier stays in place.
        /// </summary>
        [Action("SubClick:")]
        private void SubClick(NSObject sender)
        {
            if(Tab3Check1SubCheck.State == NSCellStateValue.On)
            {
                Tab3Check1SubText.Enabled = true;
            }
            else
            {
                Tab3Check1SubText.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps the SDate day popup in line with February of the newly chosen year. In a leap year
        /// February offers days up to 29, otherwise up to 28, and for any other month the 29, 30
        /// and 31 entries are put back. SMonthClick applies the same rules when the month changes,
        /// so the two handlers must be changed together.
        /// </summary>
        [Action("SYearClick:")]
        private void SYearClick(NSObject sender)
        {
            // Int32.Parse throws on a non-numeric title and this call has no try of its own, so
            // every year entry must be a plain number.
            int year = Int32.Parse(SYear.SelectedItem.Title);
            // Gregorian leap rule: divisible by 4 and not by 100, unless also divisible by 400.
            // 2024 % 4 is 0 and 2024 % 100 is 24, so leap; 1900 % 100 is 0 and 1900 % 400 is 300,
            // so not leap; 2000 % 400 is 0, so leap.
            if ((year % 4 == 0) && (year % 100 != 0 || year % 400 == 0))
            {

                // The month is matched by its popup title "Feb", so a list with other month labels
                // would never enter this branch.
                if (SMonth.SelectedItem.Title == "Feb")
                {
                    // If the chosen day is 30 or 31, the selection moves to index 28 before those
                    // entries are removed, so it does not rest on a day that is about to
                    // disappear.
                    if (Int32.Parse(SDate.SelectedItem.Title) > 29)
                    {
                        try
                        {
                            // Selecting by index relies on the entries being in day order from the
                            // first position, so index 28 is the 29th entry.
                            SDate.SelectItem(28);
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        try
                        {
                            // Coming from a common-year February, "29" is appended so it is
                            // offered again; each add and remove has its own empty catch so one
                            // failing step does not stop the ones after it.
                            SDate.AddItem("29");
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        // Removal is by title; if 30 or 31 is already gone, the failure is
                        // swallowed and the next removal still runs.
                        SDate.RemoveItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // The position is saved before appending so the same entry can be reselected
                    // afterwards.
                    var selectedDayIndex = SDate.IndexOfSelectedItem;
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.AddItem("31");
                    }
                    catch
                    {
                    }
                    // Reselects the saved position after "30" and "31" are appended at the end, so
                    // the chosen day keeps its selection as long as the entries before it are
                    // unchanged.
                    SDate.SelectItem(selectedDayIndex);
                }

            }
            else
            {
                if (SMonth.SelectedItem.Title == "Feb")
                {
                    // A common-year February has 28 days, so a day above 28 moves to index 27, the
                    // 28th entry; for example 30 Feb in 2023 becomes 28 Feb before 29, 30 and 31
                    // are removed.
                    if (Int32.Parse(SDate.SelectedItem.Title) > 28)
                    {
                        SDate.SelectItem(27);
                    }

                    // Each removal stands alone, so an already missing "29" does not keep "30" and
                    // "31" from being removed.
                    try
                    {
                        SDate.RemoveItem("29");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // For other months in a common year all three upper days are appended back,
                    // then the saved position is reselected as in the leap-year branch.
                    var selectedDayIndex = SDate.IndexOfSelectedItem;
                    try
                    {
                        SDate.AddItem("29");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.AddItem("31");
                    }
                    catch
                    {
                    }
                    SDate.SelectItem(selectedDayIndex);
                }
            }

        }

        /// <summary>
        /// Runs when the month popup changes. February trims SDate to 29 or 28 days using the same
        /// leap rule as SYearClick, and every other month restores 29, 30 and 31. Unlike
        /// SYearClick, the February path here only removes entries and never appends "29", so the
        /// list it ends with depends on what earlier clicks left.
        /// </summary>
        [Action("SMonthClick:")]
        private void SMonthClick(NSObject sender)
        {
            if (SMonth.SelectedItem.Title == "Feb")
            {

                // The year is read only when February is chosen; a non-numeric year title throws
                // here and nothing in this handler catches it.
                int year = Int32.Parse(SYear.SelectedItem.Title);
                if ((year % 4 == 0) && (year % 100 != 0 || year % 400 == 0))
                {
                    // In a leap-year February a day of 30 or 31 moves the selection to index 28,
                    // the 29th entry, before "30" and "31" are removed; for example the 31st
                    // chosen under January becomes the 29th.
                    if (Int32.Parse(SDate.SelectedItem.Title) > 29)
                    {
                        
                        SDate.SelectItem(28);


                    }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // In a common-year February a day above 28 moves to index 27, the 28th entry,
                    // then 29, 30 and 31 are removed one by one.
                    if (Int32.Parse(SDate.SelectedItem.Title)> 28)
                    {
                        SDate.SelectItem(27);
                    }
                    try
                    {
                        SDate.RemoveItem("29");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch
                    {
                    }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch
                    {
                    }
                }


            }
            else
            {
                // For every month other than February the position is saved, any missing upper
                // days are appended, and the same position is selected again.
                var selectedDayIndex = SDate.IndexOfSelectedItem;
                try
                {
                    SDate.AddItem("29");
                }
                catch
                {
                }
                try
                {
                    SDate.AddItem("30");
                }
                catch
                {
                }
                try
                {
                    SDate.AddItem("31");
                }
                catch
                {
                }
                SDate.SelectItem(selectedDayIndex);
            }
        }

        /// <summary>
        /// Responds to a click in SourceList: stores the clicked row's title in selectedSource,
        /// then shows or hides the host and port box and sets the help texts for that source. The
        /// switch only changes the UI. Login validation and both help-link handlers read
        /// selectedSource later, so the titles in these cases, in the login check and in the help
        /// switches must match exactly.
        /// </summary>
        [Action("SourceListViewClick:")]
        private void SourceListViewClick(NSObject sender)
        {
            try
            {
                // ClickedRow is -1 when the click lands outside every row; there is no separate
                // branch for that, so any exception from the lookup ends in the catch below.
                int clickedRow = (int)SourceList.ClickedRow;
                selectedSource = SourceList.Data.ItemForRow(clickedRow).Title;
                // The password note is cleared first, so only the cases that set it again show
                // one; every other source leaves it empty.
                Tab1Box1PassHelp.Title = "";
                Tab1Box1PassHelp.SizeToFit();



                // Most cases hide the host box and show the generic tutorial text. Sources that
                // need an app password also fill the password note, and entries for a
                // user-supplied server show the host box. A title with no case keeps the previous
                // Tab1Help1 text and host box state.
                switch (selectedSource)
                {
                    case "1&1 Mail":
                    case "126":
                    case "163":
                    case "AIM":
                    case "Amazon Workmail":
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;
                    case "AOL":
                        HideHostBox();
                        Tab1Help1.Title = "[ You need to create third party app password to backup AOL emails ]";
                        Tab1Help1.SizeToFit();
                        Tab1Box1PassHelp.Title = "[ Your regular email a/c password will not work. Please create third party app password and use the same]";
                        Tab1Box1PassHelp.SizeToFit();
                        break;
                    case "Arcor":
                    case "Aruba":
                    case "AT&T":
                    case "Axigen":
                    case "BlueHost":
                    case "BOL":
                    case "BT Mail (btinternet)":
                    case "BTOpenWorld Mail":
                    case "DreamHost":
                    case "Centurylink":
                    case "Charter Mail":
                    case "Comcast":
                    case "Cox Mail":
                    case "EarthLink":
                    case "FastMail":
                    case "Fastweb Mail":
                    case "IBM Verse":
                    case "IceWarp Cloud":
                    case "iCloud":
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;
                    // These entries show the host box, clear any host left from an earlier source
                    // and set the port to Constants.IMAP_PORT, so the user only has to type the
                    // host.
                    case "FTP Email Accounts":
                    case "ISP (Internet Service Provider)":
                    case "Webmail":
                    case "IMAP Server":
                        UnHideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        Tab1Host.StringValue = "";
                        Tab1Port.StringValue = Constants.IMAP_PORT;
                        break;
                    // This case fills the host and port from its own constants as well as showing
                    // the box, so the user sees ready values and can still edit them.
                    case "Proton Mail":
                        Tab1Host.StringValue = Constants.PROTON_HOST;
                        Tab1Port.StringValue = Constants.IMAP_PORT_PROTON;
                        Tab1Help1.Title = "[ You need to create third party app password to backup Yahoo emails ]";
                        Tab1Help1.SizeToFit();
                        Tab1Box1PassHelp.Title = "[ Your regular email account pass will not work. Please create third party app pass and use the same ]";
                        Tab1Box1PassHelp.SizeToFit();
                        UnHideHostBox();
                        break;
                    case "Gmail":
                    case "G Suite":
                    case "GMX":
                    case "GoDaddy":
                    case "Horde Webmail":
                    case "HostGator":
                    case "HostMonster":
                    case "Hotmail":
                    case "KPN Mail":
                    case "Libero Mail":
                    case "Lycos Mail":
                    case "Mail.ru":
                    case "Mail2World":
                    case "MWEB Webmail":
                    case "NameCheap":
                    case "NAVER":
                    case "Network Solutions":
                    case "O2PL.com":
                    case "Office 365":
                    case "Outlook.com":
                    case "QQ.com":
                    case "Rackspace":
                    case "Rediffmail":
                    case "Roundcube Webmail":
                    case "Sapo":
                    case "Shaw Mail":
                    case "Sky Mail":
                    case "SiteGround":
                    case "SmarterMail":
                    case "SquirrelMail Webmail":
                    case "Stofa Mail":
                    case "Swisscom Bluewin":
                    case "Talk21 Mail":
                    case "Telenet":
                    case "Telstra Mail":
                    case "Telus Mail":
                    case "Tiscali":
                    case "T-Online Mail":
                    case "Verizon Mail (AOL Users)":
                    case "Verizon Mail (Yahoo Users)":
                    case "Videotron":
                    case "Virgin Media":
                    case "Wanadoo Mail":
                    case "Web.de":
                    case "Windstream":
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;
                    case "Yahoo Mail":
                    case "Yahoo Small Business Mail":
                        HideHostBox();
                        Tab1Help1.Title = "[ You need to create third party app password to backup Yahoo emails ]";
                        Tab1Help1.SizeToFit();
                        Tab1Box1PassHelp.Title = "[ Your regular email account pass will not work. Please create third party app pass and use the same ]";
                        Tab1Box1PassHelp.SizeToFit();
                        break;
                    case "Yandex":
                        HideHostBox();
                        Tab1Help1.Title = "[ You need to create third party app password to backup Yandex emails ]";
                        Tab1Help1.SizeToFit();
                        Tab1Box1PassHelp.Title = "[ Your regular email account pass will not work. Please create third party app pass and use the same ]";
                        Tab1Box1PassHelp.SizeToFit();
                        break;
                    case "Yeah":
                    case "Zimbra Cloud":
                    case "Zoho Mail":
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;

                    default:
                        break;

                }

                // Colouring runs after the switch so it applies to the texts just set; green is
                // used when iBKMode is 2 and blue for every other mode.
                NSColor green = NSColor.SystemGreen;
                NSColor blue = NSColor.Blue;


                // A new attributed string is built from the current plain title and coloured from
                // 0 to Title.Length, so an empty note gives an empty range and simply stays empty.
                NSMutableAttributedString colorTitle = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
                NSRange titleRange = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);
                if(iBKMode == 2)
                {
                    colorTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, green, titleRange);
                    Tab1Box1PassHelp.Cell.AttributedTitle = colorTitle;
                }
                else
                {
                    colorTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, blue, titleRange);
                    Tab1Box1PassHelp.Cell.AttributedTitle = colorTitle;
                }

                // Same colouring for the help link, done separately because its title and length
                // differ from the password note's.
                NSMutableAttributedString colorTitle2 = new NSMutableAttributedString(Tab1Help1.Cell.Title);
                NSRange titleRange2 = new NSRange(0, Tab1Help1.Cell.Title.Length);
                if (iBKMode == 2)
                {
                    colorTitle2.AddAttribute(NSStringAttributeKey.ForegroundColor, green, titleRange2);
                    Tab1Help1.Cell.AttributedTitle = colorTitle2;
                }
                else
                {
                    colorTitle2.AddAttribute(NSStringAttributeKey.ForegroundColor, blue, titleRange2);
                    Tab1Help1.Cell.AttributedTitle = colorTitle2;
                }
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.SLVC01");
            }
        }
        /// <summary>
        /// Validates the login form in order: email, an "@" for the sources listed below, password,
        /// then host and port when the host box is in use. If all pass, it shows the progress
        /// indicator and queues CheckForInternetConnection. The login button is disabled on entry;
        /// each failing check shows a modal alert, re-enables the button and returns, while the
        /// success path leaves it disabled.
        /// </summary>
        [Action("Tab1LoginClick:")]
        private void Tab1LoginClick(NSObject sender)
        {
            // Disabling first keeps a second click from starting another attempt while this one is
            // being checked.
            DisableTab1LoginButton();
            if (Tab1Email.StringValue.Length == 0)
            {
                NSAlert alert = new NSAlert();
                alert.AlertStyle = NSAlertStyle.Warning;
                alert.Icon = NSImage.ImageNamed("NSComputer");
                alert.InformativeText = "You have not entered email address.";
                alert.MessageText = "Email is missing";
                alert.RunModal();
                // The re-enable is queued onto the main thread instead of called directly, so it
                // runs on a later main-loop pass after this handler has returned.
                this.BeginInvokeOnMainThread(()=>
                    {EnableTab1LoginButton();});
                return;
            }

            // For these sources the full address is required; LastIndexOf returns -1 only when
            // there is no "@" at all, so "name" is rejected while "name@" or "@host" pass.
            if (selectedSource == "EarthLink" || 
                selectedSource == "BlueHost" || 
                selectedSource == "HostGator" ||
                selectedSource == "HostMonster" ||
                selectedSource == "DreamHost" ||
                selectedSource == "SiteGround" ||
                selectedSource == "IceWarp Cloud" ||
                selectedSource == "Roundcube Webmail" ||
                selectedSource == "SquirrelMail Webmail" ||
                selectedSource == "Zimbra Cloud" ||
                selectedSource == "Axigen" ||
                selectedSource == "SmarterMail" ||
                selectedSource == "Network Solutions" || 
                selectedSource == "NameCheap")
            {
                if (Tab1Email.StringValue.LastIndexOf("@") == -1)
                {
                    NSAlert alert = new NSAlert();
                    alert.AlertStyle = NSAlertStyle.Warning;
                    alert.Icon = NSImage.ImageNamed("NSComputer");
                    alert.InformativeText = "Please enter full email address along with domain name (@yourdomain.com).";
                    alert.MessageText = "Incorrect Email";
                    alert.RunModal();
                    this.BeginInvokeOnMainThread(()=>
                        {EnableTab1LoginButton();});
                    return;
                }
            }
            // The password is only checked for being non-empty, so a password of spaces passes.
            if (Tab1Pass.StringValue.Length == 0)
            {
                NSAlert alert = new NSAlert();
                alert.AlertStyle = NSAlertStyle.Warning;
                alert.Icon = NSImage.ImageNamed("NSComputer");
                alert.InformativeText = "You have not entered password.";
                alert.MessageText = "Password is missing";
                alert.RunModal();
                this.BeginInvokeOnMainThread(()=>
                    {EnableTab1LoginButton();});
                return;
            }
            // When HostHideFlag is false the host fields are required; both are only checked for
            // being non-empty, so a port such as "abc" passes here.
            if(HostHideFlag == false)
            {
                if (Tab1Host.StringValue.Length == 0)
                {
                    NSAlert alert = new NSAlert();
                    alert.AlertStyle = NSAlertStyle.Warning;
                    alert.Icon = NSImage.ImageNamed("NSComputer");
                    alert.InformativeText = "You have not entered host details.";
                    alert.MessageText = "Host is missing";
                    alert.RunModal();
                    this.BeginInvokeOnMainThread(()=>
                        {EnableTab1LoginButton();});
                    return;
                }
                if (Tab1Port.StringValue.Length == 0)
                {
                    NSAlert alert = new NSAlert();
                    alert.AlertStyle = NSAlertStyle.Warning;
                    alert.Icon = NSImage.ImageNamed("NSComputer");
                    alert.InformativeText = "You have not entered port details.";
                    alert.MessageText = "Port is missing";
                    alert.RunModal();
                    this.BeginInvokeOnMainThread(()=>
                        {EnableTab1LoginButton();});
                    return;
                }
            }
           
            // Reached only after every check passes; the status text and animation start before
            // the connection check is queued, so progress is visible at once.
            Tab1ProgressBar.Hidden = false;
            Tab1ConnectionStatusText.Hidden = false;
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            Tab1ProgressBar.StartAnimation(this);
            // CheckForInternetConnection is queued, not called, so it runs after this handler
            // returns and the progress UI can draw first.
            this.BeginInvokeOnMainThread(()=>{CheckForInternetConnection();});
            return;


        }

        /// <summary>
        /// Clears the email, password and host fields and the stored Tab1SourceEmail,
        /// Tab1SourcePass and Tab1SourceHost values. The port field and selectedSource are not
        /// touched, so the chosen source and its port survive a reset.
        /// </summary>
        [Action("Tab1ResetClick:")]
        private void Tab1ResetClick(NSObject sender)
        {
            try
            {
                Tab1Email.StringValue = "";
                Tab1Pass.StringValue = "";
                Tab1Host.StringValue = "";
                Tab1SourceEmail = "";
                Tab1SourcePass = "";
                Tab1SourceHost = "";
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.T1RC01");
            }
        }


        /// <summary>
        /// Opens the help page for the current selectedSource with the system's default handler via
        /// shell execution. Sources without a case, and a null selectedSource, fall to
        /// Constants.IMAPHELPURL; two case labels share YAHOO_HELP_LINK.
        /// </summary>
        [Action("Tab1Help1Click:")]
        private void Tab1Help1Click(NSObject sender)
        {
            try
            {
                switch(selectedSource)
                {
                    case "GMX":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.GMX_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "AOL":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.AOL_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "G Suite":
                    case "Gmail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.GMAIL_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Proton Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.PROTON_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Small Business Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yandex":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YANDEX_HELP_LINK) { UseShellExecute = true });
                        break;
                    default:
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.IMAPHELPURL) { UseShellExecute = true });
                        break;

                }
               
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.T1H1C01");
            }
        }

        /// <summary>
        /// Opens the page behind the password note. Its cases are exactly the sources whose branch
        /// in SourceListViewClick writes a note, and every other source uses the generic IMAP help.
        /// </summary>
        [Action("Tab1Box1PassHelpClick:")]
        private void Tab1Box1PassHelpClick(NSObject sender)
        {
            try
            {
                switch (selectedSource)
                {
                    case "AOL":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.AOL_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Proton Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.PROTON_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yahoo Small Business Mail":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YAHOO_HELP_LINK) { UseShellExecute = true });
                        break;
                    case "Yandex":
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.YANDEX_HELP_LINK) { UseShellExecute = true });
                        break;
                    default:
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.IMAPHELPURL) { UseShellExecute = true });
                        break;

                }
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.T1B1PHC01");
            }
        }

        /// <summary>
        /// Host help always opens the generic IMAP help, whatever source is selected.
        /// </summary>
        [Action("Tab1HostClick:")]
        private void Tab1HostClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.IMAPHELPURL) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.T1HC01");
            }
        }

        /// <summary>
        /// Rebuilds the export panel for the type chosen in Tab2Combo, then sets the destination
        /// path. It first puts every control into the file-export layout, and each branch hides or
        /// shows from that baseline. A branch therefore lists only its differences, and nothing
        /// from the previous choice carries over.
        /// </summary>
        [Action("PopupExportTypeClick:")]
        private void PopupExportTypeClick(NSObject sender)
        {
            try
            {
                Tab2Box2.Hidden = false;
                Tab2Combo2.Hidden = false;
                Tab2Combo2Label.Hidden = false;
                Tab2Box3.Hidden = true;
                Tab2Box3EmailText.Hidden = true;
                Tab2Box3PassText.Hidden = true;
                Tab2Box3PassEdit.Hidden = true;
                Tab2Box3EmailEdit.Hidden = true;
                Tab2Box3HostText.Hidden = true;
                Tab2Box3HostEdit.Hidden = true;
                Tab2Box3PortText.Hidden = true;
                Tab2Box3PortEdit.Hidden = true;
                Tab2Box3HostHelp.Hidden = true;
                Tab2Box1DestPathText.Hidden = false;
                Tab2Box1DestPathEdit.Hidden = false;
                Tab2Box1DestPathHelp.Hidden = false;
                Tab2Box1DestPathBrowseBT.Hidden = false;

                // The file-based types in the first three branches only hide Tab2Box2; titles not
                // named anywhere here keep it visible.
                if (Tab2Combo.SelectedItem.Title == "PST" || Tab2Combo.SelectedItem.Title == "OLM")
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "CSV" || Tab2Combo.SelectedItem.Title == "MBOX")
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "Thunderbird")
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "IMAP")
                {
                    // IMAP export needs a full server login, so the credentials box with host,
                    // port and host help replaces the destination path controls. The email label
                    // is reset to plain "Email" because the web-mail branch may have renamed it.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;
                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    Tab2Box3PassText.Hidden = false;
                    Tab2Box3PassEdit.Hidden = false;
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = false;
                    Tab2Box3HostEdit.Hidden = false;
                    Tab2Box3PortText.Hidden= false;
                    Tab2Box3PortEdit.Hidden = false;
                    Tab2Box3HostHelp.Hidden = false;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    Tab2Box3EmailText.StringValue = "Email";
                }
                else if (Tab2Combo.SelectedItem.Title == "Gmail" ||
                    Tab2Combo.SelectedItem.Title == "G Suite" ||
                    Tab2Combo.SelectedItem.Title == "Yahoo" ||
                    Tab2Combo.SelectedItem.Title == "Rediffmail" ||
                    Tab2Combo.SelectedItem.Title == "Office365" ||
                    Tab2Combo.SelectedItem.Title == "Outlook")
                {
                    // Web-mail targets ask only for email and password, with host and port hidden,
                    // and label the email field with the type name, for example "Office365 Email".
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;
                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    Tab2Box3PassText.Hidden = false;
                    Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3PassEdit.Hidden = false;
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                }
                else
                {
                    // Any other title keeps Tab2Box2 shown, as in the baseline.
                    Tab2Box2.Hidden = false;
                }

                // The destination is chosen after the layout and is set even for types whose path
                // controls are hidden.
                if (Tab2Combo.SelectedItem.Title == "Thunderbird")
                {
                    try
                    {
                        // FindThunderbirdPath reports no result through the literal "Not Found",
                        // which is compared exactly; any other returned value is taken as the
                        // path.
                        string tbpath = FindThunderbirdPath();
                        if (tbpath != "Not Found")
                        {
                            strDestFilePathTab3 = tbpath;
                            DestPathField.StringValue = tbpath;
                            Tab2Box1DestPathHelp.Hidden = true;
                        }
                        else
                        {
                            // When nothing is found the field is cleared and the help shown, while
                            // strDestFilePathTab3 keeps whatever it held before.
                            DestPathField.StringValue = "";
                            Tab2Box1DestPathHelp.Hidden = false;

                            NSAlert alert = new NSAlert();
                            alert.AlertStyle = NSAlertStyle.Warning;
                            alert.Icon = NSImage.ImageNamed("NSComputer");
                            alert.MessageText = Constants.TAB3_TB_HELP_TEXT;
                            alert.RunModal();
                        }

                    }
                    catch (Exception e)
                    {
                        string errmsg = string.Format("{0} exception caught", e);
                        Log.WriteErrorLog(" " + errmsg + " in VC.FindFileInInputList func");
                        // If the lookup throws, both the stored path and the field fall back to
                        // the Desktop folder.
                        strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        DestPathField.StringValue = strDestFilePathTab3;
                    }

                }
                else
                {
                    Tab2Box1DestPathHelp.Hidden = true;
                    // Every other type resets the destination to the Desktop, replacing any path
                    // chosen earlier.
                    strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    DestPathField.StringValue = strDestFilePathTab3;
                }
            }
            catch (Exception e)
            {
                // An exception in the layout part leaves the controls updated only up to the
                // failing line and is logged under this tag.
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in PopupExportTypeClick func");
            }
        }

        /// <summary>
        /// Opens the generic IMAP help page for the export server box; failures are logged, not
        /// shown.
        /// </summary>
        [Action("Tab2Box3HostHelpClick:")]
        private void Tab2Box3HostHelpClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Constants.IMAPHELPURL) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                string errmsg = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + errmsg + " in VC.T1H1C01");
            }
        }
    }
}
