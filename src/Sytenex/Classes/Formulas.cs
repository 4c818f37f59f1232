using System;

namespace Sytenex.Classes
{
    public static class Formulas
    {
        private static int _count;

        /// <summary>
        /// A new id at every read: letters, digits and underscore only, unique in the page and
        /// across loads.
        /// </summary>
        public static string NewId
        {
            get { return "id" + Script.Literal("Date.now().toString(36)") + "_" + ++_count; }
        }
    }
}
