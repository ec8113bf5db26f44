/*
 * Fixed strings shared by the app: product and file names built from the namespace name, the
 * config key text, the internet-check page, IMAP ports, help text and pages, and for each mail
 * provider an IMAP host and, for most, the default address domain with its "@". StartBackupClick
 * takes IMAP_PORT and the GMAIL, YAHOO, REDIFF and OUTLOOK hosts from here for the named
 * destination types. Because the names start from nameof, renaming the namespace also renames the
 * config file and the log folder.
 */
using System;

namespace MacMBoxExport
{
    /// <summary>
    /// Product names, config and log settings, help pages, and each provider's IMAP host and
    /// default address domain (the _ID values, with their "@").
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// nameof gives the namespace name as text, "MacMBoxExport", so the names below read for
        /// example "MacMBoxExport Pro" and "MacMBoxExport.cfg".
        /// </summary>
        public const string PRODUCTNAMEDIR = nameof(MacMBoxExport);
        public const string PRODUCTNAMEDEMO = PRODUCTNAMEDIR + " (Trial Edition)";
        public const string STANDARD_PRODUCTNAME = PRODUCTNAMEDIR + " Standard";
        public const string PRO_PRODUCTNAME = PRODUCTNAMEDIR + " Pro";
        public const string CONFIGFILE = PRODUCTNAMEDIR + ".cfg";
        /// <summary>
        /// ENC_DEC_KEY is the same text as SECURITY_KEY, so anything keyed with either one reads
        /// back with the other.
        /// </summary>
        public const string SECURITY_KEY = PRODUCTNAMEDIR + " config";
        public const string ENC_DEC_KEY = SECURITY_KEY;

        /// <summary>The page that CheckForInternetConnection opens; MACMBOX_INTERNET_CHECK_URL overrides it.</summary>
        public static readonly string INTERNET_CHECK_URL = Environment.GetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL") ?? "http://www.google.com";

        /// <summary>
        /// Ports are kept as strings because the destination port is taken from a text field; 993
        /// is the standard port for IMAP over TLS.
        /// </summary>
        public const string IMAP_PORT = "993";
        /// <summary>
        /// The PROTON entries pair a loopback host with their own port, so that provider is reached
        /// through a program on this machine rather than a remote server.
        /// </summary>
        public const string IMAP_PORT_PROTON = "1143";
        public const string PROTON_HOST = "127.0.0.1";

        /// <summary>
        /// Shown when the TB export type finds no local profile; it asks the user to start the mail
        /// client once or pick another export type.
        /// </summary>
        public const string TAB3_TB_HELP_TEXT = "Thunderbird profile not found. Install Thunderbird and start it once, or choose another export type.";

        /// <summary>
        /// Help pages: the first is general IMAP help, and each of the rest belongs to the provider
        /// in its name.
        /// </summary>
        public const string IMAPHELPURL = "https://en.wikipedia.org/wiki/Internet_Message_Access_Protocol";
        public const string GMAIL_HELP_LINK = "https://support.google.com/accounts/answer/185833";
        public const string YAHOO_HELP_LINK = "https://help.yahoo.com/kb/SLN15241.html";
        public const string AOL_HELP_LINK = "https://help.aol.com/articles/Create-and-manage-app-password";
        public const string GMX_HELP_LINK = "https://support.gmx.com/pop-imap/toggle.html";
        public const string PROTON_HELP_LINK = "https://proton.me/support/protonmail-bridge-install";
        public const string YANDEX_HELP_LINK = "https://yandex.com/support/id/authorization/app-passwords.html";

