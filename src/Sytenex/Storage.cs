using System.Html;

namespace Sytenex
{
    /// <summary>
    /// The window's local and session storage; a key never set reads as null.
    /// </summary>
    public static class Storage
    {
        public static void SetLocal(string key, object value)
        {
            Window.LocalStorage.SetItem(key, value);
        }

        public static object GetLocal(string key)
        {
            return Window.LocalStorage.GetItem(key);
        }

        public static void SetSession(string key, object value)
        {
            Window.SessionStorage.SetItem(key, value);
        }

        public static object GetSession(string key)
        {
            return Window.SessionStorage.GetItem(key);
        }
    }
}
