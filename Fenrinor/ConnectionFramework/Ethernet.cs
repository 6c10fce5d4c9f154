using Connection_SS;
using log4net;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using Fenrinor.Infra;
using static Connection_SS.FSMMessages;

namespace Fenrinor.ConnectionFramework
{
	/// <summary>
	/// Pairs a command text with a timeout value.
	/// </summary>
	class CommandInfo
	{
		public string Command;
		public int Timeout;

		public CommandInfo( string command, int timeout )
		{
			Command = command;
			Timeout = timeout;
		}
	}

	/// <summary>
	/// Manage the ethernet connection.
	/// </summary>
	class ConnectionEthernet : Connection
	{
		/// <summary>
		/// Ethernet connection. Public calls only fire state machine messages, and the Do* methods
		/// are the actions the machine calls back.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger( "Ethernet" );

		// Properties.
		private readonly object m_ThisLock = new object();
		private readonly int m_ReadBufferSize;
		private readonly int m_ReadTimeout;
		private readonly int m_WriteBufferSize;
		private readonly int m_WriteTimeout;
		private readonly string m_EthernetAddress;
		private readonly int m_EthernetPort;

		// Variables
		private string m_ErrorInfo = "";
		private TcpClient m_ClientSocket;
		private NetworkStream m_ServerStream;
		private ActionInformation m_CurrentAction;
		private int m_OpenCounter = 0;
		private byte[] m_ReadBuffer;


		/// <summary>
		/// Construct a new instance of the Ethernet Layer class with necessary settings.
		/// Also create the necessary finite state machine.
		/// </summary>
		public ConnectionEthernet( Hashtable properties, object thisLock) : base(properties){

			// The given lock replaces the field's own object, so this layer serializes with
			// whatever else holds that lock.
			m_ThisLock = thisLock;
			Name = PropertyString("Ethernet Layer", properties, "Name");

			// Defaults apply when a property is absent: timeouts 500, read buffer 4096, write
			// buffer 2048, port 80.
			m_ReadTimeout = PropertyInt(500, properties, "Timeout_Read");
			m_WriteTimeout = PropertyInt(500, properties, "Timeout_Write");

			m_ReadBufferSize = PropertyInt(4096, properties, "BufferSize_Read");
			m_WriteBufferSize = PropertyInt(2048, properties, "BufferSize_Write");

			m_EthernetAddress = PropertyString("203.0.113.12", properties, "Address");
			m_EthernetPort = PropertyInt(80, properties, "Port");

			// The machine is started before it is attached, so any action it runs on start uses
			// fields already set above.
			ConnectionSS FSM = new ConnectionSS(this, false);
			FSM.setDebugLog( LogWriter );
			FSM.start();
			SetStateMachine( FSM );
		}


		/// <summary>
		/// Start the open ethernet operation.
		/// </summary>
		public override void Open() {

			// Unlike Close and the writes, this fire is not inside the lock.
			fire( 0 );
		}

		/// <summary>
		/// Start the close ethernet operation.
		/// </summary>
		public override void Close() {

			lock (m_ThisLock) {
				fire( OpenClose );
			}
		}

		/// <summary>
		/// Convert the command into a byte array with NO END CHARACTER.
		/// Set it as the current action and start its execution.
		/// </summary>
		/// <param name="sContent">the character sequence to write</param>
		public override void WriteText(string sContent) {

			lock (m_ThisLock) {
				// Only one pending action is kept. A second write before the first is executed
				// replaces it, and DoExecute sends the latest.
				m_CurrentAction = new ActionInformation( Action.Write, sContent );
				fire( ActionStart);
			}
		}

		/// <summary>
		/// Convert the data into a byte array with NO END CHARACTER.
		/// Set it as the current action and start its execution.
		/// </summary>
		/// <param name="baContent">the byte array to write</param>
		public override void WriteBytes(byte[] baContent) {

			lock (m_ThisLock) {
				m_CurrentAction = new ActionInformation( Action.Write, baContent );
				fire( ActionStart);
			}
		}





		//	ACTIONS (FSM) .............................................

