/*
 * Declares the controller's interface outlets and action selectors, and implements the handlers
 * for the filter and navigation controls. Each action is a partial method whose body appears later
 * in the file. Several handlers turn an input on or off to match a checkbox. Two handlers switch
 * the tab view and restyle a row of navigation buttons. The end-month and end-year handlers work
 * together to keep the day popup consistent with February and leap years. The browse handler
 * stores the chosen destination folder in both a text field and the strDestFilePathTab3 field.
 */
using System;
using System.Linq;
using System.IO;
using System.Net.Security;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        #region Outlets

        /// <summary>
        /// Each [Outlet] property is filled in with the interface control connected under the same
        /// name when the view is loaded. Until then it is null, so the handlers below depend on the
        /// view having loaded before they run.
        /// </summary>
        [Outlet]
        AppKit.NSBox Box2 { get; set; }

        [Outlet]
        AppKit.NSBox Box3 { get; set; }

        [Outlet]
        AppKit.NSButton CheckPST1 { get; set; }

        [Outlet]
        AppKit.NSButton CheckPst2 { get; set; }

        /// <summary>
        /// Despite sitting among the checkbox outlets, this one is typed as a popup button, so it
        /// has a selected item rather than an on/off State.
        /// </summary>
        [Outlet]
        AppKit.NSPopUpButton CheckPST3 { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboExportType { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboNameCon { get; set; }

        [Outlet]
        AppKit.NSTextField DestPathField { get; set; }

        /// <summary>
        /// EDate, EMonth and EYear form the end-date picker. EMonthClick and EYearClick add and
        /// remove EDate's "29", "30" and "31" items by title, so the day items are expected to be
        /// titled with plain day numbers.
        /// </summary>
        [Outlet]
        AppKit.NSPopUpButton EDate { get; set; }

        [Outlet]
        AppKit.NSTextField EDLabel { get; set; }

        [Outlet]
        AppKit.NSButton EmailBkReports { get; set; }

        [Outlet]
        AppKit.NSPopUpButton EMonth { get; set; }

        [Outlet]
        AppKit.NSPopUpButton EYear { get; set; }

        [Outlet]
        AppKit.NSButton FilterOptions { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator FirstProgressBar { get; set; }

        [Outlet]
        AppKit.NSTextField Help1 { get; set; }

        [Outlet]
        AppKit.NSButton NextButton { get; set; }

        [Outlet]
        AppKit.NSPopUpButtonCell PopupCellExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupNameCon { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText1 { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText2 { get; set; }

        [Outlet]
        AppKit.NSButton Radio1 { get; set; }

        [Outlet]
        AppKit.NSButton Radio2 { get; set; }

        [Outlet]
        AppKit.NSButton Radio3 { get; set; }

        [Outlet]
        AppKit.NSButton Radio4 { get; set; }

        /// <summary>
        /// SDate, SMonth and SYear are only enabled or disabled here, by DateRangeClick. This file
        /// has no day-count handling for the start date.
        /// </summary>
        [Outlet]
        AppKit.NSPopUpButton SDate { get; set; }

        [Outlet]
        AppKit.NSTextField SDLabel { get; set; }

        [Outlet]
        AppKit.NSButton SelectEmailBkSource { get; set; }

        [Outlet]
        AppKit.NSPopUpButton SMonth { get; set; }

        /// <summary>
        /// Typed with the custom SourceListView class instead of an AppKit control.
        /// </summary>
        [Outlet]
        SourceListView SourceList { get; set; }

        [Outlet]
        AppKit.NSButton StartEmailBk { get; set; }

        [Outlet]
        AppKit.NSButton StopButton { get; set; }

        [Outlet]
        AppKit.NSPopUpButton SYear { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFiles { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFolder { get; set; }

        [Outlet]
        AppKit.NSBox Tab1Box1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Box1PassHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Box2HostText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Box2PortText { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab1BusyCursor { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1ConnectionStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Email { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Help1 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Host { get; set; }

        [Outlet]
        AppKit.NSBox Tab1HostBox { get; set; }

        [Outlet]
        AppKit.NSButton Tab1HostHelp { get; set; }

        [Outlet]
        AppKit.NSScrollView Tab1LeftPane { get; set; }

        [Outlet]
        AppKit.NSButton Tab1LoginButton { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Pass { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Port { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab1ProgressBar { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Remove { get; set; }

        [Outlet]
        AppKit.NSButton Tab1RemoveAll { get; set; }

        [Outlet]
        AppKit.NSButton Tab1ResetButton { get; set; }

        [Outlet]
        AppKit.NSView Tab1RightPAne { get; set; }

        [Outlet]
        AppKit.NSSplitView Tab1SplitView { get; set; }

        [Outlet]
        AppKit.NSTableView Tab1Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab1TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box1DestPathBrowseBT { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box1DestPathEdit { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box1DestPathHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box1DestPathText { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Box2 { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Box3 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3EmailEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3EmailText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3HostEdit { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box3HostHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3HostText { get; set; }

        [Outlet]
        AppKit.NSSecureTextField Tab2Box3PassEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PassText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PortEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PortText { get; set; }

        [Outlet]
        AppKit.NSPopUpButton Tab2Combo { get; set; }

        [Outlet]
        AppKit.NSPopUpButton Tab2Combo2 { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Combo2Label { get; set; }

        [Outlet]
        AppKit.NSScrollView Tab2LeftPane { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2OutlineView { get; set; }

        [Outlet]
        AppKit.NSSplitView Tab2SplitView { get; set; }

        [Outlet]
        AppKit.NSButton Tab2StartBackup { get; set; }

        [Outlet]
        AppKit.NSButton Tab2StopButton { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab2TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab2WaitCursor { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage2 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab3 { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1Body { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1BodyText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1DateRangeCheck { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1FromCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1FromText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1Size { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1SubCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1SubText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1ToCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1ToText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check21 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check22 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3SingleVCF { get; set; }

        [Outlet]
        AppKit.NSButton Tab3StartBackup { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab4 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCount { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FolderCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4ItemCountStatusText { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab4ProgressBar { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText2 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText3 { get; set; }

        [Outlet]
        AppKit.NSTableView Tab4Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn4 { get; set; }

        /// <summary>
        /// Typed as a plain NSObject, so only NSObject members are usable through it without a
        /// cast.
        /// </summary>
        [Outlet]
        Foundation.NSObject TabNew { get; set; }

        [Outlet]
        AppKit.NSTabView TabObj { get; set; }

        /// <summary>
        /// TabView is the tab view that FilterOptionsClick and EmailBackupReportsClick select pages
        /// on, by zero-based index.
        /// </summary>
        [Outlet]
        AppKit.NSTabView TabView { get; set; }

        #endregion

        #region Actions

        /// <summary>
        /// Each [Action] attribute exposes the partial method to Objective-C under the quoted
        /// selector, which is what controls are wired to. The trailing colon means the sending
        /// control is passed as the argument. The implementations follow further down in this
        /// class.
        /// </summary>
        [Action("AttSizeClick:")]
        partial void AttSizeClick(Foundation.NSObject sender);

        [Action("BodyClick:")]
        partial void BodyClick(Foundation.NSObject sender);

        [Action("BrowseButtonClick:")]
        partial void BrowseButtonClick(Foundation.NSObject sender);

        [Action("CheckBoxClick:")]
        partial void CheckBoxClick(Foundation.NSObject sender);

        [Action("DateRadio:")]
        partial void DateRadio(Foundation.NSObject sender);

        [Action("DateRangeClick:")]
        partial void DateRangeClick(Foundation.NSObject sender);

        [Action("EmailBackupReportsClick:")]
        partial void EmailBackupReportsClick(Foundation.NSObject sender);

        [Action("EMonthClick:")]
        partial void EMonthClick(Foundation.NSObject sender);

        [Action("ESizeClick:")]
        partial void ESizeClick(Foundation.NSObject sender);

        [Action("EYearClick:")]
        partial void EYearClick(Foundation.NSObject sender);

        [Action("FilterOptionsClick:")]
        partial void FilterOptionsClick(Foundation.NSObject sender);

        [Action("FromClick:")]
        partial void FromClick(Foundation.NSObject sender);

        #endregion

        #region Attribute Sizes Click

        partial void AttSizeClick(Foundation.NSObject sender)
		{
			// Keeps textField2 enabled only while Tab3Check22 is on. CheckBoxClick calls this
			// after forcing that box off, so the field is then disabled.
			if (Tab3Check22.State == NSCellStateValue.On)
			{
				textField2.Enabled = true;
			}
            else
			{
				textField2.Enabled = false;
			}
		}

		#endregion

		#region Body Click

		partial void BodyClick(Foundation.NSObject sender)
		{
			// The body-text field is editable only while its checkbox is checked. State is read
			// after the click has already toggled it, so the field follows the new value.
			if (Tab3Check1Body.State == NSCellStateValue.On)
			{
				Tab3Check1BodyText.Enabled = true;
			}
            else
			{
				Tab3Check1BodyText.Enabled = false;
			}
		}

		#endregion

		#region Browse Button 

		partial void BrowseButtonClick(Foundation.NSObject sender)//Destination Folder Click
		{
            try
            {

                // The panel is set up to return a single folder: files cannot be picked and
                // multiple selection is off.
                var openpanel = NSOpenPanel.OpenPanel;
                openpanel.CanChooseFiles = false;
                openpanel.AllowsMultipleSelection = false;
                openpanel.CanChooseDirectories = true;
                // RunModal blocks until the panel closes. A value of 1 is the OK response; Cancel
                // falls through and leaves both the text field and strDestFilePathTab3 unchanged.
                if (openpanel.RunModal() == 1)
                {
                    var result = openpanel.Url;
                    // Path turns the returned file URL into a plain file-system path string.
                    string path = result.Path;

                    DestPathField.StringValue = path;
                    // The same path goes to the visible field and to strDestFilePathTab3, so the
                    // two stay in step after every successful pick.
                    strDestFilePathTab3 = path;
                }
            }
            catch (Exception ex)
            {
                // Formatting the whole exception puts its type, message and stack trace into the
                // log and the alert text.
                string strErr = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in BrowseButtonClick func");
                NSAlert alert1 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Error003: Error occured during destination folder selection. " + strErr + " Desktop has been set as a destination folder.",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),

                };
                alert1.RunModal();

                // After any failure the destination falls back to the user's Desktop. Both the
                // field and strDestFilePathTab3 are set, so later code never sees a path that is
                // half updated.
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            }
		}

		#endregion

		#region Check box Click
		/// <summary>
		/// When Tab3Check21 is turned on, every individual filter checkbox is cleared and each
		/// box's handler then disables its inputs, so that option and the single filters are never
		/// checked at the same time. Turning it off leaves the other boxes unchanged.
		/// </summary>
		partial void CheckBoxClick(Foundation.NSObject sender)
		{
			if (Tab3Check21.State == NSCellStateValue.On)
			{
				// The states are all changed first and the handlers are called afterwards. The
				// handlers read these new states, and setting State from code does not send a
				// control's action by itself.
				Tab3Check1Body.State = NSCellStateValue.Off;
				Tab3Check1Size.State = NSCellStateValue.Off;
				Tab3Check1DateRangeCheck.State = NSCellStateValue.Off;
				Tab3Check1FromCheck.State = NSCellStateValue.Off;
				Tab3Check1ToCheck.State = NSCellStateValue.Off;
				Tab3Check1SubCheck.State = NSCellStateValue.Off;
				Tab3Check22.State = NSCellStateValue.Off;
				// The called handlers include AttSizeClick, so turning Tab3Check22 off above also
				// disables textField2.
				BodyClick(sender);
				ESizeClick(sender);
				DateRangeClick(sender);
				FromClick(sender);
				SubClick(sender);
				AttSizeClick(sender);
			}
		}
		#endregion 

		#region Date Radio Click

		partial void DateRadio(Foundation.NSObject sender)
		{
		}

		#endregion

		#region Date Range Click

		partial void DateRangeClick(Foundation.NSObject sender)
		{
			// The six start and end date popups and the Radio3 and Radio4 buttons are enabled or
			// disabled as one group, all following the date-range checkbox.
			if (Tab3Check1DateRangeCheck.State == NSCellStateValue.On)
			{
				SDate.Enabled = true;
				SMonth.Enabled = true;
				SYear.Enabled = true;
				EDate.Enabled = true;
				EMonth.Enabled = true;
				EYear.Enabled = true;
				Radio3.Enabled = true;
				Radio4.Enabled = true;
			}
            else
			{
				SDate.Enabled = false;
				SMonth.Enabled = false;
				SYear.Enabled = false;
				EDate.Enabled = false;
				EMonth.Enabled = false;
				EYear.Enabled = false;
				Radio3.Enabled = false;
				Radio4.Enabled = false;
			}
		}
		#endregion 

		#region EmailBackup Reports click
		partial void EmailBackupReportsClick(Foundation.NSObject sender)
		{
            // Navigation highlight: the clicked button loses its border and gets a fixed
            // background color, while the other three buttons get their borders back.
            // FilterOptionsClick does the mirror image.
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = false;
            EmailBkReports.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            // Shows the first left pane and hides the second one before switching tabs.
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
			// Item(3) is the fourth tab, because the index starts at zero. FilterOptionsClick uses
			// index 2 with the same layout.
			NSTabViewItem item = TabView.Item(3);
			TabView.Select(item);
		}
        #endregion 

		#region EMonth click
		partial void EMonthClick(Foundation.NSObject sender)
		{
			// This is an exact title match against "Feb". Any other title is treated as a
			// non-February month and gets days 29–31 restored.
			if (EMonth.SelectedItem.Title == "Feb")
			{
				// The year popup's title must parse as an integer. This method has no outer try,
				// so a title that does not parse throws out of the handler.
				int intEYear = int.Parse(EYear.SelectedItem.Title);
				// Gregorian leap-year test. 2024 is divisible by 4 and not by 100, so it is leap.
				// 1900 is divisible by 100 but not by 400, so it is not. 2000 is divisible by 400,
				// so it is leap.
				if (((intEYear % 4 == 0) && (intEYear % 100 != 0)) || (intEYear % 400 == 0))
				{
                    if (int.Parse(EDate.SelectedItem.Title) > 29)
                    {
                        // A day past 29 is moved to index 28 before removal, so the selected item
                        // is never one about to be removed. With items "1", "2" and so on, index
                        // 28 is "29".
                        EDate.SelectItem(28);
                    }

                    try
                    {
                        // Each removal has its own empty catch, so an exception on one title does
                        // not skip the removals after it.
                        EDate.RemoveItem("30");
                    }
                    catch
                    {

                    }
                    try
                    {
                        EDate.RemoveItem("31");
                    }
                    catch
                    {

                    }

				}
                else
				{
                    // Non-leap February ends at 28. For example, a selected "30" becomes index 27
                    // (day "28"), and then "29", "30" and "31" are removed.
                    if (int.Parse(EDate.SelectedItem.Title) > 28)
                    {
                        EDate.SelectItem(27);
                    }

                    try
                    {
                        EDate.RemoveItem("29");
                    }
                    catch
                    {

                    }
                    try
                    {
                        EDate.RemoveItem("30");
                    }
                    catch
                    {

                    }
                    try
                    {
                        EDate.RemoveItem("31");
                    }
                    catch
                    {

                    }

				}
			}
            else
            {
                // The index is saved before the days are re-added and restored afterwards, so the
                // user's day stays selected even if adding items shifts the selection.
                int selectedDayIndex = (int)EDate.IndexOfSelectedItem;

                try
                {
                    // AppKit's addItemWithTitle first removes any existing item with the same
                    // title, so re-adding "29" to a list that already has it leaves one copy,
                    // moved to the end.
                    EDate.AddItem("29");
                }catch{

                }
                try
                {
                    EDate.AddItem("30");
                }catch{

                }
                try
                {
                    EDate.AddItem("31");
                }catch{

                }

                EDate.SelectItem(selectedDayIndex);
            }
		}

		#endregion

		#region ESize Click
		partial void ESizeClick(Foundation.NSObject sender)
		{
			// The size text field is enabled only while the size checkbox is on. CheckBoxClick
			// also relies on this to disable it.
			if (Tab3Check1Size.State == NSCellStateValue.On)
			{
				textField.Enabled = true;
			}
            else
			{
				textField.Enabled = false;
			}
		}
		#endregion

		#region EYear Click
		partial void EYearClick(Foundation.NSObject sender)
		{
            try
            {


                // The year is read first, so a year or day title that does not parse lands in the
                // outer catch, logged as EC13, and skips the whole adjustment.
                int intEYear = int.Parse(EYear.SelectedItem.Title);
                if (((intEYear % 4 == 0) && (intEYear % 100 != 0)) || (intEYear % 400 == 0))
                {
                    // Leap year in February: 29 is a valid last day. A day past 29 is clamped to
                    // index 28; otherwise "29" is added back in case an earlier non-leap pass
                    // removed it.
                    if (EMonth.SelectedItem.Title == "Feb")
                    {
                        if (int.Parse(EDate.SelectedItem.Title) > 29)
                        {
                            try
                            {
                                EDate.SelectItem(28);
                            }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                // Each step logs its own code, EC01 to EC12, and then continues,
                                // so the log shows exactly which add, remove or select step
                                // failed.
                                Log.WriteErrorLog(" " + strErr + " in EC01");

                            }
                   
                        }
                        else
                        {
                            try
                            {
                                // Because adding a title that already exists first removes it,
                                // this never creates a second "29".
                                EDate.AddItem("29");
                            }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC02");

                            }

               
                        }

                        try
                        {
                            EDate.RemoveItem("30");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC03");

                        }
                        try
                        {
                            EDate.RemoveItem("31");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC04");

                        }
               
                    }
                    else
                    {
                        // In a leap year, a month other than February only gets "30" and "31"
                        // re-added. Day 29 is expected to still be present, because only non-leap
                        // February removes it.
                        int selectedDayIndex = (int)EDate.IndexOfSelectedItem;
                        try
                        {
                            EDate.AddItem("30");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC05");

                        }
                        try 
                        {
                            EDate.AddItem("31");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC06");

                        }
                        // Restores the day's position, since re-adding "30" or "31" can remove and
                        // re-append the item that was selected.
                        EDate.SelectItem(selectedDayIndex);

                    }
                }
                else
                {
                    if (EMonth.SelectedItem.Title == "Feb")
                    {
                        // Non-leap February has the same effect as in EMonthClick: a day past 28
                        // moves to index 27, then days 29–31 are removed. Here each failure is
                        // logged instead of ignored.
                        if (int.Parse(EDate.SelectedItem.Title) > 28)
                        {
                            EDate.SelectItem(27);
                        }

                        try
                        {
                            EDate.RemoveItem("29");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC07");

                        }
                        try
                        {
                            EDate.RemoveItem("30");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC08");

                        }
                        try
                        {
                            EDate.RemoveItem("31");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC09");

                        }

                    }
                    else
                    {
                        // In a non-leap year, any month other than February gets all three of 29,
                        // 30 and 31 re-added, so the list returns to 31 entries.
                        int selectedDayIndex = (int)EDate.IndexOfSelectedItem;
                        try
                        {
                            EDate.AddItem("29");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC10");

                        }
                        try
                        {
                            EDate.AddItem("30");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC11");

                        }
                        try
                        {
                            EDate.AddItem("31");
                        }catch(Exception expp){

                                 string strErr = string.Format("{0} exception caught", expp);
                                Log.WriteErrorLog(" " + strErr + " in EC12");

                        }
                        EDate.SelectItem(selectedDayIndex);

                    }


                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in EC13");
            }

		}

		#endregion 

		#region Filter Options Click

		partial void FilterOptionsClick(Foundation.NSObject sender)
		{
            // Same highlight pattern as EmailBackupReportsClick, but FilterOptions is the button
            // that loses its border and is colored, and the other three are bordered.
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = false;
            EmailBkReports.Bordered = true;
            FilterOptions.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
			// Index 2 selects the third tab, which holds the filter controls handled above.
			NSTabViewItem item = TabView.Item(2);
			TabView.Select(item);
		}

		#endregion

		#region From Click

		partial void FromClick(Foundation.NSObject sender)
		{
			// The sender text field is editable only while its checkbox is on. CheckBoxClick calls
			// this after clearing the box, so the field is then disabled.
			if (Tab3Check1FromCheck.State == NSCellStateValue.On)
			{
				Tab3Check1FromText.Enabled = true;
			}
            else
			{
				Tab3Check1FromText.Enabled = false;
			}
		}
        #endregion
	}
}
