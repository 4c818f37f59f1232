namespace ThemeChain
{
    /// <summary>
    /// The page's theme settings: the roots that a page sets before it builds minions.
    /// </summary>
    public static class ThemeBase
    {
        /// <summary>The local-storage key of a stored curate password.</summary>
        public const string CuratePasswordKey = "CuratePassword";
        public static string AppUri;
        public static string ScriptsUri;
        public static string MediaImgUri;
        /// <summary>The unit that minion places and sizes are written in.</summary>
        public static string StdUnits = "px";
    }
}