		/// <summary>
		///	Open the ethernet connection, start a new listener process
		/// and change the monitoring status to true.
		///
		///	Establish an ethernet connection, open a networkstream
		/// (do not forget to close the stream on disposing) and
		/// start a new listener process.
		/// 
		/// Sets monitoring status to true to inidicate that
		/// the communication is open.
		/// </summary>
		public override void DoConnect() {

			bool openSuccess = true;

			// Open the ethernet connection
			try {
				// Needs DoInitialize to have created the client first. A TcpClient cannot connect
				// again once closed, so reopening needs a new one.
				m_ClientSocket.Connect( m_EthernetAddress, m_EthernetPort );

				// Get the stream with which to read and write data.
				m_ServerStream = m_ClientSocket.GetStream();

				// Create a buffer to hold received data.
				m_ReadBuffer = new byte[m_ReadBufferSize];

				// Reading starts before OpenedOK is fired, so data can arrive and be passed up
				// before the state change and the MonitoringOn status.
				m_ServerStream.BeginRead( m_ReadBuffer, 0, m_ReadBuffer.Length, new System.AsyncCallback( ethernet_DataReceived ), m_ServerStream );
			}
			catch { // Not specified as it could be anything that goes wrong
				openSuccess = false;
				loggerCtx.Error( "Unable to open or connect to the ethernet address or port" );
			}

			if( openSuccess) {

				// Counts only successful connects and is never decreased.
				m_OpenCounter++;

				Logger.DebugFormat( "OpenSucces is TRUE, opencounter = {0} (# indicating the amount of 'connect')", m_OpenCounter );

				this.fire( OpenedOK ); 

				this.OnStatusChanged( UTEnums.Status.MonitoringOn );
			}
			else {
				this.fire( Fail ); 
			}
		}

		/// <summary>
		/// Close the ethernet connection and the stream
		/// and change the monitoring status to false.
		///
		/// Sets monitoring status to false to inidicate that
		/// the communication is closed.
		/// </summary>
		public override void DoDisconnect() {

			// Close the ethernet connection
			try {

				// close the stream
				m_ServerStream.Close();
				// The stream is set to null, but the socket field keeps the closed client.
				m_ServerStream = null;

				// close the socket
				m_ClientSocket.Close();
			}
			catch {
				loggerCtx.Error( "Error while disconnecting in ConnectionEthernet" );
			}

			// DisconnectedOK and MonitoringOff are sent even when closing threw.
			fire( DisconnectedOK );
			OnStatusChanged( UTEnums.Status.MonitoringOff );
		}

		/// <summary>
		/// Nothing to prepare because no Keep Alive is implemented.
		/// </summary>
		public override void InitializeKeepAlive() {
			// ignore, not implemented
		}

		/// <summary>
		/// Empty method because no Keep Alive is implemented 
		/// </summary>
		public override void DoKeepAlive() {
			loggerCtx.Error( "The method DoKeepAlive() in ConnectionEthernet should not be invoked." );
		}

		/// <summary>
		/// Writes the content to the open ethernet address.
		/// </summary>
		/// <exception cref="NotSupportedException">occurs when an action is not supported</exception>
		public override void DoExecute(object p) {

			Action action = m_CurrentAction.Action;

			if (action == Action.Write) {

				// If the socket is not connected, only error 204 is reported. No message is fired,
				// so the state machine stays in Communication_Connected.
				if (!( m_ClientSocket.Connected )) {
					OnErrorOccurred( new Fenrinor.Infra.ErrorEventArgs( 204, new object[] { m_EthernetAddress } ) );
					return;
				}

				try {

					// Text is encoded as ASCII: characters above 127 become '?', and no terminator
					// is added.
					byte[] command = m_CurrentAction.IsText ? Encoding.ASCII.GetBytes( m_CurrentAction.Text ) : m_CurrentAction.Data;
					m_ServerStream.Write( command, 0, command.Length );

					// A successful write finishes the action at once. The reply is handled
					// separately by the read callback.
					this.fire( FinishedAction ); 
				}
				catch {

					this.fire( CommunicationFailedMajor );
					loggerCtx.Error( "Major error occured in DoExecute() in ConnectionEthernet" );
				}
			}
			// Throw exception if an action is given which is not supported
			else {
				// Only Write is executed. Any other selected action throws from inside the state
				// machine's entry.
				throw new System.NotSupportedException( "The action is not support yet." );
			}
		}

