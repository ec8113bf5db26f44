namespace MacMBoxExport
{
    /// <summary>The argument of a worker that handles one folder: its index in inputListFin.</summary>
    public class ThreadParam
    {
        public int index;
    }
}
