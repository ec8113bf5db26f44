namespace MacMBoxExport
{
    /// <summary>The export types of Tab2Combo: file formats, then mailbox targets.</summary>
    public enum ExportOptions
    {
        PST, EML, EMLX, MSG, MBOX, HTML, MHT, CSV, TB, OLM, DOC, TXT, PDF,
        IMAP, GMAIL, G_SUITE, YAHOO, REDIFF, OFFICE365, OUTLOOK
    }
}
