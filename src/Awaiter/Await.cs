using System;
using jQueryApi;
using Sytenex.Classes;

namespace Awaiter
{
    /// <summary>
    /// An ordered chain of asynchronous steps: Commit runs the first, and each step calls Done to
    /// run the next.
    /// </summary>
    public class Await
    {
        /// <summary>
        /// When true, an exception thrown by a step is thrown on; otherwise it is written to the
        /// console and absorbed.
        /// </summary>
        public static bool PassExceptions;
        /// <summary>What a step leaves for the next.</summary>
        public object Result;
        private readonly Action<Await>[] _steps = new Action<Await>[] { };

        /// <summary>Adds a step that links the stylesheet into the head and goes on when it has loaded or failed.</summary>
        public Await LoadCss(string url)
        {
            _steps.Push(new Action<Await>(aw => jQuery.FromHtml("<link rel='stylesheet' type='text/css'/>")
                .On("load error", aw.Done)
                .Attribute("href", url)
                .AppendTo("head")));
            return this;
        }

        public void Commit()
        {
            Done();
        }

        public void Done()
        {
            if (_steps.Length == 0)
                return;
            var step = (Action<Await>)_steps.Shift();
            if (PassExceptions)
            {
                step(this);
                return;
            }
            try
            {
                step(this);
            }
            catch (Exception ex)
            {
                Inform.Debug("Await step failed: {0}", ex);
            }
        }
    }
}
