/*
 * Signs in to the source IMAP mailbox by building an Aspose.Email ImapClient from the Tab1 host,
 * port, address and password, and stores it in the shared imapClient field. The selectedSource
 * string picks a branch. Several branches retry with up to two other host names before giving up,
 * and each failed attempt is logged with its own tag. When every attempt fails, the first
 * exception's text picks a login, timeout or generic alert, which is shown on the main thread. The
 * method returns 0 and sets sourceLoginFlag when a client is built, and returns 1 otherwise.
 */
using System;
using System.Threading;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Foundation;
using MailBee.ImapMail;
using MailBee.Mime;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {


        #region AsyncFunctions

        #region Tab1NextThreadData

        /// <summary>
        /// Returns 0 when imapClient holds a client that was built without throwing, and 1 on any
        /// failure. On failure an alert has already been queued to the main thread. sourceLoginFlag
        /// is only ever set to true here and is never cleared, so after a failed call it keeps its
        /// earlier value. The imapClient field is overwritten by each attempt, so a client from an
        /// earlier call is replaced.
        /// </summary>
        public int Tab1NextThread_Login()
        {
            // This outer try catches what the branch handlers let through, such as a port that
            // fails to parse. Such errors are logged under a separate tag.
            try
            {
                // Int32.Parse throws on empty, non-numeric or out-of-range text such as
                // "99999999999". The outer catch then handles it, and no client is created. The
                // same parsed port is reused for every fallback host.
                int nPort = Int32.Parse(Tab1SourcePort);
                // This branch and the next two each make three attempts: the typed host, then two
                // fixed regional hosts. Only when the third attempt throws does the method report
                // failure.
                if (selectedSource == "Amazon Workmail")
                {
                    try
                    {
                        // A failure here can come from the constructor or from the Timeout setter.
                        // Either one sends control to the first fallback.
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        // ex.ToString() includes the exception type name, message, stack trace and
                        // any inner exceptions. The keyword searches below therefore match text
                        // from any of these, not just the message.
                        var mex = $"{ex} exception caught";
                        // Each attempt logs under its own distinct tag, so the log shows which
                        // attempt in which branch failed.
                        Log.WriteErrorLog(" "+ mex + " in VC.T1NT_L01001");

                        try
                        {

                            // If the constructor threw, the assignment never happened, so the
                            // field still holds the previous client, or null. If the Timeout
                            // setter threw, the field holds the new client. Either way, that
                            // object is disposed before it is replaced.
                            imapClient?.Dispose();
                            // The first fallback keeps the user's port, address and password and
                            // changes only the host.
                            imapClient = new ImapClient("imap.mail.us-west-2.awsapps.com", nPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 10000;
                        }
                        catch (Exception exx)
                        {
                            var mexx = $"{exx} exception caught";
                            Log.WriteErrorLog(" " + mexx + " in VC.T1NT_L01002");

                            try
                            {

                                imapClient?.Dispose();
                                // This is the last host tried for this source; its failure ends
                                // the login.
                                imapClient = new ImapClient("imap.mail.us-west-1.awsapps.com", nPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 10000;
                            }
                            catch (Exception exx1)
                            {
                                var mexx1 = $"{exx1} exception caught";
                                Log.WriteErrorLog(" " + mexx1 + " in VC.T1NT_L01003");


                                // After this dispose the field still refers to the disposed
                                // client, because it is not set to null.
                                imapClient?.Dispose();
                                // The alert is chosen from mex, the text of the first attempt on
                                // the typed host, not from the last fallback's error. The tests
                                // run in order and the first match wins. Matching ignores case
                                // under the current culture.
                                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    // AppKit UI must run on the main thread, so the alert is
                                    // queued with BeginInvokeOnMainThread. The method returns
                                    // without waiting for it to appear.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }

                                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }


                                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    // This is matched when "TimeoutException" appears anywhere in
                                    // the first exception's text, for example as an inner
                                    // exception's type name.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }

                                else
                                {
                                    // Unmatched failures in the retrying branches use
                                    // IMAPLoginError. The last branch and the outer catch use
                                    // IMAPAlert instead.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // This reports failure to the caller; sourceLoginFlag is left
                                // untouched.
                                return 1;
                            }

                        }

                    }

                }
                else if (selectedSource == "GoDaddy")
                {
                    // This branch has the same three-step pattern and timeout as the branch above,
                    // with two different fixed fallback hosts.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        var mex = $"{ex} exception caught";
                        Log.WriteErrorLog(" " + mex + " in VC.T1NT_L01004");

                        try
                        {

                            imapClient?.Dispose();
                            // Only the host differs from the first attempt; the port is the one
                            // the user entered.
                            imapClient = new ImapClient("imap.europe.secureserver.net", nPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 10000;
                        }
                        catch (Exception exx)
                        {
                            var mexx = $"{exx} exception caught";
                            Log.WriteErrorLog(" " + mexx + " in VC.T1NT_L01005");

                            try
                            {

                                imapClient?.Dispose();
                                imapClient = new ImapClient("imap.asia.secureserver.net", nPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 10000;
                            }
                            catch (Exception exx1)
                            {
                                var mexx1 = $"{exx1} exception caught";
                                Log.WriteErrorLog(" " + mexx1 + " in VC.T1NT_L01006");


                                // This failure handling matches the branch above, and it still
                                // keys the alert off the first attempt's text.
                                imapClient?.Dispose();
                                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }

                                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }


                                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }

                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // The method returns 1 here only after all three hosts have
                                // failed.
                                return 1;
                            }

                        }

                    }
                }
                else if (selectedSource == "Horde Webmail")
                {
                    // Instead of fixed hosts, the fallbacks here come from the user's input: first
                    // the typed host without a leading "mail.", then the domain of the email
                    // address. The timeout is 15000 rather than 10000.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 15000;
                    }
                    catch (Exception ex)
                    {
                        var mex = $"{ex} exception caught";
                        Log.WriteErrorLog(" " + mex + " in VC.T1NT_L01007");

                        try
                        {
                            // The client left by the failed first attempt is released before the
                            // retry.
                            imapClient?.Dispose();
                            var hostName = Tab1SourceHost;
                            // Only a leading "mail." is removed: for "mail.example.com" the retry
                            // host is "example.com".
                            hostName = hostName.StartsWith("mail.") ? hostName.Substring(5) : hostName;
                            // When the typed host does not start with "mail.", this retries the
                            // same host unchanged. StartsWith here is case-sensitive, so
                            // "Mail.example.com" is not shortened.
                            imapClient = new ImapClient(hostName, nPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 15000;
                        }
                        catch (Exception eex)
                        {
                            var meex = $"{eex} exception caught";
                            Log.WriteErrorLog(" " + meex + " in VC.T1NT_L01008");

                            try
                            {

                                imapClient?.Dispose();

                                // The host starts as the typed one, in case the address has no
                                // "@".
                                var hostName = Tab1SourceHost;
                                var sIndex = Tab1SourceEmail.IndexOf("@");
                                if (sIndex != -1)
                                    hostName = Tab1SourceEmail.Substring(sIndex + 1);
                                imapClient = new ImapClient(hostName, nPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 15000;
                            }
                            catch (Exception exx)
                            {
                                var mexx = $"{exx} exception caught";
                                Log.WriteErrorLog(" " + mexx + " in VC.T1NT_L01009");


                                // This is reached only after all three host variants have failed.
                                imapClient?.Dispose();

                                // The alert choice still depends only on the first attempt's
                                // exception text.
                                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }

                                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }


                                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }

                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // The method returns 1 here only after all three host variants
                                // have failed.
                                return 1;
                            }

                        }

                    }
                }
                else if (selectedSource == "IBM Verse")
                {
                    // This branch follows the fixed-host pattern: the typed host, then two fixed
                    // regional hosts, each with a timeout of 10000.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        var mex = $"{ex} exception caught";
                        Log.WriteErrorLog(" " + mex + " in VC.T1NT_L010010");

                        try
                        {

                            imapClient?.Dispose();
                            // The first fallback keeps the user's port and credentials with a
                            // fixed host.
                            imapClient = new ImapClient("imap.notes.ap.collabserv.com", nPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 10000;
                        }
                        catch (Exception exx)
                        {
                            var mexx = $"{exx} exception caught";
                            Log.WriteErrorLog(" " + mexx + " in VC.T1NT_L010011");

                            try
                            {

                                imapClient?.Dispose();
                                // This is the second and last fixed fallback for this source.
                                imapClient = new ImapClient("imap.notes.ce.collabserv.com", nPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 10000;
                            }
                            catch (Exception exx1)
                            {
                                var mexx1 = $"{exx1} exception caught";
                                Log.WriteErrorLog(" " + mexx1 + " in VC.T1NT_L010012");


                                // The last client is released, and then the alert is picked from
                                // the first attempt's text.
                                imapClient?.Dispose();
                                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }

                                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }


                                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }

                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // The method returns 1 here only after all three hosts have
                                // failed.
                                return 1;
                            }

                        }

                    }
                }
                else if (selectedSource == "EarthLink" || selectedSource == "BlueHost" || selectedSource == "HostGator" || selectedSource == "HostMonster" || selectedSource == "DreamHost" || selectedSource == "SiteGround" || selectedSource == "IceWarp Cloud" || selectedSource == "Roundcube Webmail" || selectedSource == "SquirrelMail Webmail" || selectedSource == "Zimbra Cloud" || selectedSource == "Axigen" || selectedSource == "SmarterMail" || selectedSource == "Network Solutions")
                {
                    // Each source named in this list shares the derived-host pattern used above:
                    // the typed host, then the host without a leading "mail.", then the email
                    // domain, each with a timeout of 15000.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = 15000;
                    }
                    catch (Exception ex)
                    {
                        var mex = $"{ex} exception caught";
                        Log.WriteErrorLog(" " + mex + " in VC.T1NT_L010013");

                        try
                        {
                            // The client from the failed first attempt is disposed before the
                            // shortened host is tried.
                            imapClient?.Dispose();
                            var hostName = Tab1SourceHost;
                            // Only a leading "mail." is removed; "mail.example.com" becomes
                            // "example.com".
                            hostName = hostName.StartsWith("mail.") ? hostName.Substring(5) : hostName;
                            imapClient = new ImapClient(hostName, nPort, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = 15000;
                        }
                        catch (Exception eex)
                        {
                            var meex = $"{eex} exception caught";
                            Log.WriteErrorLog(" " + meex + " in VC.T1NT_L010014");

                            try
                            {

                                imapClient?.Dispose();

                                // If the address has no "@", the third attempt falls back to the
                                // typed host.
                                var hostName = Tab1SourceHost;
                                var sIndex = Tab1SourceEmail.IndexOf("@");
                                if (sIndex != -1)
                                    hostName = Tab1SourceEmail.Substring(sIndex + 1);
                                imapClient = new ImapClient(hostName, nPort, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = 15000;
                            }
                            catch (Exception exx)
                            {
                                var mexx = $"{exx} exception caught";
                                Log.WriteErrorLog(" " + mexx + " in VC.T1NT_L010015");


                                // Three attempts have failed by this point; the alert is still
                                // chosen from the first one's text.
                                imapClient?.Dispose();

                                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }

                                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }


                                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }

                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // The method returns 1 here only after all three attempts have
                                // failed.
                                return 1;
                            }

                        }

                    }
                }
                else
                {
                    // Any source not named above gets a single attempt with no fallback hosts.
                    // Security options are set to Auto, and no Timeout is assigned.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, nPort, Tab1SourceEmail, Tab1SourcePass);
                        // A throw from this setter also leaves the new client in the field, even
                        // though the method then reports failure.
                        imapClient.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged under this branch's own tag. The alert is then
                        // picked by the same keyword tests, using this single attempt's text.
                        var mex = $"{ex} exception caught";
                        Log.WriteErrorLog(" " + mex + " in VC.T1NT_L01");

                        if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPLoginAlert();
                            });
                        }

                        else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPLoginAlert();
                            });
                        }


                        else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPTimeOutAlert();
                            });
                        }

                        else
                        {
                            // In this branch an unmatched error shows IMAPAlert rather than
                            // IMAPLoginError.
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPAlert();
                            });
                        }
                        // Unlike the retrying branches, there is no dispose before returning, so
                        // the field keeps whatever the failed attempt left in it.
                        return 1;
                    }

                    var accessToken = imapClient.AccessToken;
                    var connection = imapClient.CurrentConnection;

                    if (imapClient == null)
                    {
                        Log.WriteErrorLog("imapclient is null in VC.T1NT_L02");

                        return 1;
                    }
                }

                // This is reached when any branch ends with a client built without throwing,
                // whether on the first try or on a fallback. Logged errors from earlier failed
                // attempts remain in the log even on success.
                sourceLoginFlag = true;

                // A return of 0 tells the caller that imapClient is ready to use.
                return 0;
            }
            catch (Exception ex)
            {
                // This handles exceptions that escape the branch logic, such as a bad port string.
                // These errors are logged under their own tag.
                var mex = $"{ex} exception caught";
                Log.WriteErrorLog(" " + mex + " in VC.T1NT_L03");

                // The same keyword order is used here, applied to the escaping exception's full
                // ToString text.
                if (mex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPLoginAlert();
                    });
                }

                else if (mex.IndexOf("NO LOGIN failed", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPLoginAlert();
                    });
                }


                else if (mex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPTimeOutAlert();
                    });
                }

                else
                {
                    // Anything unmatched at this level shows the generic IMAPAlert.
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPAlert();
                    });
                }
                // Any error that escapes the branches ends here with failure. The imapClient field
                // is not disposed or cleared on this path.
                return 1;
            }

        }

        #endregion


        #endregion
    }
}