        public const string ONEAND1_HOST = "imap.1and1.com", ONEAND1_ID = "@1and1.com";
        public const string ONE26_HOST = "imap.126.com", ONE26_ID = "@126.com";
        public const string ONE63_HOST = "imap.163.com", ONE63_ID = "@163.com";
        public const string AIM_HOST = "imap.aim.com", AIM_ID = "@aim.com";
        /// <summary>
        /// These four hosts have no ID, so they carry no default address domain.
        /// </summary>
        public const string AMAZON_HOST = "imap.mail.us-east-1.awsapps.com";
        public const string GODADDY_HOST = "imap.secureserver.net";
        public const string IBMV_HOST = "imap.notes.na.collabserv.com";
        public const string NAMECHEAP_HOST = "mail.privateemail.com";
        public const string AOL_HOST = "imap.aol.com", AOL_ID = "@aol.com";
        public const string ARCOR_HOST = "imap.arcor.de", ARCOR_ID = "@arcor.de";
        public const string ARUBA_HOST = "imaps.aruba.it", ARUBA_ID = "@aruba.it";
        public const string ATNT_HOST = "imap.mail.att.net", ATNT_ID = "@att.net";
        public const string BOL_HOST = "imap.bol.com.br", BOL_ID = "@bol.com.br";
        public const string BTMAIL_HOST = "mail.btinternet.com", BTMAIL_ID = "@btinternet.com";
        public const string BTOPENWORLDMAIL_HOST = "mail.btopenworld.com", BTOPENWORLDMAIL_ID = "@btopenworld.com";
        public const string CENTURY_HOST = "mail.centurylink.net", CENTURY_ID = "@centurylink.net";
        public const string CHARTER_HOST = "mobile.charter.net", CHARTER_ID = "@charter.net";
        public const string COMCAST_HOST = "imap.comcast.net", COMCAST_ID = "@comcast.net";
        public const string COX_HOST = "imap.cox.net", COX_ID = "@cox.net";
        public const string FASTMAIL_HOST = "imap.fastmail.com", FASTMAIL_ID = "@fastmail.com";
        public const string FAST_WEBNET_HOST = "imap.fastwebnet.it", FAST_WEBNET_ID = "@fastwebnet.it";
        public const string ICLOUD_HOST = "imap.mail.me.com", ICLOUD_ID = "@icloud.com";
        public const string GMX_HOST = "imap.gmx.com", GMX_ID = "@gmx.com";
        /// <summary>
        /// GMAIL_HOST also serves G_SUITE destinations, and OUTLOOK_HOST serves both OFFICE365 and
        /// OUTLOOK, as chosen in StartBackupClick.
        /// </summary>
        public const string GMAIL_HOST = "imap.gmail.com", GMAIL_ID = "@gmail.com";
        public const string OUTLOOK_HOST = "outlook.office365.com", OUTLOOK_ID = "@outlook.com";
        public const string YAHOO_HOST = "imap.mail.yahoo.com", YAHOO_ID = "@yahoo.com";
        public const string KPN_HOST = "imap.kpnmail.nl", KPN_ID = "@kpnmail.nl";
        public const string LIBERO_HOST = "imapmail.libero.it", LIBERO_ID = "@libero.it";
        public const string LYCOS_HOST = "imap.mail.lycos.com", LYCOS_ID = "@lycos.com";
        public const string MAILRU_HOST = "imap.mail.ru", MAILRU_ID = "@mail.ru";
        public const string MAIL2WORLD_HOST = "imap.mail2world.com", MAIL2WORLD_ID = "@mail2world.com";
        public const string MWEB_HOST = "imap.mweb.co.za", MWEB_ID = "@mweb.co.za";
        public const string NAVER_HOST = "imap.naver.com", NAVER_ID = "@naver.com";
        public const string O2PL_HOST = "poczta.o2.pl", O2PL_ID = "@o2.pl";
        /// <summary>
        /// PROTON_ID has no host of its own; the host for it is PROTON_HOST above.
        /// </summary>
        public const string PROTON_ID = "@proton.me";
        public const string QQCOM_HOST = "imap.qq.com", QQCOM_ID = "@qq.com";
        public const string RACKSPACE_HOST = "secure.emailsrvr.com", RACKSPACE_ID = "@rackspace.com";
        public const string REDIFF_HOST = "imap.rediffmail.com", REDIFF_ID = "@rediffmail.com";
        public const string SAPO_HOST = "imap.sapo.pt", SAPO_ID = "@sapo.pt";
        public const string SHAW_HOST = "imap.shaw.ca", SHAW_ID = "@shaw.ca";
        public const string SKY_HOST = "imap.tools.sky.com", SKY_ID = "@sky.com";
        public const string STOFA_HOST = "imap.stofanet.dk", STOFA_ID = "@stofanet.dk";
        public const string SWISSCOM_HOST = "imaps.bluewin.ch", SWISSCOM_ID = "@bluewin.ch";
        /// <summary>
        /// Some hosts serve more than one ID: TALK21 shares BTMAIL's host, VAOL shares AOL's and
        /// VYAHOO shares YAHOO's.
        /// </summary>
        public const string TALK21_HOST = "mail.btinternet.com", TALK21_ID = "@talk21.com";
        public const string TELENET_HOST = "imap.telenet.be", TELENET_ID = "@telenet.be";
        /// <summary>
        /// An ID need not match its host's domain, as with TELSTRA here and WANADOO below.
        /// </summary>
        public const string TELSTRA_HOST = "imap.telstra.com", TELSTRA_ID = "@bigpond.com";
        public const string TELUS_HOST = "imap.telus.net", TELUS_ID = "@telus.net";
        public const string TISCALI_HOST = "imap.tiscali.it", TISCALI_ID = "@tiscali.it";
        public const string T_ONLINE_HOST = "secureimap.t-online.de", T_ONLINE_ID = "@t-online.de";
        /// <summary>
        /// VAOL_ID and VYAHOO_ID hold the same domain, so the domain alone cannot tell which host
        /// to use.
        /// </summary>
        public const string VAOL_HOST = "imap.aol.com", VAOL_ID = "@verizon.net";
        public const string VYAHOO_HOST = "imap.mail.yahoo.com", VYAHOO_ID = "@verizon.net";
        public const string VIDEOTRON_HOST = "imap.videotron.ca", VIDEOTRON_ID = "@videotron.ca";
        public const string VIRGIN_HOST = "imap.virginmedia.com", VIRGIN_ID = "@virginmedia.com";
        public const string WANADOO_HOST = "imap.orange.fr", WANADOO_ID = "@wanadoo.fr";
        public const string WEB_DE_HOST = "imap.web.de", WEB_DE_ID = "@web.de";
        public const string WINDSTREAM_HOST = "imap.windstream.net", WINDSTREAM_ID = "@windstream.net";
        public const string YANDEX_HOST = "imap.yandex.com", YANDEX_ID = "@yandex.com";
        public const string YEAH_HOST = "imap.yeah.net", YEAH_ID = "@yeah.net";
        public const string ZOHO_HOST = "imap.zoho.com", ZOHO_ID = "@zoho.com";
    }
}