		/// <summary>
		/// Reconnecting is not supported, report an error instead.
		/// </summary>
		public override void DoReconnect() {
			// Error 203 is reported each time the machine enters reconnecting.
			OnErrorOccurred( new Fenrinor.Infra.ErrorEventArgs( 203, null ) );
		}

		/// <summary>
		/// Initialize the TCP client with the necessary values.
		/// </summary>
		public override void DoInitialize() {

			// A new client is built on every initialize, which drops any previous one without
			// closing it.
			m_ClientSocket = new TcpClient();

			// Set the receive buffersize
			m_ClientSocket.ReceiveBufferSize = m_ReadBufferSize;
			// Set the receive timeout
			m_ClientSocket.ReceiveTimeout = m_ReadTimeout;
			// Set the send buffersize
			m_ClientSocket.SendBufferSize = m_WriteBufferSize;
			// Set the send timeout
			m_ClientSocket.SendTimeout = m_WriteTimeout;
		}

		/// <summary>
		/// Translate a byte sequence in the right format
		/// and fire an event to upper layers.
		/// </summary>
		/// <exception cref="NotSupportedException">occurs for events that are not supported</exception>
		public override void DoFireEvent(int p) {
			// OpenedOK and OpenClose are accepted and ignored. Code 10 reports error 201, and
			// every other code throws.
			switch (p) {
				case OpenedOK:
				case OpenClose:
					break;

				case 10: {
						m_ErrorInfo = "Failed to open connection";
						Logger.InfoFormat( "DoFireEvent FailureOpen. Error Info: {0}", m_ErrorInfo );
						OnErrorOccurred( new Fenrinor.Infra.ErrorEventArgs( 201, new object[] { m_ErrorInfo } ) );
						break;
					}

				default:
					throw new System.NotSupportedException( "The event is not implemented." );
			}
		}

		/// <summary>
		/// Returns the actual selected action.
		/// </summary>
		/// <returns>the selected action</returns>
		public override Action GetSelectedAction() {
			// Throws if no write has happened yet, because m_CurrentAction is still null.
			return m_CurrentAction.Action;
		}

		/// <summary>
		/// Sets the actual selected action.
		/// </summary>
		/// <param name="action">the action to set</param>
		public override void SetSelectedAction(Action action) {
			m_CurrentAction.Action = action;
		}
		
		/// <summary>
		/// Async read callback. It holds the same lock as the writes, so data handling and sending
		/// never overlap.
		/// </summary>
		private void ethernet_DataReceived(System.IAsyncResult result) {

			lock (m_ThisLock) {

				try {

					// EndRead returns 0 when the peer closes. That is reported as a major error
					// and no new read is started.
					int bytes = m_ServerStream.EndRead( result );
					if (bytes == 0) {
						this.fire( CommunicationFailedMajor );
						loggerCtx.Error( "Connection closed by the remote peer in ConnectionEthernet" );
						return;
					}

					// The whole buffer is converted, but only the first bytes read are decoded.
					// For example, with 12 bytes received, only 12 chars are passed up, even
					// though older data is still in the buffer.
					byte[] data = CorrectAscii8Bit(m_ReadBuffer);
					string sData = Encoding.ASCII.GetString( data, 0, bytes );

					OnDataReceived( new DataReceivedEventArgs( sData ) );

					m_ServerStream.Flush();
					// A new read is queued only after handlers return, so a slow OnDataReceived
					// holds up reception and the lock.
					m_ServerStream.BeginRead( m_ReadBuffer, 0, m_ReadBuffer.Length, new System.AsyncCallback( ethernet_DataReceived ), m_ServerStream );
				}
				catch {
					// Any read failure, including the stream being closed or set to null by
					// DoDisconnect, is reported as a major error.
					this.fire( CommunicationFailedMajor );
					loggerCtx.Error( "Major error occured in DoExecute() in ConnectionEthernet" );
				}
			}
		}
	}
}
