using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text;
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Imap;

using Foundation;
using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Sets MainThreadCompleteFlag to 1 and shows the X button before writing the summary.
        /// Counting, logging and UI scheduling each sit in their own try, so a failure in one step
        /// is logged with its own tag and the later steps still run.
        /// </summary>
        public void MainThreadCompleteProc()
        {
            MainThreadCompleteFlag = 1;
            ShowXButton();
            int processedFoldersCount = 0;
            try
            {
                // The processed count is all folders in inputListFin minus the skipped ones. For
                // example, 10 folders with 2 skipped logs "Total Folders Processed :8/10". If this
                // line throws, the count stays 0 and the error is logged.
                processedFoldersCount = inputListFin.Count - iTotFoldersSkippedCount;
            }
            catch (Exception myEx)
            {
                string strErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.MTCP04");
            }
            try
            {
                Log.WriteLog("Total Folders Processed :" + processedFoldersCount.ToString() + "/" + inputListFin.Count.ToString());
                Log.WriteLog("Total Folders Skipped :" + iTotFoldersSkippedCount.ToString());
                Log.WriteLog("Total Email(s)/ Attachments(s) Erased : " + iTotConvertedEmailsCount.ToString());
                Log.WriteLog("Total Email(s)/ Attachments(s) Failed : " + iTotFailedEmailsCount.ToString());
                Log.WriteLog("\n");
                // Only one status line is written, and the first matching case wins. A stop
                // request beats a connection problem, which beats success, so a stopped run that
                // also had a connection alert is logged as aborted.
                if (StopFlag == true)
                {
                    Log.WriteLog("Email erasing aborted.");
                }
                else if (Connection1AlertResponse == 1)
                {
                    Log.WriteLog("Internet connection issue. Email erasing was stopped.");
                }
                else
                {
                    Log.WriteLog("Email erasing completed successfully");
                }
                Log.WriteLog("----------------------------------------------");
            }
            catch (Exception myEx)
            {
                string strErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.MTCP05");
            }            
            try
            {
                // UI work is handed to the main thread as two separately queued blocks in this
                // order, so the status display is refreshed before OnExportComplete runs.
                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
                BeginInvokeOnMainThread(() =>
                {
                    OnExportComplete();
                });
            }
            catch (Exception myEx)
            {
                string strErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.MTCP06");
            }

        }

        // for IMAP
        public bool CheckMessageSave(string strFromMailMessage, string strToMailMessage, string strSubMailMessage, DateTime dtTimeMailMessage)
        {
            // Returns true when no filter is enabled, or when every enabled filter matches. Each
            // enabled filter (subject, from, to, date range) adds one to i_TotalEnabled, and adds
            // one to i_TotalSatisfied only on a match. For example, if the subject and date
            // filters are on and the subject matches but the date is out of range, the totals are
            // 2 enabled and 1 satisfied, so the result is false.
            string str_SubMailMessage = strSubMailMessage;
            string str_FromMailMessage = string.Empty;
            try
            {
                str_FromMailMessage = strFromMailMessage;
            }
            catch
            {
            }
            string str_ToMailMessage = string.Empty;
            try
            {
                str_ToMailMessage = strToMailMessage;
            }
            catch
            {
            }
            DateTime dt_TimeMailMessage = dtTimeMailMessage;
            if (dtTimeMailMessage.ToString() != "01-01-0001 00:00:00")
            {
                dt_TimeMailMessage = dtTimeMailMessage;
            }
            else
            {
                dt_TimeMailMessage = dtTimeMailMessage;
            }
            int i_TotalEnabled = 0;
            int i_TotalSatisfied = 0;
            try
            {
                try
                {
                    // The subject has : * ? > < | " \ / tab and newline replaced by underscores
                    // before the test. Matching then ignores case and looks for strSubCtrl
                    // anywhere in the subject. The control text is not rewritten, so control text
                    // containing one of those characters cannot match. For example, "Re:" does not
                    // match "Re: x", which has become "Re_ x".
                    if (SubjectFilterFlag)
                    {
                        i_TotalEnabled++;
                        // An empty subject or empty control text leaves this filter enabled but
                        // unsatisfied, so the message is rejected. A null subject throws on Length
                        // after i_TotalEnabled was already raised; the empty catch swallows it
                        // with the same result.
                        if (str_SubMailMessage.Length > 0)
                        {
                            str_SubMailMessage.Trim();
                            str_SubMailMessage = str_SubMailMessage.Replace(':', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('*', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('?', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('>', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('<', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('|', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('"', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('\\', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('/', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('\t', '_');
                            str_SubMailMessage = str_SubMailMessage.Replace('\n', '_');
                        }
                        string str_Subject = strSubCtrl;
                        if (str_SubMailMessage.Length > 0 && str_Subject.Length > 0)
                        {
                            if (str_SubMailMessage.ToLower().IndexOf(str_Subject.ToLower(), 0) != -1)
                            {
                                i_TotalSatisfied++;
                            }
                        }
                    }
                }
                catch
                { }
                try
                {
                    // The sender filter works like the subject filter but tests against
                    // strFromCtrl. An empty or null sender counts as an unmatched enabled filter.
                    if (FromFilterFlag)
                    {
                        i_TotalEnabled++;
                        if (str_FromMailMessage.Length > 0)
                        {
                            str_FromMailMessage.Trim();
                            str_FromMailMessage = str_FromMailMessage.Replace(':', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('*', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('?', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('>', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('<', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('|', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('"', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('\\', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('/', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('\t', '_');
                            str_FromMailMessage = str_FromMailMessage.Replace('\n', '_');
                        }
                        string str_From = strFromCtrl;
                        if (str_FromMailMessage.Length > 0 && str_From.Length > 0)
                        {
                            if (str_FromMailMessage.ToLower().IndexOf(str_From.ToLower(), 0) != -1)
                            {
                                i_TotalSatisfied++;
                            }
                        }
                    }
                }
                catch
                { }
                try
                {
                    // The recipient filter is the same test against strToCtrl. An empty or null
                    // recipient string again leaves the filter enabled but unsatisfied.
                    if (ToFilterFlag)
                    {
                        i_TotalEnabled++;
                        if (str_ToMailMessage.Length > 0)
                        {
                            str_ToMailMessage.Trim();
                            str_ToMailMessage = str_ToMailMessage.Replace(':', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('*', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('?', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('>', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('<', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('|', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('"', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('\\', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('/', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('\t', '_');
                            str_ToMailMessage = str_ToMailMessage.Replace('\n', '_');
                        }
                        string str_To = strToCtrl;
                        if (str_ToMailMessage.Length > 0 && str_To.Length > 0)
                        {
                            if (str_ToMailMessage.ToLower().IndexOf(str_To.ToLower(), 0) != -1)
                            {
                                i_TotalSatisfied++;
                            }
                        }
                    }
                }
                catch
                { }
                try
                {
                    // The date filter compares calendar days only, since hours, minutes and
                    // seconds are dropped. The start day is inclusive and the end day is
                    // exclusive. With a start of day 1 and an end of day 5, a message on day 4 at
                    // 23:59 passes and a message on day 5 at 00:01 fails.
                    if (DateRangeFilterFlag)
                    {
                        i_TotalEnabled++;
                        // If building either DateTime throws, the empty catch leaves the filter
                        // counted as enabled but not satisfied.
                        DateTime startDay = new DateTime(filterStartDate.Year, filterStartDate.Month, filterStartDate.Day);
                        DateTime messageDay = new DateTime(dt_TimeMailMessage.Year, dt_TimeMailMessage.Month, dt_TimeMailMessage.Day);
                        if (DateTime.Compare(messageDay, startDay) >= 0)
                        {
                            DateTime endDay = new DateTime(filterEndDate.Year, filterEndDate.Month, filterEndDate.Day);
                            if (DateTime.Compare(messageDay, endDay) < 0)
                            {
                                i_TotalSatisfied++;
                            }
                        }
                    }
                }
                catch
                { }
            }
            catch
            { }
            // With no filter enabled every message is kept. Otherwise the satisfied count must
            // equal the enabled count, which means every enabled filter matched.
            if (i_TotalEnabled == 0)
            {
                return true;
            }
            else
            {
                if (i_TotalSatisfied > 0 && i_TotalEnabled == i_TotalSatisfied)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds one CSV row from the MAPI message with these columns in order: delivery time,
        /// subject, body, sender address, display To, display Cc and the attachment names. When any
        /// attachment name was found, the folder path is added as a last column. Every field is
        /// wrapped in double quotes and followed by a comma, including the last one. A property
        /// that throws yields an empty quoted field, so the columns before the attachment list
        /// always line up.
        /// </summary>
        public string GetCSVStringFromEmail(MapiMessage mapiMessageObj, MailMessage mailMessageObj, string strFolderPath)
        {
            string ret_string = string.Empty;
            try
            {
                // Double quotes inside values are removed rather than doubled, so no value can
                // close its quoted field early.
                char ch_ForQuote = '"';
                char ch_ForComma = ',';
                try
                {
                    DateTime dTime = mapiMessageObj.DeliveryTime;
                    ret_string = ret_string + ch_ForQuote + dTime.ToString() + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                try
                {
                    // Only quotes are stripped from the subject. Commas stay because the field is
                    // quoted, and a null subject throws here and gives an empty field.
                    ret_string = ret_string + ch_ForQuote + mapiMessageObj.Subject.Replace("\"", "") + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                try
                {
                    string str_BodyCSV = mapiMessageObj.Body;
                    str_BodyCSV = str_BodyCSV.Replace("\"", "");
                    // After quote removal, a body longer than 32500 characters is cut to its first
                    // 32500. For example, a 40000-character body keeps characters 0 to 32499.
                    if (str_BodyCSV.Length > 32500)
                    {
                        str_BodyCSV = str_BodyCSV.Remove(32500);
                    }
                    ret_string = ret_string + ch_ForQuote + str_BodyCSV + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                try
                {
                    string str_FROMCSV = mapiMessageObj.SenderEmailAddress;
                    str_FROMCSV = str_FROMCSV.Replace("\"", "");
                    // In the sender, To and Cc fields, commas also become semicolons, so "a, b" is
                    // written as "a; b".
                    str_FROMCSV = str_FROMCSV.Replace(",", ";");
                    ret_string = ret_string + ch_ForQuote + str_FROMCSV + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                try
                {
                    string str_ToCSV = mapiMessageObj.DisplayTo;
                    str_ToCSV = str_ToCSV.Replace("\"", "");
                    str_ToCSV = str_ToCSV.Replace(",", ";");
                    ret_string = ret_string + ch_ForQuote + str_ToCSV + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                try
                {
                    string str_CCCSV = mapiMessageObj.DisplayCc;
                    str_CCCSV = str_CCCSV.Replace("\"", "");
                    str_CCCSV = str_CCCSV.Replace(",", ";");
                    ret_string = ret_string + ch_ForQuote + str_CCCSV + ch_ForQuote + ch_ForComma;
                }
                catch
                {
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                }
                string strNamesFromAttachments = string.Empty;
                string str_TempNameCSV = string.Empty;
                try
                {
                    // An attachment's name is taken from LongFileName, then DisplayName, then
                    // FileName, using the first that is not null. An attachment with none of
                    // these, or with an empty name, is neither listed nor saved. The list keeps
                    // each raw name followed by "; ".
                    foreach (MapiAttachment mapiAttachment in mapiMessageObj.Attachments)
                    {
                        str_TempNameCSV = string.Empty;
                        if (mapiAttachment.LongFileName != null)
                        {
                            str_TempNameCSV = mapiAttachment.LongFileName;
                        }
                        else if (mapiAttachment.DisplayName != null)
                        {
                            str_TempNameCSV = mapiAttachment.DisplayName;
                        }
                        else if (mapiAttachment.FileName != null)
                        {
                            str_TempNameCSV = mapiAttachment.FileName;
                        }
                        if (str_TempNameCSV.Length > 0)
                        {
                            strNamesFromAttachments += str_TempNameCSV;
                            strNamesFromAttachments += "; ";

                            try
                            {
                                // The file itself is saved under strFolderPath with a copy of the
                                // name whose : * ? > < | " \ / tab and newline characters are
                                // replaced by underscores. The listed name may therefore differ
                                // from the saved file name.
                                str_TempNameCSV.Trim();
                                str_TempNameCSV = str_TempNameCSV.Replace(':', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('*', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('?', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('>', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('<', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('|', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('"', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('\\', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('/', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('\t', '_');
                                str_TempNameCSV = str_TempNameCSV.Replace('\n', '_');

                                string tempAttPath = strFolderPath + "/" + str_TempNameCSV;
                                // If saving one attachment fails, the error is logged and the loop
                                // goes on, and that attachment's name stays in the list.
                                mapiAttachment.Save(tempAttPath);
                            }
                            catch (Exception myEx)
                            {
                                string str_ErrorMessage2 = string.Format("{0} exception caught", myEx);
                                Log.WriteErrorLog(" " + str_ErrorMessage2 + " in ThreadRunFunc60 func");
                            }
                        }
                    }
                    ret_string = ret_string + ch_ForQuote + strNamesFromAttachments + ch_ForQuote + ch_ForComma;
                }
                catch (Exception myEx)
                {
                    // An exception in the enumeration itself writes an empty attachment field.
                    // Names gathered before the failure are dropped from the row, though files
                    // already saved stay on disk.
                    ret_string = ret_string + ch_ForQuote + ch_ForQuote + ch_ForComma;
                    string str_ErrorMessage1 = string.Format("{0} exception caught", myEx);
                    Log.WriteErrorLog(" " + str_ErrorMessage1 + " in ThreadRunFunc61 func");
                }
                try
                {
                    // The folder path column is only written when at least one name was listed.
                    // Rows without named attachments therefore have one field fewer than rows with
                    // them.
                    if (strNamesFromAttachments.Length > 0)
                    {
                        ret_string = ret_string + ch_ForQuote + strFolderPath + ch_ForQuote + ch_ForComma;
                    }
                }
                catch (Exception myEx)
                {
                    string str_ErrorMessage1 = string.Format("{0} exception caught", myEx);
                    Log.WriteErrorLog(" " + str_ErrorMessage1 + " in ThreadRunFunc62 func");
                }
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage1 = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage1 + " in ThreadRunFunc63 func");
            }
            return ret_string;
        }

        /// <summary>
        /// Builds a base filename from subject, sender and date parts using the pattern in
        /// SelectedNamingCon, which runs from 0 to 9. Any other value returns an empty string.
        /// Subject and sender come from mailMessages, while date parts come from the MAPI
        /// DeliveryTime.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, MailMessage mailMessages, int iFileNo)
        {
            string ret_string = string.Empty;
            string str_SubForFileName = string.Empty;
            string str_FromForFileName = string.Empty;
            string str_Day = string.Empty;
            string str_Month = string.Empty;
            string str_Year = string.Empty;
            string str_Hour = string.Empty;
            string str_Minute = string.Empty;
            string str_Second = string.Empty;
            try
            {
                // The subject gets the same underscore replacement as the filters. If Subject is
                // null, the error is logged, the subject part stays empty and the name is still
                // built, so pattern 0 then starts with "_".
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    str_SubForFileName = mailMessages.Subject.ToString();
                    str_SubForFileName.Trim();
                    str_SubForFileName = str_SubForFileName.Replace(':', '_');    //char 1
                    str_SubForFileName = str_SubForFileName.Replace('*', '_');    //char 2
                    str_SubForFileName = str_SubForFileName.Replace('?', '_');    //char 3
                    str_SubForFileName = str_SubForFileName.Replace('>', '_');    //char 4
                    str_SubForFileName = str_SubForFileName.Replace('<', '_');    //char 5
                    str_SubForFileName = str_SubForFileName.Replace('|', '_');    //char 6
                    str_SubForFileName = str_SubForFileName.Replace('"', '_');    //char 7
                    str_SubForFileName = str_SubForFileName.Replace('\\', '_');    //char 8
                    str_SubForFileName = str_SubForFileName.Replace('/', '_');    //char 9
                    str_SubForFileName = str_SubForFileName.Replace('\t', '_');    //char 10
                    str_SubForFileName = str_SubForFileName.Replace('\n', '_');    //char 11
                }
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in GetSavingName01 func");
            }
            try
            {
                // The sender is taken from From.ToString() with the same character replacement. If
                // From is null, the sender part stays empty and the error is logged.
                if (mailMessages.From.ToString().Length > 0)
                {
                    str_FromForFileName = mailMessages.From.ToString();
                    str_FromForFileName.Trim();
                    str_FromForFileName = str_FromForFileName.Replace(':', '_');    //char 1
                    str_FromForFileName = str_FromForFileName.Replace('*', '_');    //char 2
                    str_FromForFileName = str_FromForFileName.Replace('?', '_');    //char 3
                    str_FromForFileName = str_FromForFileName.Replace('>', '_');    //char 4
                    str_FromForFileName = str_FromForFileName.Replace('<', '_');    //char 5
                    str_FromForFileName = str_FromForFileName.Replace('|', '_');    //char 6
                    str_FromForFileName = str_FromForFileName.Replace('"', '_');    //char 7
                    str_FromForFileName = str_FromForFileName.Replace('\\', '_');    //char 8
                    str_FromForFileName = str_FromForFileName.Replace('/', '_');    //char 9
                    str_FromForFileName = str_FromForFileName.Replace('\t', '_');    //char 10
                    str_FromForFileName = str_FromForFileName.Replace('\n', '_');    //char 11
                }
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in GetSavingName02 func");
            }
            try
            {
                // Date parts are not zero-padded, so day 5 of month 3 gives "5-3", not "05-03". As
                // a result, names sorted as text do not sort by date.
                str_Day = mapiMessage.DeliveryTime.Day.ToString();
                str_Month = mapiMessage.DeliveryTime.Month.ToString();
                str_Year = mapiMessage.DeliveryTime.Year.ToString();
                str_Hour = mapiMessage.DeliveryTime.Hour.ToString();
                str_Minute = mapiMessage.DeliveryTime.Minute.ToString();
                str_Second = mapiMessage.DeliveryTime.Second.ToString();
            }
            catch(Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                // The mailMessages.Date parts are used only when reading DeliveryTime throws. If
                // this fallback throws too, the exception leaves the method.
                str_Day = mailMessages.Date.Day.ToString();
                str_Month = mailMessages.Date.Month.ToString();
                str_Year = mailMessages.Date.Year.ToString();
                str_Hour = mailMessages.Date.Hour.ToString();
                str_Minute = mailMessages.Date.Minute.ToString();
                str_Second = mailMessages.Date.Second.ToString();

                Log.WriteErrorLog(" " + str_ErrorMessage + " in GetSavingName03 func");
            }

            // Pattern 0 is subject_D-M-Y. Pattern 1 is from_subject_Y-M-D and pattern 2 is
            // from_subject_D-M-Y. Pattern 3 is D-M-Y_from_subject. Pattern 4 is "Y-M-D
            // H_Mi_S_from_subject" with a space after the date. Pattern 7 is M-D-Y_subject_from
            // and pattern 8 is Y-M-D_from_subject.
            if (SelectedNamingCon == 0)
            {
                ret_string = str_SubForFileName + "_" + str_Day + "-" + str_Month + "-" + str_Year;
            }
            else if (SelectedNamingCon == 1)
            {
                ret_string = str_FromForFileName + "_" + str_SubForFileName + "_" + str_Year + "-" + str_Month + "-" + str_Day;
            }
            else if (SelectedNamingCon == 2)
            {
                ret_string = str_FromForFileName + "_" + str_SubForFileName + "_" + str_Day + "-" + str_Month + "-" + str_Year;
            }
            else if (SelectedNamingCon == 3)
            {
                ret_string = str_Day + "-" + str_Month + "-" + str_Year + "_" + str_FromForFileName + "_" + str_SubForFileName;
            }
            else if (SelectedNamingCon == 4)
            {
                ret_string = str_Year + "-" + str_Month + "-" + str_Day + " " + str_Hour + "_" + str_Minute + "_" + str_Second + "_" + str_FromForFileName + "_" + str_SubForFileName;
            }
            else if (SelectedNamingCon == 5)
            {
                // Patterns 5 and 6 join hour and minute with no separator and leave out seconds.
                // So 1:15 and 11:05 both end in "115", and two messages in the same minute get the
                // same name.
                ret_string = str_Year + "-" + str_Month + "-" + str_Day + "-" + str_Hour + str_Minute;
            }
            else if (SelectedNamingCon == 6)
            {
                ret_string = str_FromForFileName + "_" + str_Year + "-" + str_Month + "-" + str_Day + "-" + str_Hour + str_Minute;
            }
            else if (SelectedNamingCon == 7)
            {
                ret_string = str_Month + "-" + str_Day + "-" + str_Year + "_" + str_SubForFileName + "_" + str_FromForFileName;
            }
            else if (SelectedNamingCon == 8)
            {
                ret_string = str_Year + "-" + str_Month + "-" + str_Day + "_" + str_FromForFileName + "_" + str_SubForFileName;
            }
            else if (SelectedNamingCon == 9)
            {
                // Pattern 9 ignores the message and uses only the caller's number, so 42 gives
                // "42".
                ret_string = iFileNo.ToString();
            }
            return ret_string;
        }

        /// <summary>
        /// Creates CONFIGFILEPATH if it is missing, then writes strFileName there with
        /// FileMode.Create. That mode truncates an existing file, so calling this again discards
        /// any entries appended earlier. The new file holds one encrypted header line. Errors are
        /// only logged.
        /// </summary>
        public void CreateConfigFile(string strFileName)
        {
            try
            {
                if (!Directory.Exists(CONFIGFILEPATH))
                {
                    Directory.CreateDirectory(CONFIGFILEPATH);
                }
                FileStream fs = new FileStream(CONFIGFILEPATH + "/" + strFileName, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                // The header is Constants.PRODUCTNAMEDIR plus " config File", encrypted with
                // Constants.SECURITY_KEY. Each line is encrypted on its own, so readers decrypt
                // the file one line at a time.
                string strdfwfwf341 = Security.Encrypt(Constants.PRODUCTNAMEDIR + " config File", Constants.SECURITY_KEY);
                m_streamWriter.WriteLine(strdfwfwf341);
                m_streamWriter.Close();
                fs.Close();
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in CreateConfigFile func");
            }
            return;
        }

        /// <summary>
        /// Appends one line, encrypted with Constants.SECURITY_KEY, to CONFIGFILENAMEWITHPATH.
        /// FileMode.Append creates the file if it is missing, but not its directory, and a failure
        /// is only logged. Readers find an entry by a leading key, so an entry written as "PType:2"
        /// reads back as "2".
        /// </summary>
        public void AddEntryInToConfigFile(string strData)
        {
            try
            {
                FileStream fs = new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Append, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                string strdfwfwf341 = Security.Encrypt(strData, Constants.SECURITY_KEY);
                m_streamWriter.WriteLine(strdfwfwf341);
                m_streamWriter.Close();
                fs.Close();
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in AddEntryInToConfigFile func");
            }
            return;
        }


        /// <summary>
        /// Returns "1" when the file is missing. On any exception it also returns "1", after
        /// logging and showing a modal warning. Otherwise it returns the text after the key on the
        /// first decrypted line that contains strDataToRead, or "" when no line does. Lines are
        /// decrypted with Constants.ENC_DEC_KEY.
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string return_text = "";
            try
            {
                string filepath = CONFIGFILEPATH + "/" + strFileName;
                if (!File.Exists(filepath))
                {
                    return "1";
                }
                StreamReader m_streamReader = new StreamReader(new FileStream(filepath, FileMode.Open, FileAccess.Read));
                string str_Line;
                while ((str_Line = m_streamReader.ReadLine()) != null)
                {
                    string str_Temp = Security.Decrypt(str_Line, Constants.ENC_DEC_KEY);
                    // Contains matches the key anywhere in the line, but Substring cuts by the
                    // key's length from the start of the line. The value is therefore only the
                    // text after the key when the key begins the line.
                    if (str_Temp.Contains(strDataToRead))
                    {
                        return_text = str_Temp.Substring(strDataToRead.Length);
                        break;
                    }
                }
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in RConfig");
                NSAlert myAlert2 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "ErrorCode008: Error in reading product config file. ",
                    Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate)
                };
                myAlert2.RunModal();
                return_text = "1";
            }
            return return_text;
        }

        /// <summary>
        /// Returns 3 after a modal alert when the config file is missing, and also shows and
        /// enables ActLic so the user can reactivate. Otherwise it returns 1 or 2 from the first
        /// "PType:" line whose value is exactly "1" or "2", 0 when no such line exists, and 1 after
        /// logging when any exception is thrown.
        /// </summary>
        public int CheckProductType()
        {
            int iValueToRet = 0;//Demo product
            try
            {
                if (!File.Exists(CONFIGFILENAMEWITHPATH))
                {
                    NSAlert myAlert5 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "Product config file is missing. You have to re-activate your product.",
                        Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate)
                    };
                    myAlert5.RunModal();
                    ActLic.Hidden = false;
                    ActLic.Enabled = true;
                    return 3;   // need to reactivate
                }
                StreamReader m_streamReader = new StreamReader(new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Open, FileAccess.Read));
                string str_Line;
                while ((str_Line = m_streamReader.ReadLine()) != null)
                {
                    // Lines here are decrypted with Constants.SECURITY_KEY, the key the writers in
                    // this class use.
                    string decryptedLine = Security.Decrypt(str_Line, Constants.SECURITY_KEY);
                    if (decryptedLine.Contains("PType:"))
                    {
                        // Substring(6) drops the six characters of "PType:", which assumes the key
                        // starts the line. Any value other than "1" or "2", such as "3", does not
                        // stop the loop, so a later line can still decide the result, and with no
                        // later match the result stays 0.
                        string strType = decryptedLine.Substring(6);
                        if (strType == "1")//Demo product
                        {
                            iValueToRet = 1;
                            break;
                        }
                        else if (strType == "2")//full product
                        {
                            iValueToRet = 2;
                            break;
                        }
                    }
                }
            }
            catch (Exception myEx)
            {
                string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                Log.WriteErrorLog(" " + str_ErrorMessage + " in CheckProductType func");
                iValueToRet = 1;//Demo product
            }
            return iValueToRet;
        }

        /// <summary>
        /// A product type of "2" sets the standard title and refills Tab2Combo with twelve output
        /// formats. Type "3" sets the pro title. Anything else gets the demo title, including the
        /// "1" that ReadEntryFromConfigFile returns for a missing or unreadable file. Only the type
        /// "2" branch touches the combo.
        /// </summary>
        public void PostActivation()
        {
            strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);

                    //Tab2Combo
                    Tab2Combo.RemoveAllItems();
                    Tab2Combo.AddItem("PST");
                    Tab2Combo.AddItem("EML");
                    Tab2Combo.AddItem("EMLX");
                    Tab2Combo.AddItem("MSG");
                    Tab2Combo.AddItem("MBOX");
                    Tab2Combo.AddItem("HTML");
                    Tab2Combo.AddItem("MHT");
                    Tab2Combo.AddItem("CSV");
                    Tab2Combo.AddItem("Thunderbird");
                    Tab2Combo.AddItem("OLM");

                    Tab2Combo.AddItem("DOC");
                    Tab2Combo.AddItem("TXT");
                    // The combo was cleared before the items were added, so index 0 is always
                    // "PST".
                    Tab2Combo.SelectItem(0);
                }
                catch (Exception myEx)
                {
                    string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                    Log.WriteErrorLog(" " + str_ErrorMessage + " in VC.PA01");
                }
            }
            else
            {
                try
                {
                    if (strProductType == "3")
                    {
                        SetWindowTitle(Constants.PRO_PRODUCTNAME);
                    }
                    else
                    {
                        SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                    }
                }
                catch (Exception myEx)
                {
                    string str_ErrorMessage = string.Format("{0} exception caught", myEx);
                    Log.WriteErrorLog(" " + str_ErrorMessage + " in VC.PA02");
                }
            }
        }

        /// <summary>
        /// Pairs pagesListArr[i] with inputListFinPSTFolderInfo[i] and with the i-th entries of
        /// ConvertedEMailsPerFolderCountList and FailedEMailsPerFolderCountList, so each of those
        /// must have at least pagesListArr.Count items. One thread-pool item is queued per folder
        /// and the method returns without waiting for them. The final status update is queued right
        /// away, not after the workers finish.
        /// </summary>
        public void SavePagesToPSTFolders()
        {
            for (int i = 0; i < pagesListArr.Count; i++)
            {
                List<ImapPageInfo> subpageList = pagesListArr[i];
                // folderIndex and subpageList are fresh locals in each pass, so each queued
                // delegate keeps its own folder. Capturing the loop variable i directly would give
                // every delegate the value i has after the loop ends.
                int folderIndex = i;

                try
                {
                    ThreadPool.QueueUserWorkItem(delegate (object o)
                    {
                        foreach (ImapPageInfo subpgInfo in subpageList)
                        {
                            foreach (ImapMessageInfo subinfo in subpgInfo.Items)
                            {
                                // A status refresh is queued on the main thread before each
                                // message, after each page and after each folder's work.
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                                MailMessage fetchedMessage = null;
                                try
                                {
                                    try
                                    {
                                        // A fetch that throws is logged and leaves fetchedMessage
                                        // null. The next check then counts it as failed and moves
                                        // to the next message.
                                        fetchedMessage = imapClient.FetchMessage(subinfo.UniqueId);
                                    }
                                    catch (Exception myEx)
                                    {
                                        string strErrorMessage = string.Format("{0} exception caught", myEx);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.0004");
                                    }
                                    if (fetchedMessage == null)
                                    {
                                        FailedEMailsPerFolderCountList[folderIndex]++;
                                        continue;
                                    }
                                    try
                                    {
                                        // If setting UTF-8 body encoding fails, the error is only
                                        // logged and conversion is still attempted.
                                        fetchedMessage.BodyEncoding = Encoding.UTF8;
                                    }
                                    catch (Exception myEx)
                                    {
                                        string strErrorMessage = string.Format("{0} exception caught", myEx);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.0002");
                                    }
                                    MapiMessage mapiMessage = null;
                                    try
                                    {
                                        // The fetched message is converted to a Unicode
                                        // MapiMessage, the form AddMessage takes for the PST
                                        // folder. A conversion failure leaves it null and is
                                        // counted as failed.
                                        mapiMessage = MapiMessage.FromMailMessage(fetchedMessage, MapiConversionOptions.UnicodeFormat);
                                    }
                                    catch (Exception myEx)
                                    {
                                        string strErrorMessage = string.Format("{0} exception caught", myEx);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.0003");
                                    }
                                    if (mapiMessage == null)
                                    {
                                        FailedEMailsPerFolderCountList[folderIndex]++;
                                        continue;
                                    }
                                    try
                                    {
                                        inputListFinPSTFolderInfo[folderIndex].AddMessage(mapiMessage);
                                        // The converted counter rises only after AddMessage
                                        // returns, and a failed add raises the failed counter
                                        // instead. Each worker only changes the entries at its own
                                        // folderIndex.
                                        ConvertedEMailsPerFolderCountList[folderIndex]++;
                                    }
                                    catch (Exception myEx)
                                    {
                                        string strErrorMessage = string.Format("{0} exception caught", myEx);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.0005");
                                        FailedEMailsPerFolderCountList[folderIndex]++;
                                    }
                                }
                                catch (Exception myEx)
                                {
                                    // An exception that reaches this catch, such as an index
                                    // outside a counter list, is logged without raising either
                                    // counter.
                                    string strErrorMessage = string.Format("{0} exception caught", myEx);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.0001");
                                }
                            }
                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });
                    });
                }
                catch (Exception myEx)
                {
                    string strErrorMessage = string.Format("{0} exception caught", myEx);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.0006");
                }
            }
            BeginInvokeOnMainThread(() =>
            {
                UpdateExportStatus();
            });
        }

        /// <summary>
        /// Shows a modal Abort, Retry and Ignore alert and reports the choice in
        /// IMAPAppendAlertReturnFlag. Abort sets SkipFile and sets the flag to 1. Ignore sets the
        /// flag to 1 and leaves SkipFile alone. Retry reconnects the destination client and sets
        /// the flag to 0.
        /// </summary>
        public void IMAPAppendAlert()
        {
            try
            {
                string AlertMessage = "Some problem encountered while saving the message, Try Again?";
                NSAlert appendAlert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                    InformativeText = AlertMessage,
                    MessageText = "Message Saving failed"
                };
                appendAlert.AddButton("Abort");
                appendAlert.AddButton("Retry");
                appendAlert.AddButton("Ignore");

                // AppKit returns 1000 for the first button added, 1001 for the second and 1002 for
                // the third. In the order the buttons were added, these are Abort, Retry and
                // Ignore.
                nint nresp = appendAlert.RunModal();

                if (nresp == 1000)
                {
                    SkipFile = true;
                    IMAPAppendAlertReturnFlag = 1;
                }
                if (nresp == 1001)
                {
                    // The old destination client is disposed before the port is parsed and a new
                    // client is built. The new client uses the stored host, user and password, a
                    // Timeout of 40000 and SecurityOptions.Auto.
                    imapClientDest.Dispose();
                    // int.Parse throws on a non-numeric port, which lands in the outer catch and sets
                    // the flag to 0.
                    int port = int.Parse(IMAPPortDest);
                    try
                    {
                        imapClientDest = new ImapClient(IMAPHostDest, port, IMAPEmailDest, IMAPPassDest);
                        imapClientDest.Timeout = 40000;
                        imapClientDest.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;
                        // The flag is set to 0 only after the new client is fully configured. If
                        // construction throws, the inner catch logs it and the flag keeps its
                        // earlier value.
                        IMAPAppendAlertReturnFlag = 0;
                    }
                    catch (Exception myex)
                    {
                        string strErrorMessage1 = string.Format("{0} exception caught", myex);
                        Log.WriteErrorLog(" " + strErrorMessage1 + " in VC.IAA01");
                    }
                }
                if (nresp == 1002)
                {
                    IMAPAppendAlertReturnFlag = 1;
                }
            }
            catch (Exception myex)
            {
                string strErrorMessage1 = string.Format("{0} exception caught", myex);
                Log.WriteErrorLog(" " + strErrorMessage1 + " in VC.IAA02");
                // An exception from showing the alert or disposing the old client also lands here
                // and sets the flag to 0.
                IMAPAppendAlertReturnFlag = 0;
            }
        }

    }//PartialClassEnd
}//NameSpace
