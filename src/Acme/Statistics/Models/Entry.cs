using System;
using Acme.Statistics.Enums;

namespace Acme.Statistics.Models
{
    [Serializable]
    public class Entry
    {
        public string Key;
        public double Total;

        /// <summary>
        /// Every value key reads the cumulative count.
        /// </summary>
        public double this[ValueKey key]
        {
            get { return Total; }
        }
    }
}
