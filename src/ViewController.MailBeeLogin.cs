/*
 * Signs in to the source IMAP account with the MailBee Imap class, trying a chain of hosts picked
 * by the provider name in selectedSource. Both overloads read the shared Tab1SourceHost,
 * Tab1SourcePort, Tab1SourceEmail and Tab1SourcePass fields and set the shared sourceLoginFlag.
 * Each returns 0 at the first Login that succeeds, or 1 when every attempt fails or the port
 * cannot be parsed. The parameterless overload leaves the session in the objMailBee field, while
 * the ref overload leaves it in the caller's variable and never touches that field. Every attempt
 * sits in its own try block, logs any exception under its own tag and falls through to the next
 * host.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using MailBee.ImapMail;
using Foundation;
using AppKit;


namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region MailBeeLib
        #region Login
        /// <summary>
        /// On success, objMailBee holds a logged-in Imap and the method returns 0; on failure it
        /// returns 1. "Amazon Workmail", "GoDaddy" and "IBM Verse" try the entered host, then two
        /// fixed hosts. "Horde Webmail" and the thirteen-name group try the entered host, then that
        /// host without a leading "mail.", then the email's domain. Any other name gets one attempt
        /// on the entered host. At most three Connect calls happen per call, all on the same port.
        /// </summary>
        public int Tab1NextThread_LoginForLib1()
        {
            try
            {
                // int.Parse throws on an empty, non-numeric or out-of-range port such as
                // "99999999999". The outer catch then returns 1 without touching sourceLoginFlag,
                // so a value left from an earlier call stays as it was.
                int sourcePort = int.Parse(Tab1SourcePort);

                // Set by each failed attempt in a named branch and cleared at the start of the
                // next one, so a fallback runs only when every attempt before it has failed.
                bool tryNextOne = false;
                // Replaces whatever Imap the field held. Each named branch replaces it again
                // before its first attempt; only the final else branch connects with this
                // instance.
                objMailBee = new Imap();

                // Provider names are matched with case-sensitive string equality, so "godaddy"
                // falls to the final else branch and gets no fallback hosts. Within this branch, a
                // refused Login and a thrown exception both set tryNextOne. So if the entered host
                // refuses Login and the us-west-2 attempt throws, the us-west-1 attempt still
                // runs.
                if (selectedSource == "Amazon Workmail")
                {
                    try
                    {
                        // A fresh Imap for this branch, so no state from an earlier call's session
                        // carries into the first attempt.
                        objMailBee = new Imap();

                        // The entered host comes first; the fixed hosts below are tried only after
                        // it fails.
                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            // The full email is the user name for every host in the chain, and the
                            // password is never altered between attempts.
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                // Returns with the session still open in objMailBee; the caller
                                // works with that connection from here.
                                return 0;
                            }
                            else
                            {
                                // Login was refused on an open connection, so it is closed; the
                                // same object then connects to the next host.
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            // A false Connect moves on to the next host. Any leftover connected
                            // state is handled by the IsConnected check at the start of that
                            // attempt.
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        // Formatting the exception into {0} writes its ToString, which holds the
                        // type, message and stack trace, into the error log.
                        string msg = string.Format("{0} exception caught", se);
                        // Each attempt has its own tag, so the log shows which host of which
                        // branch threw.
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101001");
                        // An exception counts as a failure just like a refused Login, so the chain
                        // goes on rather than aborting the method.
                        tryNextOne = true;
                    }
                    // Each fallback reuses the Imap object from the attempt before it, disconnected
                    // first if it is still connected (as after a Login that threw), instead of
                    // creating a new one.
                    if (tryNextOne)
                    {
                        // The try wraps only this attempt, so a throw here is logged and the
                        // following host is still tried.
                        try
                        {
                            // Cleared first, so only a failure of this attempt opens the next one.
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // First fixed Workmail host. The port entered for the source is reused
                            // unchanged, since no per-host port exists in this chain.
                            if (objMailBee.Connect("imap.mail.us-west-2.awsapps.com", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    // Closed before the last Workmail host is tried with the same
                                    // object.
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101002");
                            tryNextOne = true;
                        }
                    }
                    // Reached only if the entered host and the first fixed host have both failed.
                    if (tryNextOne)
                    {
                        try
                        {
                            // Reset again so the shared cleanup after the branch is reached only
                            // when this last attempt also fails.
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // Last host for this provider. If it also fails, control leaves the
                            // branch for the shared cleanup that returns 1.
                            if (objMailBee.Connect("imap.mail.us-west-1.awsapps.com", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101003");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "GoDaddy")
                {
                    // Same three-step pattern as the Workmail branch, with the two secureserver
                    // hosts as fallbacks: Europe first, then Asia.
                    try
                    {
                        objMailBee = new Imap();

                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101004");
                        tryNextOne = true;
                    }
                    // Entered host failed: the Europe host is next.
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // Connected with the same port as the entered host.
                            if (objMailBee.Connect("imap.europe.secureserver.net", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101005");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            // Reached only after the entered host and the Europe host both failed.
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // Final GoDaddy host; a failure here ends the branch with no further
                            // host.
                            if (objMailBee.Connect("imap.asia.secureserver.net", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101006");
                            tryNextOne = true;
                        }
                    }
                }

                else if (selectedSource == "Horde Webmail")
                {
                    try
                    {
                        objMailBee = new Imap();

                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101007");
                        tryNextOne = true;
                    }
                    // Second attempt: the entered host with its leading "mail." removed.
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            // Only a leading "mail." is removed, so "mail.example.com" becomes
                            // "example.com". A host without a leading "mail." is unchanged and
                            // gets retried as is. A null host throws here, and the catch below
                            // handles it.
                            newServer = newServer.StartsWith("mail.") ? newServer.Substring(5) : newServer;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // If the host had no "mail." prefix, this repeats the first attempt on
                            // the same host.
                            if (objMailBee.Connect(newServer, sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    // Closed so the email-domain attempt can reuse this object.
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101008");
                            tryNextOne = true;
                        }
                    }
                    // Third attempt: the host is taken from the email address.
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            int i = Tab1SourceEmail.IndexOf("@");
                            if (i != -1)
                            {
                                newServer = Tab1SourceEmail.Substring(i + 1);
                            }
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            if (objMailBee.Connect(newServer, sourcePort))
                            {
                                // Login still uses the full address, not the part before "@".
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101009");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "IBM Verse")
                {
                    try
                    {
                        // IBM Verse tries the entered host, then the ap and ce collabserv hosts,
                        // in that order.
                        objMailBee = new Imap();

                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101010");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // First fixed collabserv host, with the entered port.
                            if (objMailBee.Connect("imap.notes.ap.collabserv.com", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            // Searching the log for "101001" also matches this tag "1010011", so
                            // search with the full tag.
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010011");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // Last collabserv host; if it fails, the branch ends and the method
                            // returns 1.
                            if (objMailBee.Connect("imap.notes.ce.collabserv.com", sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010012");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "EarthLink" ||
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
                    selectedSource == "Network Solutions")
                {
                    // Thirteen provider names share this branch, with the same derived fallbacks
                    // as Horde Webmail: stripped host, then email domain.
                    try
                    {
                        objMailBee = new Imap();

                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010013");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            // Same rule as the Horde branch: a leading "mail." is removed, so
                            // "mail.example.com" is tried as "example.com".
                            newServer = newServer.StartsWith("mail.") ? newServer.Substring(5) : newServer;
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            // As in the Horde branch, a host without "mail." is simply retried
                            // unchanged.
                            if (objMailBee.Connect(newServer, sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010014");
                            tryNextOne = true;
                        }
                    }
                    // Last attempt for the group: the domain taken from the email.
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;

                            string newServer = Tab1SourceHost;

                            int i = Tab1SourceEmail.IndexOf("@");
                            if (i != -1)
                            {
                                newServer = Tab1SourceEmail.Substring(i + 1);
                            }
                            if (objMailBee.IsConnected)
                                objMailBee.Disconnect();
                            if (objMailBee.Connect(newServer, sourcePort))
                            {
                                if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBee.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101015");
                            tryNextOne = true;
                        }
                    }
                }
                else
                {
                    // Any provider not named above, "Gmail" for example: one attempt on the
                    // entered host, using the Imap created at the top of the method, with no
                    // fallback.
                    try
                    {
                        // tryNextOne is not read after this branch; whenever Login does not return
                        // here, the method goes on to the shared failure path.
                        tryNextOne = false;
                        // No IsConnected check precedes this Connect, since the object was created
                        // fresh at the top of the method.
                        if (objMailBee.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBee.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        // Unlike the other catches, this one leaves tryNextOne as it is; only the
                        // shared failure path follows.
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL10016");
                    }
                }
                // Shared failure path for every branch, reached only when no attempt returned 0.
                // Any Imap left connected is closed, the flag is cleared, and 1 tells the caller
                // the sign-in failed.
                if (objMailBee.IsConnected)
                    objMailBee.Disconnect();
                sourceLoginFlag = false;
                return (1);
            }
            catch (Exception se)
            {
                // Reached by a bad port in int.Parse, or by anything thrown outside the
                // per-attempt try blocks, including the final Disconnect. sourceLoginFlag is left
                // as it was.
                string msg = string.Format("{0} exception caught", se);
                Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL10019");
                return (1);
            }
        }
        /// <summary>
        /// Same host chains and return codes as the parameterless overload. Here each branch's
        /// first attempt assigns a new Imap to the caller's variable, so the caller receives the
        /// connection and the objMailBee field is left alone. sourceLoginFlag is still the shared
        /// field. Unlike the other overload, the final else branch also creates its own Imap before
        /// its single attempt.
        /// </summary>
        public int Tab1NextThread_LoginForLib1(ref Imap objMailBeeL)
        {
            try
            {
                // A port that int.Parse rejects jumps to the outer catch before any Imap is
                // assigned, so the caller's variable keeps what it held.
                int sourcePort = int.Parse(Tab1SourcePort);
                bool tryNextOne = false;
                if (selectedSource == "Amazon Workmail")
                {
                    try
                    {
                        // Assigned through the ref parameter at once, so even if Connect throws,
                        // the caller's variable already holds this new object.
                        objMailBeeL = new Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                // The caller's variable now holds the logged-in session.
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        // Tags in this overload end in "L", which tells its log lines apart from
                        // the other overload's.
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101001L");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            // This check covers a Login that threw after Connect had succeeded.
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect("imap.mail.us-west-2.awsapps.com", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    // Success on the first fallback host; the caller's variable
                                    // holds this session.
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101002L");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            // Last Workmail host, tried with the same object and port.
                            if (objMailBeeL.Connect("imap.mail.us-west-1.awsapps.com", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101003L");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "GoDaddy") 
                {
                    try
                    {
                        // GoDaddy tries the entered host, then the Europe and Asia secureserver
                        // hosts.
                        objMailBeeL = new Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101004L");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            // Closes any connection left by the entered-host attempt before the
                            // Europe host is tried.
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect("imap.europe.secureserver.net", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101005L");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect("imap.asia.secureserver.net", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101006L");
                            tryNextOne = true;
                        }
                    }
                }

                else if (selectedSource == "Horde Webmail")
                {
                    try
                    {
                        // Horde: entered host, then the stripped host, then the email domain, all
                        // in the caller's object.
                        objMailBeeL = new Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101007L");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;

                            string newServer = Tab1SourceHost;
                            // A leading "mail." in the host is removed: "mail.example.com" becomes
                            // "example.com". A host without it is retried unchanged.
                            newServer = newServer.StartsWith("mail.") ? newServer.Substring(5) : newServer;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            // When the host had no "mail." prefix, this is the same host as the
                            // first attempt.
                            if (objMailBeeL.Connect(newServer, sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101008L");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            int i = Tab1SourceEmail.IndexOf("@");
                            if (i != -1)
                            {
                                newServer = Tab1SourceEmail.Substring(i + 1);
                            }
                            // Also closes a connection left by a stripped-host Login that threw.
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect(newServer, sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101009L");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "IBM Verse")
                {
                    try
                    {
                        // IBM Verse: entered host, then the ap and ce collabserv hosts.
                        objMailBeeL = new Imap();

                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101010L");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            // First collabserv fallback, on the entered port.
                            if (objMailBeeL.Connect("imap.notes.ap.collabserv.com", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010011L");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect("imap.notes.ce.collabserv.com", sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010012L");
                            tryNextOne = true;
                        }
                    }
                }
                else if (selectedSource == "EarthLink" ||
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
                    selectedSource == "Network Solutions")
                {
                    // The same thirteen names as in the other overload share this branch and its
                    // derived fallbacks.
                    try
                    {
                        objMailBeeL = new Imap();

                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010013L");
                        tryNextOne = true;
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            // Same leading "mail." removal as the Horde branch: "mail.example.com"
                            // becomes "example.com"; a null host throws into the catch below.
                            newServer = newServer.StartsWith("mail.") ? newServer.Substring(5) : newServer;
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            if (objMailBeeL.Connect(newServer, sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL1010014L");
                            tryNextOne = true;
                        }
                    }
                    if (tryNextOne)
                    {
                        try
                        {
                            tryNextOne = false;
                            string newServer = Tab1SourceHost;
                            // Domain after the first "@", or the entered host when there is none.
                            int i = Tab1SourceEmail.IndexOf("@");
                            if (i != -1)
                            {
                                newServer = Tab1SourceEmail.Substring(i + 1);
                            }
                            if (objMailBeeL.IsConnected)
                                objMailBeeL.Disconnect();
                            // Third and last attempt for the group in this overload.
                            if (objMailBeeL.Connect(newServer, sourcePort))
                            {
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                                {
                                    sourceLoginFlag = true;
                                    return 0;
                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    tryNextOne = true;
                                }
                            }
                            else
                            {
                                tryNextOne = true;
                            }
                        }
                        catch (Exception se)
                        {
                            string msg = string.Format("{0} exception caught", se);
                            Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL101015L");
                            tryNextOne = true;
                        }
                    }
                }
                else
                {
                    try
                    {
                        tryNextOne = false;
                        // Unlike the parameterless overload, a fresh Imap is made here, replacing
                        // whatever object the caller passed in.
                        objMailBeeL = new Imap();
                        if (objMailBeeL.Connect(Tab1SourceHost, sourcePort))
                        {
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass))
                            {
                                sourceLoginFlag = true;
                                return 0;
                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                tryNextOne = true;
                            }
                        }
                        else
                        {
                            tryNextOne = true;
                        }
                    }
                    catch (Exception se)
                    {
                        string msg = string.Format("{0} exception caught", se);
                        // No fallback follows, so this catch only logs.
                        Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL10016L");
                    }
                }
                // Every attempt in the chosen branch failed. The caller's variable still holds the
                // last Imap used, which is not logged in, and is disconnected here.
                if (objMailBeeL != null && objMailBeeL.IsConnected)
                    objMailBeeL.Disconnect();
                // The shared flag is cleared only on this path; the outer catch below leaves it
                // unchanged.
                sourceLoginFlag = false;
                return (1);
            }
            catch (Exception se)
            {
                string msg = string.Format("{0} exception caught", se);
                // A throw from int.Parse lands here before any Imap is assigned, so the caller's
                // variable is left as passed.
                Log.WriteErrorLog(" " + msg + " in VC.T1NT_LFL10019L");
                return (1);
            }
        }
        #endregion
        #endregion
    }
}
