using System.Html;
using jQueryApi;

namespace MinionsEdit.Classes
{
    /// <summary>
    /// The page's part of edit mode.
    /// </summary>
    public static class MiPageGear
    {
        /// <summary>Puts the page's gig container into the body unless the page has one.</summary>
        public static void InstallPageGear()
        {
            if (jQuery.Select("#PageGigs").Length == 0)
                jQuery.FromHtml("<div id='PageGigs'/>").AppendTo(Document.Body);
        }
    }
}
