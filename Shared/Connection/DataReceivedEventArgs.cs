namespace Shared.Connection
{
    /// <summary>
    /// IsText tells which of Text or Data the constructor filled; the other one stays null.
    /// </summary>
    public class DataReceivedEventArgs
    {
        public string Text;
        public byte[] Data;
        public bool IsText = false;

        public DataReceivedEventArgs(string text)
        {
            IsText = true;
            Text = text;
        }
        public DataReceivedEventArgs(byte[] data)
        {
            IsText = false;
            Data = data;
        }
    }

}
