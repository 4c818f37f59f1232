// Stand-in for Script#'s System.Html: the browser's window, document and storage.
namespace System.Html
{
    public sealed class Window
    {
        public static extern Window Self { get; }
        public static extern Storage LocalStorage { get; }
        public static extern Storage SessionStorage { get; }
        public static extern int SetTimeout(Action callback, int milliseconds);
    }

    public sealed class Document { public static extern Element Body { get; } }

    public class Element { }

    public sealed class Storage
    {
        public extern object GetItem(string key);
        public extern void SetItem(string key, object value);
    }
}
