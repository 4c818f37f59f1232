using System;

namespace Minions.Classes
{
    /// <summary>
    /// The JSON record of a canvas.
    /// </summary>
    public sealed class MiCanvasData
    {
        public Dictionary css;
    }
}
