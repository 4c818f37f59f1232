// Stand-in for Script#'s mscorlib: the declarations that src/ calls, bound by the stand-in compiler as its corlib.
namespace System
{
    public class Object { }
    public struct Void { }
    public abstract class ValueType { }
    public struct IntPtr { }
    public struct Boolean { }
    public struct Int32 { public static extern int Parse(string s, int radix); }
    public struct Double { public static extern double Parse(string s); }
    public abstract class Delegate { }
    public abstract class MulticastDelegate : Delegate { }
    public delegate void Action();
    public delegate void Action<T>(T a);
    public delegate void Action<T1, T2>(T1 a, T2 b);
    public delegate void Action<T1, T2, T3, T4>(T1 a, T2 b, T3 c, T4 d);
    public class Attribute { }
    public sealed class ParamArrayAttribute : Attribute { }

    public sealed class String
    {
        public extern int Length { get; }
        public static extern string Format(string format, params object[] args);
        public extern string Substr(int start);
        public extern string Substr(int start, int length);
        public extern int IndexOf(string s);
        public extern int LastIndexOf(string s);
        public extern string[] Split(string separator);
        public extern string Replace(RegularExpression pattern, string replacement);
        public extern string Trim();
    }

    public abstract class Array
    {
        public extern int Length { get; }
        public extern string Join(string separator);
        public extern void Push(object item);
        public extern object Shift();
    }

    /// <summary>
    /// This Exception has only the message constructor and no Message property, unlike Script#'s
    /// Exception, whose Message returns the text it was built with.
    /// </summary>
    public class Exception { public extern Exception(string message); }

    public sealed class Type
    {
        public extern string FullName { get; }
        public static extern void SetField(object o, string name, object value);
        public static extern bool HasField(object o, string name);
        public static extern void DeleteField(object o, string name);
        public static extern string GetScriptType(object o);
    }

    public static class Script
    {
        public static extern object Literal(string script, params object[] args);
        public static extern T Value<T>(T a, T b);
    }

    public sealed class Dictionary
    {
        public extern Dictionary(params object[] nameValuePairs);
        public extern object this[string key] { get; set; }
    }

    public sealed class RegularExpression
    {
        public extern RegularExpression(string pattern, string flags);
        public extern bool Test(string s);
    }

    namespace Reflection { public sealed class DefaultMemberAttribute : Attribute { public extern DefaultMemberAttribute(string name); } }

    namespace Collections
    {
        public interface IEnumerable { IEnumerator GetEnumerator(); }
        public interface IEnumerator { object Current { get; } bool MoveNext(); }
    }

    namespace Diagnostics.CodeAnalysis
    {
        public sealed class SuppressMessageAttribute : Attribute
        {
            public extern SuppressMessageAttribute(string category, string checkId);
            public string Justification;
        }
    }
}
