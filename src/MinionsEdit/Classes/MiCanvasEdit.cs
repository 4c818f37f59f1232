using jQueryApi;
using Minions.Classes;

namespace MinionsEdit.Classes
{
    /// <summary>
    /// The edit minion that a canvas is painted through; every node of its tree is one.
    /// </summary>
    public class MiCanvasEdit : MinionEdit
    {
        private string _partitionKey;
        private string _rowKey;

        public MiCanvasEdit BecomeCanvas(MiCanvas canvas)
        {
            TheCanvas = canvas;
            return this;
        }

        public MiCanvasEdit SetHost(jQueryObject host)
        {
            HostElement = host;
            return this;
        }

        /// <summary>Keeps where the canvas's package is stored.</summary>
        public MiCanvasEdit SetDb(string partitionKey, string rowKey)
        {
            _partitionKey = partitionKey;
            _rowKey = rowKey;
            return this;
        }

        /// <summary>Paints the minion; as its own top minion it also takes the canvas's css.</summary>
        public override Minion Paint()
        {
            base.Paint();
            if (TopMinion == this)
                Element.CSS(TheCanvas.Data.css);
            return this;
        }

        protected override Minion NewMinion()
        {
            return new MiCanvasEdit();
        }
    }
}
