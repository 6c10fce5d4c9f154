// Stands in for a real IEC 62056-21 ("1107") meter reached over TCP, optionally behind an AT modem.
// It listens on a port of 127.0.0.1 and answers the dialogue the way the program's Connection1107
// expects, with the identification line, values, loggers and billing readout of its data file.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MeterStandIn
{
    /// <summary>
    /// The meter's TCP server: one <see cref="MeterSession"/> per connection, all sharing one data file.
    /// </summary>
    public class MeterServer
    {
        private TcpListener m_Listener;
        private readonly List<Socket> m_Clients = new List<Socket>();
        private MeterData m_Data;
        private bool m_Modem;

        /// <summary>The port bound on 127.0.0.1 (the free port chosen when Start got 0).</summary>
        public int Port { get; private set; }

        public MeterData Data { get { return m_Data; } }

        public void Start(int port, string dataFile, bool modem)
        {
            m_Data = MeterData.Load(dataFile);
            m_Modem = modem;
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "MeterStandIn" }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            lock (m_Clients)
            {
                foreach (Socket client in m_Clients)
                {
                    client.Close();
                }
                m_Clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Socket client = m_Listener.AcceptSocket();
                    lock (m_Clients)
                    {
                        m_Clients.Add(client);
                    }
                    var session = new MeterSession(client, m_Data, m_Modem);
                    new Thread(session.Run) { IsBackground = true, Name = "MeterStandIn session" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>
    /// One connection: the AT dialogue (modem mode), then identification, option select (ACK 0 5 0 / ACK 0 5 1),
    /// P1, R5/R6/W5 and B0. BCC = XOR of the characters after the first SOH/STX up to and including ETX (or EOT).
    /// </summary>
    internal class MeterSession
    {
        private const char SOH = '\x01', STX = '\x02', ETX = '\x03', EOT = '\x04', ACK = '\x06', NAK = '\x15';
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private readonly Socket m_Socket;
        private readonly MeterData m_Data;
        private readonly bool m_Modem;
        private bool m_ModemCommandMode;
        private bool m_Identified;
        private bool m_ProgrammingMode;
        private bool m_LoggedIn;
        private string m_Buffer = "";
        private string m_LastReply = "";
        private readonly Queue<string> m_Blocks = new Queue<string>();

        public MeterSession(Socket socket, MeterData data, bool modem)
        {
            m_Socket = socket;
            m_Data = data;
            m_Modem = modem;
            m_ModemCommandMode = modem;
        }

        public void Run()
        {
            var bytes = new byte[4096];
            try
            {
                while (true)
                {
                    // A modem takes a dial command without CR once the line has been quiet for half a second.
                    if (!m_Socket.Poll(500000, SelectMode.SelectRead))
                    {
                        if (m_ModemCommandMode && m_Buffer.StartsWith("AT", StringComparison.OrdinalIgnoreCase))
                        {
                            ModemLine(m_Buffer);
                            m_Buffer = "";
                        }
                        continue;
                    }
                    int count = m_Socket.Receive(bytes);
                    if (count == 0)
                    {
                        break;
                    }
                    m_Buffer += Latin1.GetString(bytes, 0, count);
                    while (m_Buffer.Length > 0)
                    {
                        int used = m_ModemCommandMode ? ModemCommand() : MeterMessage();
                        if (used == 0)
                        {
                            break;
                        }
                        m_Buffer = m_Buffer.Substring(used);
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                m_Socket.Close();
            }
        }

        #region Modem

        private int ModemCommand()
        {
            int end = m_Buffer.IndexOfAny(new[] { '\r', '\n' });
            if (end < 0)
            {
                return 0;
            }
            ModemLine(m_Buffer.Substring(0, end));
            return end + 1;
        }

        private void ModemLine(string line)
        {
            line = line.Trim().ToUpperInvariant();
            if (!line.StartsWith("AT"))
            {
                return;
            }
            if (line.StartsWith("ATD"))
            {
                // Dialled (a number, or an IP address for an IP modem): the meter is on the line from here on.
                Send(m_Data.AnswerConnect + "\r\n");
                m_ModemCommandMode = false;
                ResetMeter();
                return;
            }
            Send(m_Data.AnswerOk + "\r\n");
        }

        #endregion

        #region Meter

        /// <summary>Handles the message at the start of the buffer; returns the characters used, 0 = incomplete.</summary>
        private int MeterMessage()
        {
            int end;
            switch (m_Buffer[0])
            {
                case '/':
                    end = m_Buffer.IndexOf("!\r\n", StringComparison.Ordinal);
                    if (end < 0)
                    {
                        return 0;
                    }
                    Identify(m_Buffer.Substring(2, end - 2));
                    return end + 3;
                case ACK:
                    // ACK 0 Z Y CR LF selects a mode; a lone ACK asks for the next logger block.
                    if (m_Buffer.Length == 1 && m_Blocks.Count == 0)
                    {
                        return 0;
                    }
                    if (m_Buffer.Length > 1 && m_Buffer[1] == '0')
                    {
                        end = m_Buffer.IndexOf('\n');
                        if (end < 0)
                        {
                            return 0;
                        }
                        OptionSelect(m_Buffer.Substring(1, end - 1).Trim());
                        return end + 1;
                    }
                    if (m_Blocks.Count > 0)
                    {
                        Send(m_Blocks.Dequeue());
                    }
                    return 1;
                case NAK:
                    // Bad BCC on our side: the last reply is sent again.
                    if (m_LastReply.Length > 0)
                    {
                        Send(m_LastReply);
                    }
                    return 1;
                case SOH:
                    end = m_Buffer.IndexOf(ETX);
                    if (end < 0 || end + 1 >= m_Buffer.Length)
                    {
                        return 0;
                    }
                    Command(m_Buffer.Substring(0, end + 1), m_Buffer[end + 1]);
                    return end + 2;
                case '+':
                    // "+++" in modem mode: back to the modem's command mode.
                    if (m_Modem && m_Buffer.Length < 3 && "+++".StartsWith(m_Buffer))
                    {
                        return 0;
                    }
                    if (m_Modem && m_Buffer.StartsWith("+++"))
                    {
                        m_ModemCommandMode = true;
                        Send(m_Data.AnswerOk + "\r\n");
                        return 3;
                    }
                    return 1;
                default:
                    // The wake-up "1" CR LF and anything else a meter does not know get no answer.
                    return 1;
            }
        }

        private void Identify(string address)
        {
            if (address.Length > 0 && m_Data.Address.Length > 0 && address != m_Data.Address)
            {
                return;
            }
            ResetMeter();
            m_Identified = true;
            Send(m_Data.Ident + "\r\n");
        }

        private void OptionSelect(string option)
        {
            // option = V Z Y: protocol, baud character, mode (0 = data readout, 1 = programming).
            if (!m_Identified || option.Length < 3)
            {
                return;
            }
            m_Identified = false;
            if (option[2] == '1')
            {
                m_ProgrammingMode = true;
                Send(Frame(SOH + "P0" + STX + "(" + m_Data.Operand + ")" + ETX));
            }
            else if (option[2] == '0')
            {
                var readout = new StringBuilder();
                foreach (string line in m_Data.Readout)
                {
                    readout.Append(line).Append("\r\n");
                }
                Send(Frame(STX + readout.ToString() + "!\r\n" + ETX));
            }
        }

        private void Command(string frame, char bcc)
        {
            if ((char)Bcc(frame) != bcc)
            {
                Send(NAK.ToString());
                return;
            }
            string command = frame.Length > 2 ? frame.Substring(1, 2) : "";
            int stx = frame.IndexOf(STX);
            string body = stx < 0 ? "" : frame.Substring(stx + 1, frame.Length - stx - 2);
            if (command == "B0")
            {
                ResetMeter();
                return;
            }
            if (!m_ProgrammingMode)
            {
                return;
            }
            if (command == "P1")
            {
                m_LoggedIn = body == "(" + m_Data.Password + ")";
                Send(m_LoggedIn ? ACK.ToString() : Frame(STX + m_Data.Denied + ETX));
                return;
            }
            if (!m_LoggedIn)
            {
                Send(Frame(STX + m_Data.Denied + ETX));
                return;
            }
            // body = code(arguments)(password)
            int open = body.IndexOf('(');
            int close = open < 0 ? -1 : body.IndexOf(')', open);
            string code = open < 0 ? body : body.Substring(0, open);
            string arguments = close < 0 ? "" : body.Substring(open + 1, close - open - 1);
            switch (command)
            {
                case "R5": Read(code); break;
                case "R6": ReadLogger(code, arguments); break;
                case "W5": Write(code, arguments); break;
                default: Send(NAK.ToString()); break;
            }
        }

        private void Read(string code)
        {
            string value;
            lock (m_Data.Values)
            {
                m_Data.Values.TryGetValue(code, out value);
            }
            Send(Frame(STX + (value == null ? m_Data.Unknown : code + "(" + value + ")") + ETX));
        }

        private void Write(string code, string value)
        {
            string reply;
            lock (m_Data.Values)
            {
                string old;
                if (m_Data.Loggers.ContainsKey(code))
                {
                    // W5 on a logger's code resets the logger: its lines are erased.
                    m_Data.Loggers[code].Clear();
                    reply = ACK.ToString();
                }
                else if (!m_Data.Values.TryGetValue(code, out old))
                {
                    reply = Frame(STX + m_Data.Unknown + ETX);
                }
                else if (old.StartsWith("ER"))
                {
                    reply = Frame(STX + code + "(" + old + ")" + ETX);
                }
                else
                {
                    // A value written without a unit keeps the unit the meter has for it.
                    int star = old.IndexOf('*');
                    m_Data.Values[code] = star >= 0 && value.IndexOf('*') < 0 ? value + old.Substring(star) : value;
                    reply = ACK.ToString();
                }
            }
            Send(reply);
        }

        /// <summary>
        /// R6 code(start;end;lines per block): the logger's lines in blocks, each but the last ending with EOT;
        /// every ACK asks for the next block.
        /// </summary>
        private void ReadLogger(string code, string arguments)
        {
            List<string> lines;
            if (!m_Data.Loggers.TryGetValue(code, out lines))
            {
                Send(Frame(STX + m_Data.Unknown + ETX));
                return;
            }
            string[] parts = arguments.Split(';');
            int perBlock;
            if (parts.Length < 3 || !int.TryParse(parts[2], out perBlock) || perBlock <= 0)
            {
                perBlock = Math.Max(1, lines.Count);
            }
            m_Blocks.Clear();
            for (int first = 0; first < lines.Count || first == 0; first += perBlock)
            {
                var block = new StringBuilder();
                for (int i = first; i < lines.Count && i < first + perBlock; i++)
                {
                    block.Append(lines[i]).Append("\r\n");
                }
                bool last = first + perBlock >= lines.Count;
                m_Blocks.Enqueue(Frame(STX + block.ToString() + (last ? ETX : EOT)));
            }
            Send(m_Blocks.Dequeue());
        }

        private void ResetMeter()
        {
            m_Identified = false;
            m_ProgrammingMode = false;
            m_LoggedIn = false;
            m_Blocks.Clear();
        }

        #endregion

        /// <summary>XOR of the characters after the first SOH/STX up to and including ETX or EOT.</summary>
        private static int Bcc(string text)
        {
            int start = text.IndexOfAny(new[] { SOH, STX });
            int bcc = 0;
            for (int i = start + 1; i < text.Length; i++)
            {
                bcc ^= text[i];
                if (text[i] == ETX || text[i] == EOT)
                {
                    break;
                }
            }
            return bcc;
        }

        private static string Frame(string text)
        {
            return text + (char)Bcc(text);
        }

        private void Send(string text)
        {
            m_LastReply = text;
            byte[] bytes = Latin1.GetBytes(text);
            m_Socket.Send(bytes);
        }
    }
}
