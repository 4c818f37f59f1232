// Stand-in for Script#'s jQueryApi: the jQuery calls that src/ makes.
using System;
using System.Html;

namespace jQueryApi
{
    public sealed class jQuery
    {
        public static extern jQueryObject Document { get; }
        public static extern jQueryObject Select(string selector);
        public static extern jQueryObject FromHtml(string html);
        public static extern jQueryXmlHttpRequest Ajax(Dictionary options);
    }

    public sealed class jQueryObject
    {
        public extern int Length { get; }
        public extern jQueryObject AppendTo(Element element);
        public extern jQueryObject AppendTo(string selector);
        public extern jQueryObject AppendTo(jQueryObject target);
        public extern jQueryObject Attribute(string name, string value);
        public extern jQueryObject AddClass(string classNames);
        public extern jQueryObject CSS(Dictionary properties);
        public extern jQueryObject Data(string key, object value);
        public extern object GetDataValue(string key);
        public extern int GetWidth();
        public extern int GetHeight();
        public extern Dictionary Position();
        public extern bool Is(string selector);
        /// <summary>
        /// Here the handler takes no arguments; jQuery passes every event handler the event object,
        /// which this declaration leaves out of reach.
        /// </summary>
        public extern jQueryObject On(string events, Action handler);
        public extern jQueryObject Remove();
        public extern jQueryObject Trigger(string eventName, object data);
    }

    public sealed class jQueryXmlHttpRequest
    {
        public extern jQueryXmlHttpRequest Done(Action<string> callback);
        public extern jQueryXmlHttpRequest Fail(Action callback);
    }
}
