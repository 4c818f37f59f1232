using System;
using Awaiter;
using jQueryApi;
using ThemeChain;

namespace Sytenex.Classes
{
    /// <summary>
    /// Package storage. A page sets the store step; the retrieval step reads the file at
    /// AppUri/partitionKey/rowKey.
    /// </summary>
    public static class FileBlobBase
    {
        public static string Password;
        /// <summary>The store step of a package, set by the page.</summary>
        public static Action<Await, StoreParams> OutPkgStringAw;
        /// <summary>The retrieval step: leaves the package's text, or null, in the Await's Result.</summary>
        public static Action<Await, string, string, Dictionary> RetrieveBlobStringAw = RetrieveBlobString;
        /// <summary>The script names of the two steps, so that Type.SetField can replace them.</summary>
        public static readonly string OutPkgStringAwName = Helpers.MethodName(Script.Literal("'{0}'", OutPkgStringAw));
        public static readonly string RetrieveBlobStringAwName = Helpers.MethodName(Script.Literal("'{0}'", RetrieveBlobStringAw));

        private static void RetrieveBlobString(Await awp, string partitionKey, string rowKey, Dictionary options)
        {
            jQuery.Ajax(new Dictionary("url", Uri.Join(ThemeBase.AppUri, partitionKey, rowKey), "dataType", "text"))
                .Done(text => { awp.Result = text; awp.Done(); })
                .Fail(() => { awp.Result = null; awp.Done(); });
        }
    }
}
