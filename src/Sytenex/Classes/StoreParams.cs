namespace Sytenex.Classes
{
    /// <summary>
    /// Where a package is stored, and what it holds.
    /// </summary>
    public sealed class StoreParams
    {
        public string partitionKey;
        public string rowKey;
        public string content;
    }
}
