/*
 * Holds Modbus command-sending settings as a domain object with an int key. It stores the ASCII
 * and RTU command strings, a response timeout in milliseconds, an on/off switch for sending, the
 * chosen transfer type and an RS-232C baud rate. The class only stores these values and does no
 * validation, parsing or sending. Its Category, DisplayName and Description attributes supply the
 * labels and help text shown in a property grid.
 */
using System;
using Fenrinor.GenericDatabase.Business;

namespace Fenrinor.UserDatabase.Business
{
    [Serializable]
    public class Modbus : SimpleDomainObject<int>
    {
        #region Constructors and Destructor
        /// <summary>
        /// Fields start at their defaults: null strings, a timeout of 0 and sending turned off.
        /// </summary>
        public Modbus()
        {
        }
        #endregion

        #region Public Properties
        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("ASCIIコマンド")]
        [System.ComponentModel.Description("ASCIIに送るコマンドを指定します。使用可能なデータは :<Address><Command><Data>\r\n です。")]
        public virtual string AsciiCommand
        {
            get
            {
                return asciiCommand;
            }
            set
            {
                asciiCommand = value;
            }
        }

        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("RTUコマンド")]
        [System.ComponentModel.Description("RTUに送るコマンドを指定します。使用可能なデータは [0..7] W n， [0..7] R nです。例) こちらに入力(W連続書き込みの場合) ※CRCは自動計算\r\n [0..7] W n(ここに入力)")]
        public virtual string RtuCommand
        {
            get
            {
                return rtuCommand;
            }
            set
            {
                rtuCommand = value;
            }
        }

        /// <summary>
        /// Stored as given with no range check, so 0 or a negative value is kept unchanged.
        /// </summary>
        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("コマンドタイムアウト時間(ms)")]
        [System.ComponentModel.Description("コマンドを送信してから応答が来るまで待機する時間を指定します")]
        public virtual int CommandTimeout
        {
            get
            {
                return commandTimeout;
            }
            set
            {
                commandTimeout = value;
            }
        }

        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("コマンド送信のON／OFF")]
        [System.ComponentModel.Description("送信時の使用を有効にするか指定します")]
        public virtual bool SendCommandEnabled
        {
            get
            {
                return sendCommandEnabled;
            }
            set
            {
                sendCommandEnabled = value;
            }
        }

        /// <summary>
        /// A free string with no check that it names RTU or ASCII.
        /// </summary>
        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("コマンド送信の通信種別")]
        [System.ComponentModel.Description("M PALLETシリーズはRTU、それ以外はASCIIを選択してください")]
        public virtual string SendCommandType
        {
            get
            {
                return sendCommandType;
            }
            set
            {
                sendCommandType = value;
            }
        }

        /// <summary>
        /// Kept as a string, with no check that it holds a number.
        /// </summary>
        [System.ComponentModel.Category("EM SETTING FILE")]
        [System.ComponentModel.DisplayName("コマンド送信のRS232Cのボーレート")]
        [System.ComponentModel.Description("RS232C接続のみ、一度設定すると電源を切るまでRS232C接続での送信のみに使用したボーレートで使われる")]
        public virtual string SendCommandBaudRate
        {
            get
            {
                return sendCommandBaudRate;
            }
            set
            {
                sendCommandBaudRate = value;
            }
        }
        #endregion

        #region Fields
        private string asciiCommand;

        private string rtuCommand;

        private int commandTimeout;

        private bool sendCommandEnabled;

        private string sendCommandType;

        private string sendCommandBaudRate;
        #endregion
    }
}
