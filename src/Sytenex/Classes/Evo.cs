using System;
using jQueryApi;

namespace Sytenex.Classes
{
    /// <summary>
    /// A page event: triggered on the document, or fired straight at a handler.
    /// </summary>
    public class Evo
    {
        public static void Trigger(string name, object data)
        {
            jQuery.Document.Trigger(name, data);
        }

        public void FireWith(Action<Evo> handler)
        {
            handler(this);
        }
    }
}
