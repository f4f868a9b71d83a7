using System.Collections.Generic;

namespace Extra.Acme
{
    /// <summary>
    /// Analytics breadcrumbs of the current level: its three-digit number and the steps done so far.
    /// </summary>
    public class ActionList
    {
        public static readonly ActionList Instance = new ActionList();

        public List<string> _listTrueAction = new List<string>();
        public string _numberlevel;
    }
}
