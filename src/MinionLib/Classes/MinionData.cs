using System;
using System.Collections.Generic;

namespace Minions.Classes
{
    /// <summary>
    /// The JSON record that a minion is painted from; the fields keep the data's names.
    /// </summary>
    public sealed class MinionData
    {
        public string id;
        public Dictionary css;
        public Dictionary dim;
        public Dictionary pos;
        public string html;
        public string classNames;
        /// <summary>The child minions' data by id.</summary>
        public Dictionary<string, MinionData> minions;
    }
}
