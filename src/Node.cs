using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// A mail folder in the Tab2 tree. State 2 means checked for backup, 0 unchecked.
    /// </summary>
    public class Node : NSObject
    {
        public string Name = "Root";
        public string FullName;
        public string root;
        public string UpdatedStr;
        public int fileCount;
        public int State;
        public Node Parent;
        public List<Node> NodeList = new List<Node>();

        public IEnumerable<Node> leaf => NodeList;

        public bool HasChildren => NodeList.Count > 0;
    }
}
