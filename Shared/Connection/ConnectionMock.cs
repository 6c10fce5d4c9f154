/*
 * Simulates a meter at the bottom of a connection stack without hardware, answering written text
 * with canned protocol replies raised as DataReceived events. The constructor starts a
 * ConnectionSS state machine, and the overrides drive it with fire calls; for example, WriteText
 * stores the request in mAction and fires event 4. DoExecute hands mAction's text to a background
 * task, which after 200 ms maps it to a reply, raises the reply and fires event 8. Requests and
 * replies are matched in a bracket notation such as "[SOH]" for control characters, converted by
 * InsertSpecialChars and ReplaceSpecialChars. Read and write requests share the StoredValues
 * table, so a written value is returned by later reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Shared.Infra;

namespace Shared.Connection
{
    public class ConnectionMock : Connection
    {
        /// <summary>
        /// Values served to R5 read requests, keyed by the code before '('. W5 write requests
        /// overwrite or add entries, and those changes last for this instance's lifetime.
        /// </summary>
        private Dictionary<string, string> StoredValues = new Dictionary<string, string>
        {
            {"7-1:42.0.0", "00101490*mbar"},
            {"7-1:41.0.0", "00002392*C"},
            {"7-1:51.0.0", "00010000"},
            {"7-1:52.2.0", "00009205"},
            {"7-1:53.0.0", "00010006"},
            {"7-1:53.2.0", "invalid!"},
            {"C.91.1", "12"},
            {"0.9.1", "0121846"},
            {"0.9.2", "0180309"},
            {"C.93.6", "0180309"},
            {"C.93.7", "0180309"},
            {"C.93.8", "0180309"},
            {"C.93.16", "03"},
            {"C.90.35", "16"},
            {"C.90.11", "0090101"},
            {"C.90.12", "00002.00001.00000.00000"}
        };

        /// <summary>
        /// thisLock is not stored; this layer takes no lock.
        /// </summary>
        public ConnectionMock(Hashtable properties, object thisLock) : base(properties)
        {

            // The machine gets LogWriter as its debug log and is started before SetStateMachine
            // registers it.
            var stateMachine = new Connection_SS.ConnectionSS(this, false);

            stateMachine.setDebugLog(LogWriter);
            stateMachine.start();
            SetStateMachine(stateMachine);
        }

        /// <summary>
        /// Holds the last request written by WriteText. DoExecute, GetSelectedAction and
        /// SetSelectedAction all read or change it.
        /// </summary>
        private ActionInformation mAction;
        /// <summary>
        /// Fires event 1 and then reports IsConnected to the layers above; DoDisconnect mirrors
        /// this with event 13 and IsDisconnected.
        /// </summary>
        public override void DoConnect()
        {
            fire(1);
            OnStatusChanged(UTEnums.Status.IsConnected);
        }

        public override void DoDisconnect()
        {
            fire(13);
            OnStatusChanged(UTEnums.Status.IsDisconnected);
        }

        public override void InitializeKeepAlive() { }
        public override void DoKeepAlive() { }

        /// <summary>
        /// When non-blank, these replace the built-in 051 and 050 replies. They are returned as
        /// written and then passed through InsertSpecialChars by FindResponse, so bracket tokens in
        /// them become control characters.
        /// </summary>
        public string ResponseFor51Command { get; set; }
        public string ResponseForBillingData { get; set; }

        /// <summary>
        /// Logs the request with a 12-hour timestamp and returns at once. The reply is produced on
        /// a thread-pool task, so DataReceived and the following fire(8) happen on another thread.
        /// The lambda reads mAction when the task runs, so a WriteText in between would answer the
        /// newer request.
        /// </summary>
        public override void DoExecute(object p)
        {
            Console.WriteLine(DateTime.Now.ToString("hh:mm:ss:fff") + "->" + ReplaceSpecialChars(mAction.Text));
            Task.Factory.StartNew(() => FindResponse(mAction.Text));
        }

        public override void DoReconnect()
        {
        }

        public override void DoInitialize()
        {
        }

        public override void DoFireEvent(int p)
        {
        }

        public override Connection_SS.FSMMessages.Action GetSelectedAction()
        {
            return mAction.Action;
        }

        public override void SetSelectedAction(Connection_SS.FSMMessages.Action action)
        {
            mAction.Action = action;
        }

        /// <summary>
        /// Open and Close only fire events 0 and 3; no status change is reported.
        /// </summary>
        public override void Open()
        {
            fire(0);
        }

        public override void Close()
        {
            fire(3);
        }

        /// <summary>
        /// Each call creates a new ActionInformation of type Write before event 4 is fired.
        /// </summary>
        public override void WriteText(string sContent)
        {
            mAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, sContent);
            fire(4);
        }

        /// <summary>
        /// The bytes are discarded and no event is fired.
        /// </summary>
        public override void WriteBytes(byte[] baContent)
        {
        }

        public void SendConnected()
        {
        }

        /// <summary>
        /// Converts the raw request to bracket notation before matching it, and converts the reply
        /// back before raising it. Event 8 is fired after the reply is raised, or on its own when
        /// the reply is blank.
        /// </summary>
        private void FindResponse(string request)
        {
            Thread.Sleep(200);
            var escapedRequest = ReplaceSpecialChars(request);
            var response = DetermineResponse(escapedRequest);
            if (string.IsNullOrWhiteSpace(response))
            {
                fire(8);
                return;
            }

            Console.WriteLine(DateTime.Now.ToString("hh:mm:ss:fff") + "<-" + response);

            OnDataReceived(new DataReceivedEventArgs(InsertSpecialChars(response)));

            fire(8);
        }

        /// <summary>
        /// The read and write prefixes are checked before the exact-match table; any other request,
        /// including the mideno P1 request, gets an ACK.
        /// </summary>
        private string DetermineResponse(string escapedRequest)
        {
            const string readRequest = "[SOH]R5[STX]";
            const string writeRequest = "[SOH]W5[STX]";

            // TrimStart removes every leading character found in the prefix's character set, not
            // the prefix string itself. For example, "[SOH]R5[STX]C.91.1()" becomes "C.91.1()"
            // because 'C' is not in that set.
            if (escapedRequest.StartsWith(readRequest))
                return ReadResponse(escapedRequest.TrimStart(readRequest.ToCharArray()));

            if (escapedRequest.StartsWith(writeRequest))
                return WriteResponse(escapedRequest.TrimStart(writeRequest.ToCharArray()));

            switch (escapedRequest)
            {
                case "1[CR][LF]":
                case "/?![CR][LF]":
                    return DeviceId();

                case "[ACK]050[CR][LF]":
                    return BillingData();

                case "[ACK]051[CR][LF]":
                    return Response051();

                // This reply is a fixed string in bracket notation, not a computed one.
                case "[SOH]P1[STX]()[ETX]a":
                    return "[SOH]B0[ETX]q";

                case "[SOH]P1[STX](mideno)[ETX]v":
                    return Ack();

                default:
                    return Ack();
            }
        }

        /// <summary>
        /// For "C.90.35(16)..." the code is "C.90.35" and the value is "16"; anything after the
        /// first ')' is ignored. A request with no '(' makes Split('(')[1] throw
        /// IndexOutOfRangeException inside the task.
        /// </summary>
        private string WriteResponse(string escapedRequest)
        {
            Console.WriteLine("Writing text:: " + escapedRequest);

            var code = escapedRequest.Split('(')[0];
            var value = escapedRequest.Split('(')[1].Split(')')[0];
            if (StoredValues.ContainsKey(code))
            {
                StoredValues[code] = value;
            }
            else
            {
                StoredValues.Add(code, value);
            }

            return Ack();
        }

        private string DeviceId()
        {
            var response = "/KAM5UG27000379[CR][LF]";
            return response;
        }

        private string Ack()
        {
            var response = "[ACK]";
            return response;
        }

        private string Nak()
        {
            var response = "[NAK]";
            return response;
        }

        /// <summary>
        /// With no override, each line is raised as its own DataReceived event 10 ms apart. Only
        /// the closing part is returned for FindResponse to raise: "[ETX]" followed by the
        /// character ISO1155.StringBCC computes over all the lines plus that "[ETX]", after
        /// conversion.
        /// </summary>
        private string BillingData()
        {
            if (string.IsNullOrWhiteSpace(ResponseForBillingData))
            {
                Thread.Sleep(10);

                var data = new List<string>
                {
                    "[STX]7-1:13.0.0(10819569.500*m3)[CR][LF]",
                    "7-1:12.0.0(00000003.000*m3)[CR][LF]",
                    "7-1:11.1.0(10819569.500*m3)[CR][LF]",
                    "7-1:11.2.0(10000237.766*m3)[CR][LF]",
                    "7-1:12.1.0(00000002.771*m3)[CR][LF]",
                    "7-2:13.0.0(10821522.000*m3)[CR][LF]",
                    "7-3:13.0.0(10821522.000*m3)[CR][LF]",
                    "7-1:43.1.1(001440*m3/h)[CR][LF]",
                    "7-1:43.1.2(001440*m3/h)[CR][LF]",
                    "7-1:43.1.0(001440*m3/h)[CR][LF]",
                    "7-1:43.1.71(000450*m3)[CR][LF]",
                    "7-1:43.2.1(001326*m3/h)[CR][LF]",
                    "7-1:43.2.2(001326*m3/h)[CR][LF]",
                    "7-1:43.2.0(001326*m3/h)[CR][LF]",
                    "7-1:43.2.71(000414*m3)[CR][LF]",
                    "97:97.1(0000)[CR][LF]",
                    "97:97.2(0000)[CR][LF]",
                    "97:97.3(0300)[CR][LF]",
                    "97:97.4(0482)[CR][LF]",
                    "7-1:51.0.0(00010000)[CR][LF]",
                    "7-1:52.2.0(00009205)[CR][LF]",
                    "7-1:53.0.0(00009984)[CR][LF]",
                    "7-1:53.2.0(00010006)[CR][LF]",
                    "7-1:42.0.0(00101493*mbar)[CR][LF]",
                    "7-1:41.0.0(00002390*C)[CR][LF]",
                    "C.1.1(SGERG1[SPACE]PTZ)[CR][LF]",
                    "C.1.0(27000379)[CR][LF]",
                    "C.90.1(00000002)[CR][LF]",
                    "0.9.1(0121846)[CR][LF]",
                    "0.9.2(0180223)[CR][LF]",
                    "C.96.0(Test)[CR][LF]",
                    "C.91.7(0B)[CR][LF]",
                    "7-0:0.2.0(01020006)[CR][LF]",
                    "7-0:0.2.1(01020012)[CR][LF]",
                    "C.90.4(00000000*h)[CR][LF]",
                    "C.90.5(00000000*h)[CR][LF]",
                    "C.90.7(9999)[CR][LF]",
                    "C.90.6(00000000*mV)[CR][LF]",
                    "C.6.3(00003629*mV)[CR][LF]",
                    "C.6.1(00000090*Ah)[CR][LF]",
                    "C.8.0(00075151*h)[CR][LF]",
                    "C.90.20(0000)[CR][LF]",
                    "C.6.4(00000012*Ah)[CR][LF]",
                    "C.91.3(00031192)[CR][LF]",
                    "C.91.4(00003337)[CR][LF]",
                    "C.90.21(00000000*Ah)[CR][LF]",
                    "C.90.11(0090101)[CR][LF]",
                    "C.90.12(00002.00001.00000.00000)[CR][LF]",
                    "C.90.35(16)[CR][LF]",
                    "C.93.16(11)[CR][LF]",
                    "C.95.1(00101796*mbar)(18-02-22[SPACE]09:07:05)[CR][LF]",
                    "C.95.2(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    "C.95.3(00101459*mbar)(18-02-22[SPACE]16:07:30)[CR][LF]",
                    "C.95.4(00002154*C)(18-02-22[SPACE]06:03:20)[CR][LF]",
                    "C.95.5(00001440*m3/h)(18-02-22[SPACE]06:05:00)[CR][LF]",
                    "C.95.6(00001339*m3/h)(18-02-22[SPACE]06:05:00)[CR][LF]",
                    "C.95.11(00102451*mbar)(18-01-27[SPACE]11:42:30)[CR][LF]",
                    "C.95.12(00002421*C)(18-01-19[SPACE]16:21:40)[CR][LF]",
                    "C.95.13(00097827*mbar)(18-01-03[SPACE]04:34:35)[CR][LF]",
                    "C.95.14(00001890*C)(18-01-29[SPACE]04:19:35)[CR][LF]",
                    "C.95.15(00001440*m3/h)(18-01-01[SPACE]06:05:00)[CR][LF]",
                    "C.95.16(00001359*m3/h)(18-01-28[SPACE]09:25:00)[CR][LF]",
                    "C.95.21(00103473*mbar)(17-01-06[SPACE]09:11:15)[CR][LF]",
                    "C.95.22(00002817*C)(17-05-28[SPACE]19:33:45)[CR][LF]",
                    "C.95.23(00096350*mbar)(17-12-10[SPACE]17:58:20)[CR][LF]",
                    "C.95.24(00001770*C)(17-01-02[SPACE]04:11:15)[CR][LF]",
                    "C.95.25(00001440*m3/h)(17-01-01[SPACE]06:05:00)[CR][LF]",
                    "C.95.26(00001364*m3/h)(17-01-06[SPACE]07:25:00)[CR][LF]",
                    "C.95.31(00101598*mbar)(18-02-23[SPACE]09:45:50)[CR][LF]",
                    "C.95.32(00002395*C)(18-02-23[SPACE]12:16:15)[CR][LF]",
                    "C.95.33(00101487*mbar)(18-02-23[SPACE]12:17:55)[CR][LF]",
                    "C.95.34(00002170*C)(18-02-23[SPACE]07:37:55)[CR][LF]",
                    "C.95.35(00001440*m3/h)(18-02-23[SPACE]06:05:00)[CR][LF]",
                    "C.95.36(00001336*m3/h)(18-02-23[SPACE]08:25:00)[CR][LF]",
                    "C.95.41(00102141*mbar)(18-02-05[SPACE]08:58:20)[CR][LF]",
                    "C.95.42(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    "C.95.43(00099120*mbar)(18-02-11[SPACE]06:47:55)[CR][LF]",
                    "C.95.44(00001694*C)(18-02-05[SPACE]04:29:35)[CR][LF]",
                    "C.95.45(00001440*m3/h)(18-02-01[SPACE]06:05:00)[CR][LF]",
                    "C.95.46(00001364*m3/h)(18-02-05[SPACE]03:00:00)[CR][LF]",
                    "C.95.51(00102451*mbar)(18-01-27[SPACE]11:42:30)[CR][LF]",
                    "C.95.52(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    "C.95.53(00097827*mbar)(18-01-03[SPACE]04:34:35)[CR][LF]",
                    "C.95.54(00001694*C)(18-02-05[SPACE]04:29:35)[CR][LF]",
                    "C.95.55(00001440*m3/h)(18-01-01[SPACE]06:05:00)[CR][LF]",
                    "C.95.56(00001364*m3/h)(18-02-05[SPACE]03:00:00)[CR][LF]![CR][LF]"
                };

                foreach (var s in data)
                {
                    var replaceSpecialChars = InsertSpecialChars(s);
                    OnDataReceived(new DataReceivedEventArgs(replaceSpecialChars));
                    Thread.Sleep(10);
                }

                var endString = "[ETX]";
                // The StringBCC input starts at the first line's [STX] and ends with [ETX], so it
                // covers the characters already sent plus the terminator.
                var invoke = (char)Shared.Infra.ISO1155.StringBCC(InsertSpecialChars(String.Join("", data) + endString));
                var response = endString + invoke;
                return response;

            }

            // An override is returned as a single reply, and nothing is streamed before it.
            return ResponseForBillingData;
        }

        private string Response051()
        {
            if (string.IsNullOrWhiteSpace(ResponseFor51Command))
            {
                Thread.Sleep(10);

                // StringBCC runs over the converted string, so the SOH and STX characters are
                // included. The result is appended as one char to the unconverted base string,
                // which FindResponse converts later.
                string baseString = "[SOH]P0[STX](0000000)[ETX]";
                var bccString = InsertSpecialChars(baseString);
                var bcc = (char)Shared.Infra.ISO1155.StringBCC(bccString);
                var response = baseString + bcc;

                return response;
            }

            return ResponseFor51Command;
        }

        private string ReadResponse(string request)
        {
            // ToCharArray yields '(' and ')' as separators, so element 0 is the code before the
            // first bracket: "C.91.1()" yields "C.91.1".
            const string getPattern = @"()()";

            var code = request.Split(getPattern.ToCharArray())[0];
            // A code missing from StoredValues makes the Dictionary indexer throw
            // KeyNotFoundException. For C.91.1, the text before conversion is
            // "[STX]C.91.1(12)[ETX]".
            var valueToSend = "[STX]" + code + "(" + StoredValues[code] + ")[ETX]";
            var dataWithSpecialChars = InsertSpecialChars(valueToSend);
            var invoke = (char)Shared.Infra.ISO1155.StringBCC(dataWithSpecialChars);
            // Unlike the other reply builders, this one returns already converted text.
            // FindResponse converts it again, which leaves it unchanged as long as the stored
            // value holds no bracket tokens.
            var response = dataWithSpecialChars + invoke;
            return response;
        }

        /// <summary>
        /// Turns each bracket token into its control character, or [SPACE] into a space. The
        /// replacements run in order over the whole string, so any literal token text in the input
        /// is converted too.
        /// </summary>
        private static string InsertSpecialChars(string input)
        {
            return input.Replace("[NULL]", '\0'.ToString())
                .Replace("[SOH]", '\x1'.ToString())
                .Replace("[STX]", '\x2'.ToString())
                .Replace("[ETX]", '\x3'.ToString())
                .Replace("[EOT]", '\x4'.ToString())
                .Replace("[ENQ]", '\x5'.ToString())
                .Replace("[ACK]", '\x6'.ToString())
                .Replace("[BEL]", '\x7'.ToString())
                .Replace("[BS]", '\x8'.ToString())
                .Replace("[TAB]", '\t'.ToString())
                .Replace("[LF]", '\n'.ToString())
                .Replace("[VT]", '\xB'.ToString())
                .Replace("[FF]", '\xC'.ToString())
                .Replace("[CR]", '\xD'.ToString())
                .Replace("[SO]", '\xE'.ToString())
                .Replace("[SI]", '\xF'.ToString())
                .Replace("[DLE]", '\x10'.ToString())
                .Replace("[DC1]", '\x11'.ToString())
                .Replace("[DC2]", '\x12'.ToString())
                .Replace("[DC3]", '\x13'.ToString())
                .Replace("[DC4]", '\x14'.ToString())
                .Replace("[NAK]", '\x15'.ToString())
                .Replace("[SYN]", '\x16'.ToString())
                .Replace("[ETB]", '\x17'.ToString())
                .Replace("[CAN]", '\x18'.ToString())
                .Replace("[EM]", '\x19'.ToString())
                .Replace("[SUB]", '\x1A'.ToString())
                .Replace("[ESC]", '\x1B'.ToString())
                .Replace("[FS]", '\x1C'.ToString())
                .Replace("[GS]", '\x1D'.ToString())
                .Replace("[RS]", '\x1E'.ToString())
                .Replace("[US]", '\x1F'.ToString())
                .Replace("[SPACE]", ' '.ToString())
                .Replace("[DEL]", '\x7F'.ToString());
        }

        /// <summary>
        /// Maps the same token set the other way, which makes requests and console output readable
        /// and lets requests be matched against the bracket-notation patterns.
        /// </summary>
        private static string ReplaceSpecialChars(string input)
        {
            return input.Replace('\0'.ToString(), "[NULL]")
                .Replace('\x1'.ToString(), "[SOH]")
                .Replace('\x2'.ToString(), "[STX]")
                .Replace('\x3'.ToString(), "[ETX]")
                .Replace('\x4'.ToString(), "[EOT]")
                .Replace('\x5'.ToString(), "[ENQ]")
                .Replace('\x6'.ToString(), "[ACK]")
                .Replace('\x7'.ToString(), "[BEL]")
                .Replace('\x8'.ToString(), "[BS]")
                .Replace('\t'.ToString(), "[TAB]")
                .Replace('\n'.ToString(), "[LF]")
                .Replace('\xB'.ToString(), "[VT]")
                .Replace('\xC'.ToString(), "[FF]")
                .Replace('\xD'.ToString(), "[CR]")
                .Replace('\xE'.ToString(), "[SO]")
                .Replace('\xF'.ToString(), "[SI]")
                .Replace('\x10'.ToString(), "[DLE]")
                .Replace('\x11'.ToString(), "[DC1]")
                .Replace('\x12'.ToString(), "[DC2]")
                .Replace('\x13'.ToString(), "[DC3]")
                .Replace('\x14'.ToString(), "[DC4]")
                .Replace('\x15'.ToString(), "[NAK]")
                .Replace('\x16'.ToString(), "[SYN]")
                .Replace('\x17'.ToString(), "[ETB]")
                .Replace('\x18'.ToString(), "[CAN]")
                .Replace('\x19'.ToString(), "[EM]")
                .Replace('\x1A'.ToString(), "[SUB]")
                .Replace('\x1B'.ToString(), "[ESC]")
                .Replace('\x1C'.ToString(), "[FS]")
                .Replace('\x1D'.ToString(), "[GS]")
                .Replace('\x1E'.ToString(), "[RS]")
                .Replace('\x1F'.ToString(), "[US]")
                .Replace(' '.ToString(), "[SPACE]")
                .Replace('\x7F'.ToString(), "[DEL]");
        }
    }
}
