/*
 * Signs in to a source IMAP mailbox from the first tab, then moves the window to the second tab,
 * where a folder tree is filled on a background worker. The login routine chooses hosts by
 * provider name. It tries the entered host and then up to two fallbacks. On failure it picks a
 * main-thread alert from the exception text, and it returns 0 on success and 1 on failure.
 * NextButtonClick_Tab1_Thread drives the flow: unless the connection flag is already set it calls
 * IMAPLogin, queues status, progress and button updates on the main thread, and starts a second
 * worker for the tree. Shared state includes iTab1SourceConnectionStatus, iLibFlag,
 * sourceLoginFlag, StopFlag, Tab2StopFlag and nodeTree, and two reachability helpers open a fixed
 * URL before any login.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using Aspose.Email.Clients.Imap;

using MailBee.ImapMail;
using Aspose.Email.Clients;
using System.Net;
using Aspose.Email.Mapi;
using System.Net.Mail;




namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {


        #region Misc procedure






        /// <summary>
        /// Creates an IMAP client for the selected source from Tab1SourceHost, Tab1SourcePort,
        /// Tab1SourceEmail and Tab1SourcePass. It returns 0 and sets sourceLoginFlag on success,
        /// and returns 1 on failure, handing the client back through the ref parameter. Each failed
        /// attempt is logged with its own tag. A final failure becomes an alert queued with
        /// BeginInvokeOnMainThread, since AppKit views must only be changed on the main thread.
        /// </summary>
        public int Tab1NextThread_Login(ref ImapClient imapClientObj)
        {



            // The outer try catches whatever the branch handlers do not, mainly the port parse,
            // and picks an alert from the exception text the same way they do.
            try
            {
                // A non-numeric or out-of-range port throws here and ends in the outer catch, which
                // shows the generic alert.
                int portNumber = Int32.Parse(Tab1SourcePort);
                // Amazon Workmail tries the entered host and then two fixed regional hosts, each
                // with a Timeout of 10000. The first attempt that does not throw wins, and control
                // falls through to the success path below.
                if (selectedSource == "Amazon Workmail")
                {
                    try
                    {
                        // Any exception from constructing the client or from setting Timeout moves
                        // on to the next host.
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 10000;
                    }

                    catch (System.Exception ex2)
                    {
                        // failureError1 keeps the text of the first attempt's exception. That
                        // text, not the later ones, decides which alert is shown when all three
                        // attempts fail.
                        string failureError1 = string.Format("{0} exception caught", ex2);
                        Log.WriteErrorLog(" " + failureError1 + " in VC.T1NT_L01001");

                        try
                        {
                            // If the constructor threw, the assignment never happened, so this
                            // disposes whatever the variable held before: the object the caller
                            // passed in, or a client whose Timeout assignment threw.
                            imapClientObj?.Dispose();
                            // The second attempt ignores the entered host and uses a fixed
                            // regional endpoint with the same port and credentials.
                            imapClientObj = new ImapClient("imap.mail.us-west-2.awsapps.com", portNumber, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 10000;
                        }
                        catch (System.Exception ex3)
                        {
                            string failureError2 = string.Format("{0} exception caught", ex3);
                            Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L01002");

                            try
                            {
                                imapClientObj?.Dispose();
                                imapClientObj = new ImapClient("imap.mail.us-west-1.awsapps.com", portNumber, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 10000;
                            }
                            catch (System.Exception ex4)
                            {
                                string failureError3 = string.Format("{0} exception caught", ex4);
                                Log.WriteErrorLog(" " + failureError3 + " in VC.T1NT_L01003");
                                // After the last fallback fails, the client is disposed but the
                                // ref variable is not set to null, so callers must go by the
                                // return value rather than the variable.
                                imapClientObj?.Dispose();

                                // The alert is chosen by a case-insensitive search of the
                                // formatted exception text. "Invalid Credentials" and "NO LOGIN
                                // failed" both lead to IMAPLoginAlert. For example, a first
                                // failure containing "NO LOGIN failed" shows IMAPLoginAlert even
                                // if both fallbacks then timed out.
                                if (failureError1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    // string.Format of an exception uses its ToString text, which
                                    // begins with the exception's type name, so a first failure of
                                    // a timeout exception type matches here and gets the timeout
                                    // alert.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });

                                    return 1;
                                }
                                else
                                {
                                    // Any other first-failure text gets the generic login error.
                                    // Every path that ends in this innermost handler returns 1.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });

                                    return 1;
                                }


                            }

                        }
                    }
                }

                else if (selectedSource == "GoDaddy")
                {
                    // GoDaddy runs the same three-step cascade as Workmail: the entered host, then
                    // two fixed regional hosts, with a Timeout of 10000 on each.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 10000;
                    }

                    catch (System.Exception ex2)
                    {
                        // The log tags for this branch run from L01004 to L01006, so the log shows
                        // how far the cascade got before it failed.
                        string failureError1 = string.Format("{0} exception caught", ex2);
                        Log.WriteErrorLog(" " + failureError1 + " in VC.T1NT_L01004");

                        try
                        {
                            imapClientObj?.Dispose();
                            // The first fallback host is used with the entered port unchanged, so
                            // a port that only the entered host accepts fails here as well.
                            imapClientObj = new ImapClient("imap.europe.secureserver.net", portNumber, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 10000;
                        }
                        catch (System.Exception ex3)
                        {
                            string failureError2 = string.Format("{0} exception caught", ex3);
                            Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L01005");

                            try
                            {
                                imapClientObj?.Dispose();
                                imapClientObj = new ImapClient("imap.asia.secureserver.net", portNumber, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 10000;
                            }
                            catch (System.Exception ex4)
                            {
                                string failureError3 = string.Format("{0} exception caught", ex4);
                                Log.WriteErrorLog(" " + failureError3 + " in VC.T1NT_L01006");
                                imapClientObj?.Dispose();

                                if (failureError1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });

                                    return 1;
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });

                                    return 1;
                                }
                            }

                        }
                    }
                }

                else if (selectedSource == "Horde Webmail")
                {
                    // Horde Webmail also makes up to three attempts, with a Timeout of 15000 each:
                    // the entered host, the same host without a leading "mail.", and the domain
                    // part of the email address.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 15000;
                    }

                    catch (System.Exception ex2)
                    {
                        string failureError1 = string.Format("{0} exception caught", ex2);
                        Log.WriteErrorLog(" " + failureError1 + " in VC.T1NT_L01007");
                        try
                        {
                            imapClientObj?.Dispose();
                            String Tab1Host_New = Tab1SourceHost;
                            // Only a leading "mail." is removed. For example, "mail.example.com"
                            // becomes "example.com".
                            Tab1Host_New = Tab1Host_New.StartsWith("mail.") ? Tab1Host_New.Substring(5) : Tab1Host_New;
                            // If the entered host has no "mail." prefix, this second attempt
                            // connects to exactly the same host as the first.
                            imapClientObj = new ImapClient(Tab1Host_New, portNumber, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 15000;
                        }
                        catch (System.Exception ex3)
                        {
                            string failureError2 = string.Format("{0} exception caught", ex3);
                            Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L01008");
                            try
                            {
                                imapClientObj?.Dispose();
                                String Tab1Host_New = Tab1SourceHost;
                                int ie = Tab1SourceEmail.IndexOf("@");
                                if (ie != -1)
                                {
                                    Tab1Host_New = Tab1SourceEmail.Substring(ie + 1);
                                }

                                imapClientObj = new ImapClient(Tab1Host_New, portNumber, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 15000;
                            }
                            catch (System.Exception ex4)
                            {
                                string failureError3 = string.Format("{0} exception caught", ex4);
                                Log.WriteErrorLog(" " + failureError3 + " in VC.T1NT_L01009");
                                imapClientObj?.Dispose();
                                // As in the other provider branches, only the first attempt's
                                // exception text picks the alert, even though three attempts
                                // failed.
                                if (failureError1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });

                                    return 1;
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });

                                    return 1;
                                }


                            }


                        }
                    }
                }

                else if (selectedSource == "IBM Verse")
                {
                    // IBM Verse tries the entered host and then two fixed regional hosts, with a
                    // Timeout of 10000 each, and logs tags L010010 to L010012.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 10000;
                    }

                    catch (System.Exception ex2)
                    {
                        string failureError1 = string.Format("{0} exception caught", ex2);
                        Log.WriteErrorLog(" " + failureError1 + " in VC.T1NT_L010010");

                        try
                        {
                            imapClientObj?.Dispose();
                            // This fallback keeps the entered port and credentials and only
                            // replaces the host.
                            imapClientObj = new ImapClient("imap.notes.ap.collabserv.com", portNumber, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 10000;
                        }
                        catch (System.Exception ex3)
                        {
                            string failureError2 = string.Format("{0} exception caught", ex3);
                            Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L010011");


                            try
                            {
                                imapClientObj?.Dispose();
                                imapClientObj = new ImapClient("imap.notes.ce.collabserv.com", portNumber, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 10000;
                            }
                            catch (System.Exception ex4)
                            {
                                string failureError3 = string.Format("{0} exception caught", ex4);
                                Log.WriteErrorLog(" " + failureError3 + " in VC.T1NT_L010012");
                                imapClientObj?.Dispose();

                                if (failureError1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });

                                    return 1;
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });

                                    return 1;
                                }


                            }

                        }
                    }
                }

                else if (selectedSource == "EarthLink"
                || selectedSource == "BlueHost"
                || selectedSource == "HostGator"
                || selectedSource == "HostMonster"
                || selectedSource == "DreamHost"
                || selectedSource == "SiteGround"
                || selectedSource == "IceWarp Cloud"
                || selectedSource == "Roundcube Webmail"
                || selectedSource == "SquirrelMail Webmail"
                || selectedSource == "Zimbra Cloud"
                || selectedSource == "Axigen"
                || selectedSource == "SmarterMail"
                || selectedSource == "Network Solutions")
                {
                    // These providers share the Horde cascade of entered host, host without
                    // "mail." and email domain, with a Timeout of 15000. Each handler logs its own
                    // tag, from L010013 to L010015.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 15000;
                    }

                    catch (System.Exception ex2)
                    {
                        string failureError1 = string.Format("{0} exception caught", ex2);
                        Log.WriteErrorLog(" " + failureError1 + " in VC.T1NT_L010013");
                        try
                        {
                            imapClientObj?.Dispose();
                            String Tab1Host_New = Tab1SourceHost;
                            // Same leading "mail." rule as the Horde branch. A host such as
                            // "imap.example.com" passes through unchanged, so this attempt equals
                            // the first.
                            Tab1Host_New = Tab1Host_New.StartsWith("mail.") ? Tab1Host_New.Substring(5) : Tab1Host_New;
                            imapClientObj = new ImapClient(Tab1Host_New, portNumber, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 15000;
                        }
                        catch (System.Exception ex3)
                        {
                            string failureError2 = string.Format("{0} exception caught", ex3);
                            Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L010014");
                            try
                            {
                                imapClientObj?.Dispose();
                                String Tab1Host_New = Tab1SourceHost;
                                int ie = Tab1SourceEmail.IndexOf("@");
                                if (ie != -1)
                                {
                                    Tab1Host_New = Tab1SourceEmail.Substring(ie + 1);
                                }

                                imapClientObj = new ImapClient(Tab1Host_New, portNumber, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 15000;
                            }
                            catch (System.Exception ex4)
                            {
                                string failureError3 = string.Format("{0} exception caught", ex4);
                                Log.WriteErrorLog(" " + failureError3 + " in VC.T1NT_L010015");
                                imapClientObj?.Dispose();
                                if (failureError1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    return 1;
                                }
                                else if (failureError1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });

                                    return 1;
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });

                                    return 1;
                                }


                            }



                        }
                    }
                }

                else
                {
                    // Any other source name gets a single attempt, with no fallback host and no
                    // Timeout set.
                    try
                    {
                        imapClientObj = new ImapClient(Tab1SourceHost, portNumber, Tab1SourceEmail, Tab1SourcePass);
                        // SecurityOptions.Auto is set only in this branch. The provider branches
                        // leave the security option as the constructor set it.
                        imapClientObj.SecurityOptions = SecurityOptions.Auto;
                    }
                    catch (System.Exception ex5)
                    {
                        string failureError = string.Format("{0} exception caught", ex5);
                        Log.WriteErrorLog(" " + failureError + " in VC.T1NT_L01");
                        // This branch picks the alert from the single attempt's own exception. Its
                        // default alert is IMAPAlert rather than the IMAPLoginError used by the
                        // provider branches.
                        if (failureError.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPLoginAlert();
                            });

                            return 1;
                        }
                        else if (failureError.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPLoginAlert();
                            });

                            return 1;
                        }
                        else if (failureError.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPTimeOutAlert();
                            });

                            return 1;
                        }
                        else
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPAlert();
                            });

                            return 1;
                        }
                    }


                    String accessToken = imapClientObj.AccessToken;
                    String connection = imapClientObj.CurrentConnection;




                    // A null client is logged and reported as failure, and no alert is shown.
                    if (imapClientObj == null)
                    {
                        Log.WriteErrorLog("imapclient is null in VC.T1NT_L02");
                        return 1;
                    }

                }





                // Reached only when some attempt in the chosen branch did not throw. This method
                // sets sourceLoginFlag to true here and never resets it.
                sourceLoginFlag = true;


                // The success code is the same whichever host won, so callers cannot tell from it
                // whether a fallback was used.
                return 0;
            }

            catch (System.Exception ex)
            {
                // Applies the same text-based classification as the inner handlers to the
                // exception that escaped them, with IMAPAlert as the default.
                string failureError2 = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError2 + " in VC.T1NT_L03");
                if (failureError2.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPLoginAlert();
                    });

                    return 1;
                }
                else if (failureError2.IndexOf("NO LOGIN failed", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPLoginAlert();
                    });

                    return 1;
                }
                else if (failureError2.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPTimeOutAlert();
                    });

                    return 1;
                }
                else
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPAlert();
                    });

                    return 1;
                }
            }
        }

        /// <summary>
        /// Stops the first tab's progress animation. Background code calls it through
        /// BeginInvokeOnMainThread because it changes an AppKit control.
        /// </summary>
        public void StopTab1ProgressBar()
        {
            Tab1ProgressBar.StopAnimation(this);
        }

        /// <summary>
        /// Sets the connection label after a failed login. ChangeTab1StatusTextSuccess below sets
        /// the text for the opposite outcome, and the sign-in worker queues one or the other.
        /// </summary>
        public void ChangeTab1StatusTextFailure()
        {
            Tab1ConnectionStatusText.StringValue = "Unable to connect.";
        }

        public void ChangeTab1StatusTextSuccess()
        {
            Tab1ConnectionStatusText.StringValue = "Connected";
        }

        /// <summary>
        /// Puts the second tab into its busy state before the tree is filled. The wait cursor
        /// spins, both start-backup buttons are disabled, the stop button is enabled, and then the
        /// second tab is selected.
        /// </summary>
        public void ChangeTab1ToTab2Status()
        {
            UnHideTab2TreeStatusUI();
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
            Tab2StartBackup.Enabled = false;
            Tab3StartBackup.Enabled = false;
            Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
            // Clears the secondary wait message so that text from an earlier scan does not stay on
            // screen next to the new one.
            Tab2WaitMessage.StringValue = "";
            Tab2StopButton.Enabled = true;


            // TabView.Item takes a zero-based index, so 1 is the second tab.
            var secondTab = TabView.Item(1);
            TabView.Select(secondTab);

        }

        /// <summary>
        /// Used after a fresh login. It swaps which left pane is visible, shows the tree status UI,
        /// runs StartEmailBackupClick, then selects the second tab.
        /// </summary>
        public void CallTab2()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;

            UnHideTab2TreeStatusUI();

            // StartEmailBackupClick is called directly with this controller as the sender.
            StartEmailBackupClick(this);

            var secondTab = TabView.Item(1);
            TabView.Select(secondTab);
        }

        /// <summary>
        /// Used when the source is already connected. It shows the second tab without a new scan:
        /// the wait cursor is visible but not animating, the stop button is disabled and the tree
        /// status UI is hidden.
        /// </summary>
        public void CallTab2WithoutLogin()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StopAnimation(this);
            Tab2StopButton.Enabled = false;

            HideTab2TreeStatusUI();

            var secondTab = TabView.Item(1);
            TabView.Select(secondTab);
        }

        /// <summary>
        /// Tries Tab1NextThread_LoginForLib1 first and calls Tab1NextThread_Login only when that
        /// returns 1. iLibFlag records which path connected, and it is left unchanged when both
        /// paths fail and 1 is returned.
        /// </summary>
        public int IMAPLogin()
        {

            if (Tab1NextThread_LoginForLib1() == 1)
            {
                if (Tab1NextThread_Login() == 1)
                {
                    return 1;
                }


                // 2 means the first path failed and the second one connected.
                iLibFlag = 2;
                return 0;
            }
            iLibFlag = 1;

            return 0;
        }



        /// <summary>
        /// DoWork handler for the first tab's login action. It runs off the main thread, so every
        /// UI change is queued with BeginInvokeOnMainThread, while the flags and nodeTree are
        /// written directly on this thread.
        /// </summary>
        private void NextButtonClick_Tab1_Thread(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            // A previous successful run skips the login and shows the existing tree through
            // CallTab2WithoutLogin.
            if (iTab1SourceConnectionStatus == false)
            {

                // On failure the status text, progress bar and buttons are reset. The connection
                // flag stays false, so the next click retries the login.
                if (IMAPLogin() == 1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeTab1StatusTextFailure();
                    });
                    BeginInvokeOnMainThread(() =>
                    {
                        StopTab1ProgressBar();
                    });
                    iTab1SourceConnectionStatus = false;

                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });

                    // Returning here skips the tree worker, so nothing is scanned after a failed
                    // login.
                    return;
                }



                // The stop flags are cleared before the new scan, so a stop requested in an
                // earlier session does not end this one.
                StopFlag = false;
                Tab2StopFlag = 0;

                // The tree's root node is named after the source email address.
                nodeTree.Name = Tab1SourceEmail;
                nodeTree.FullName = Tab1SourceEmail;
                nodeTree.root = Tab1SourceEmail;



                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab1StatusTextSuccess();
                });
                BeginInvokeOnMainThread(() =>
                {
                    StopTab1ProgressBar();
                });
                // Set before the tree fill starts, so a later click takes the no-login branch even
                // if the scan below fails.
                iTab1SourceConnectionStatus = true;



                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab1ToTab2Status();
                });


                BeginInvokeOnMainThread(() =>
                {
                    CallTab2();
                });

                // A separate worker fills the tree. RunWorkerAsync returns at once, so this
                // handler re-enables the login buttons while the scan is still running.
                System.ComponentModel.BackgroundWorker bworkerTab1Next = new System.ComponentModel.BackgroundWorker();
                bworkerTab1Next.DoWork += new System.ComponentModel.DoWorkEventHandler(Tab1NextThread_FillTreeData);
                bworkerTab1Next.RunWorkerAsync();



                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });

            }

            else
            {
                // Both UI steps are queued in order, so the second tab is shown before the buttons
                // are enabled again.
                BeginInvokeOnMainThread(() =>
                {
                    CallTab2WithoutLogin();
                });

                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });
            }



        }



        /// <summary>
        /// Clears the second tab's tree and refills it from the source. InvokeOnMainThread waits
        /// until ClearTab2Tree has run, so FillDataForTab2Tree never starts while the old tree is
        /// still being cleared.
        /// </summary>
        private void Tab1NextThread_FillTreeData(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            try
            {
                InvokeOnMainThread(() =>
                {
                    ClearTab2Tree();
                });

                // FillDataForTab2Tree runs on this worker thread, not on the main thread.
                FillDataForTab2Tree();
                //  ----- Post-thread UI updates --------
                BeginInvokeOnMainThread(() =>
                {
                    Tab2UIStatusUpdatePostFolderScan();
                });

            }

            catch (System.Exception ex)
            {
                // On failure the busy cursor is stopped and the post-scan status update still
                // runs, so the second tab leaves its busy state. The exception is logged and not
                // rethrown.
                BeginInvokeOnMainThread(() =>
                {
                    Tab2StopBusyCursor();
                });

                BeginInvokeOnMainThread(() =>
                {
                    Tab2UIStatusUpdatePostFolderScan();
                });



                string failureError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError + " in VC.bkThreadTab1Next_DoWork func");
            }






        }





        /// <summary>
        /// Enables the login and reset buttons together. Exceptions from the controls are logged
        /// and not thrown.
        /// </summary>
        public void EnableTab1LoginButton()
        {
            try
            {
                Tab1LoginButton.Enabled = true;
                Tab1ResetButton.Enabled = true;
            }
            catch (System.Exception ex2)
            {
                string failureError = string.Format("{0} exception caught", ex2);
                Log.WriteErrorLog(" " + failureError + " in VC.ENB01");
            }
        }

        /// <summary>
        /// Disables both buttons together and logs any exception under its own tag.
        /// </summary>
        public void DisableTab1LoginButton()
        {

            try
            {
                Tab1LoginButton.Enabled = false;
                Tab1ResetButton.Enabled = false;
            }
            catch (System.Exception ex2)
            {
                string failureError = string.Format("{0} exception caught", ex2);
                Log.WriteErrorLog(" " + failureError + " in VC.EBB01");
            }

        }
        /// <summary>
        /// Tests reachability with a synchronous WebClient.OpenRead of
        /// Constants.INTERNET_CHECK_URL. The stream is disposed without being read, because opening
        /// it is the test. On success Tab1LoginProc is queued on the main thread and true is
        /// returned.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    using (var stream = client.OpenRead(Constants.INTERNET_CHECK_URL))
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            Tab1LoginProc();
                        });
                        return true;
                    }
                }
            }

            catch (System.Exception ex2)
            {
                // The failure path sets the progress bar and status text directly on the calling
                // thread, but queues the button re-enable. It logs the failure and returns false.
                Tab1ProgressBar.StopAnimation(this);
                Tab1ConnectionStatusText.StringValue = "Connection failed. No internet.";
                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });

                string failureError = string.Format("{0} exception caught", ex2);
                Log.WriteErrorLog(" " + failureError + " in VC.CFIC01");
                // false tells the caller that the login procedure was not started.
                return false;
            }
        }

        /// <summary>
        /// Runs the same reachability test with no UI side effects, for callers that only need the
        /// answer. Failures are logged under their own tag.
        /// </summary>
        public bool CheckForInternetConnection1()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead(Constants.INTERNET_CHECK_URL))
                    {
                        // Returning inside the using blocks still disposes the stream and the
                        // client first.
                        return true;
                    }
                }
            }

            catch (System.Exception ex)
            {
                string failureError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + failureError + " in VC.CFIC1.01");
                return false;
            }
        }


        #endregion


    }

}
