using System;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// Appends to the saving log (the report that "Show Report" opens) and to the error log beside
    /// it, in Desktop/TalsaTix/PRODUCTNAMEDIR.
    /// </summary>
    public static class Log
    {
        static readonly object sync = new object();

        public static void WriteLog(string text) => Append("SavingLog.txt", text);

        public static void WriteErrorLog(string text) => Append("ErrorLog.txt", DateTime.Now.ToString("s") + text);

        static void Append(string fileName, string text)
        {
            lock (sync)
            {
                try
                {
                    string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create) + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(folder + "/" + fileName, text + Environment.NewLine);
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the work it reports on.
                }
            }
        }
    }
}
