using System;
using System.Html;

namespace Sytenex.Classes
{
    public static class Inform
    {
        /// <summary>Writes the formatted text to the console where the window has one.</summary>
        public static void Debug(string format, params object[] args)
        {
            if (Type.HasField(Window.Self, "console"))
                Script.Literal("console.log({0})", String.Format(format, args));
        }
    }
}
