namespace Minions.Classes
{
    /// <summary>
    /// A canvas: the settings that the top minion of a canvas is painted with.
    /// </summary>
    public class MiCanvas
    {
        public MiCanvasData Data;

        public MiCanvas(MiCanvasData data)
        {
            Data = data;
        }
    }
}
