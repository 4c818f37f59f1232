// Stand-in for Script#'s System.Serialization: the browser's JSON.
namespace System.Serialization
{
    public static class Json { public static extern object Parse(string json); }
}
