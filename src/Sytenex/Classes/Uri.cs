namespace Sytenex.Classes
{
    public static class Uri
    {
        /// <summary>The url with a query part that no cache has seen.</summary>
        public static string Uniqueify(string url)
        {
            return url + (url.IndexOf("?") < 0 ? "?" : "&") + "_=" + Formulas.NewId;
        }

        public static string Join(params string[] parts)
        {
            return parts.Join("/");
        }
    }
}
