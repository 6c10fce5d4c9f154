/*
 * Transport contract: open, close, send text or bytes, and attach an IConnectionClient through
 * ConnectUpper.
 */
namespace Fenrinor.ConnectionFramework
{
    public interface IConnection
    {
        void Open();
        void Close();
        void WriteText(string sContent);
        void WriteBytes(byte[] baContent);
        void ConnectUpper(IConnectionClient client);
        void SwitchRS232Connection();
        void DisableModbus();
    }
}
