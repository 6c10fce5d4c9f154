using System;

namespace Shared.Connection
{
    /// <summary>
    /// Connection interface to the lower level serial or socket connection.
    /// This way, we can jump in and out of the connection process according to our needs
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Open connection to previously established end (Serial - COMPORT; Socket - Endpoint)
        /// </summary>
        void Open();

        /// <summary>
        /// Close connection to a previously established end (Serial - COMPORT; Socket - Endpoint)
        /// </summary>
        void Close();

        /// <summary>
        /// Write a string of content to the lower level connect
        /// </summary>
        /// <param name="sContent">String content to write to the lower level connection device</param>
        void WriteText(string sContent);

        /// <summary>
        /// Write an array of byte content to the lower level connect
        /// </summary>
        /// <param name="baContent">Byte array content to write to the lower level connection device</param>
        void WriteBytes(byte[] baContent);

        /// <summary>
        /// Establish a relationship between the Upper and Lower level connection heriarchy
        /// </summary>
        /// <param name="client">The upper level user and network interface</param>
        void ConnectUpper(IConnectionClient client);

        /// <summary>
        /// Switch to the RS232 connection
        /// </summary>
        void SwitchRS232Connection();


        /// <summary>
        /// Switches off Modbus on the underlying link.
        /// </summary>
        void DisableModbus();
    }
}
