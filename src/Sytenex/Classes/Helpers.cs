namespace Sytenex.Classes
{
    public static class Helpers
    {
        /// <summary>
        /// The name after the last dot of a member's script text, as Script.Literal("'{0}'", member)
        /// gives it.
        /// </summary>
        public static string MethodName(object literal)
        {
            var text = (string)literal;
            return text.Substr(text.LastIndexOf(".") + 1);
        }
    }
}
