/*
 * Simulates a meter at the bottom of a connection stack for testing. WriteText stores the string
 * as the current action and fires Write into the ConnectionSS state machine built in the
 * constructor. DoExecute logs the request and starts a task. After 200 ms that task turns the
 * request into a reply, raises it through OnDataReceived and fires Written. Requests and replies
 * are handled in a readable form in which control characters are written as bracketed names such
 * as [STX]. Read and write commands work on the in-memory StoredValues table, and two settable
 * properties can override the billing and 051 replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenrinor.Infra;

using Connection_SS;
using System.Threading.Tasks;

namespace Fenrinor.ConnectionFramework
{
    public class ConnectionMock : Connection
    {
        /// <summary>
        /// Holds the current request. WriteText replaces it, and Get/SetSelectedAction read and
        /// change its Action. DoExecute's task reads its Text when the task runs, not when it is
        /// scheduled.
        /// </summary>
        private ActionInformation mAction;

        /// <summary>
        /// Serves read commands and is updated by write commands. Keys are the text before '(' in a
        /// request, and values are stored without parentheses; each instance starts with its own
        /// copy of this table.
        /// </summary>
        private Dictionary<string, string> StoredValues = new Dictionary<string, string>()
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
            {"C.90.12", "00002.00001.00000.00000"},     
        };

        /// <summary>
        /// When set to a non-blank string, ResponseFor51Command and ResponseForBillingData are
        /// returned in place of the generated replies, and the billing record lines are then not
        /// sent. Like any reply they pass through InsertSpecialChars, so bracketed names such as
        /// [ACK] may be used in them.
        /// </summary>
        public string ResponseFor51Command { get; set; }
        public string ResponseForBillingData { get; set; }

        /// <summary>
        /// Creates a ConnectionSS bound to this object, routes its debug output to LogWriter,
        /// starts it, and only then attaches it with SetStateMachine.
        /// </summary>
        public ConnectionMock(Hashtable properties, object thisLock) : base(properties)
        {
            ConnectionMock thisObj = this;
            ConnectionSS cSS = new ConnectionSS(thisObj, false);
            cSS.setDebugLog(LogWriter);
            cSS.start();
            SetStateMachine(cSS);           //sets device state machine
        }

        /// <summary>
        /// Fires Connected into the state machine and then reports Ready to listeners; DoDisconnect
        /// mirrors this with Disconnected and NotReady.
        /// </summary>
        public override void DoConnect()
        {
            fire(Connection.events.Connected);
            OnStatusChanged(UTEnums.Status.Ready);
        }

        public override void DoDisconnect()
        {           
            fire(Connection.events.Disconnected);
            OnStatusChanged(UTEnums.Status.NotReady);
        }

        public override void InitializeKeepAlive()
        {
        }

        public override void DoKeepAlive()
        {
        }

        public override void DoExecute(object p)
        {
            // The format "hh" is the 12-hour clock, so a request sent at 14:05 logs as 02:05:...,
            // followed by "->" and the request with its control characters shown as bracketed
            // names.
            Console.WriteLine(DateTime.Now.ToString("hh:mm:ss:fff") + "->" + ReplaceSpecialChars(mAction.Text));

            // The reply is built off the caller's thread, so DoExecute returns at once; the data
            // and the Written event arrive later from the task.
            Task.Factory.StartNew(() => FindResponse(mAction.Text));  //creates a new task to look for response                                                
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
        /// Open and Close only fire events into the state machine; the status reports come from
        /// DoConnect and DoDisconnect.
        /// </summary>
        public override void Open()
        {
            fire(Connection.events.Open);
        }

        public override void Close()
        {
            fire(Connection.events.Disconnect);
        }

        /// <summary>
        /// The text is recorded as a Write action before Write is fired, so the action is already
        /// in place when the state machine handles the event.
        /// </summary>
        public override void WriteText(string sContent)
        {
            mAction = new ActionInformation(Connection_SS.FSMMessages.Action.Write, sContent);
            fire(Connection.events.Write);                  
        }


        /// <summary>
        /// Byte writes are ignored and get no reply.
        /// </summary>
        public override void WriteBytes(byte[] baContent)
        {
        }

        public void SendConnected()
        {
        }



        /// <summary>
        /// Runs on the task. It waits 200 ms, puts the request into bracketed form and picks a
        /// reply. It converts the bracketed names back to control characters, raises the result as
        /// text, then fires Written.
        /// </summary>
        private void FindResponse(string request)
        {
            // Wait 200 ms before sending response
            System.Threading.Thread.Sleep(200);

            // This function will return a response given a corresponding request
            string escapedRequest = ReplaceSpecialChars(request);
            // DetermineResponse may itself send data before returning: for billing data every
            // record line is raised inside it, and only the closing part comes back here.
            string response = DetermineResponse(escapedRequest);

            // no response
            if (String.IsNullOrWhiteSpace(response))
            {
                fire(Connection.events.Written);
                return;
            }

            Console.WriteLine(DateTime.Now.ToString("hh:mm:ss:fff") + "<-" + response);
            DataReceivedEventArgs DataReceivedArgs = new DataReceivedEventArgs(InsertSpecialChars(response));
            OnDataReceived(DataReceivedArgs);

            fire(Connection.events.Written);                                        
        }

        /// <summary>
        /// Read and write prefixes are tested first, and the rest of the request becomes their
        /// parameter. Exact matches then select the canned replies. Any other request is answered
        /// with [ACK].
        /// </summary>
        private string DetermineResponse(string escapedRequest)
        {
            string ReadPrefix = "[SOH]R5[STX]";
            string WritePrefix = "[SOH]W5[STX]";

            if (escapedRequest.StartsWith(ReadPrefix))
            {
                // TrimStart strips every leading character that occurs anywhere in the prefix, not
                // the prefix as a unit. Example: "[SOH]R5[STX]C.90.35()[ETX]x" loses
                // "[SOH]R5[STX]" and stops at "C", which is not among those characters.
                return ReadResponse(escapedRequest.TrimStart(ReadPrefix.ToCharArray()));
            }

            if (escapedRequest.StartsWith(WritePrefix))
            {
                return WriteResponse(escapedRequest.TrimStart(WritePrefix.ToCharArray()));
            }

            switch (escapedRequest)
            {
                // Both requests get the same fixed identification line from DeviceId.
                case "1[CR][LF]":
                case "/?![CR][LF]":                                 // Poking
                    return DeviceId();

                case "[ACK]050[CR][LF]":                            // Billing Data
                    return BillingData();

                case "[ACK]051[CR][LF]":
                    return Response051();

                // Only these exact strings match, including the character that follows [ETX]; a P1
                // request with any other content falls to the default [ACK].
                case "[SOH]P1[STX]()[ETX]a":
                    return "[SOH]B0[ETX]q";

                case "[SOH]P1[STX](mideno)[ETX]v":
                    return Ack();

                default:
                    return Ack();               // All other commands
            }
        }

        /// <summary>
        /// Splits at the first '(' and the next ')': "C.90.35(17)[ETX]x" stores "17" under
        /// "C.90.35" and adds the key if it is new. A request with no '(' throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string WriteResponse(string escapedRequest)
        {
            Console.WriteLine("Writing text:: " + escapedRequest);

            // Determine which value
            string valueName = escapedRequest.Split('(')[0];
            string value = escapedRequest.Split('(')[1].Split(')')[0];

            // Store value & send response
            if (StoredValues.ContainsKey(valueName))
            {
                StoredValues[valueName] = value;
            }
            else
            {
                StoredValues.Add(valueName, value);
            }

            return Ack();
        }

        private string DeviceId()
        {
            return "/KAM5UG27000379[CR][LF]";
        }

        private string Ack()
        {
            return "[ACK]";
        }

        private string Nak()
        {
            return "[NAK]";
        }

        /// <summary>
        /// Without an override, each record line is raised as its own DataReceived event, 10 ms
        /// apart, during this call. Only "[ETX]" plus the check character is returned, and
        /// FindResponse sends it last.
        /// </summary>
        private string BillingData()
        {
            // If no custom response is specified, send 'normal' response
            if (String.IsNullOrWhiteSpace(ResponseForBillingData))
            {
                // Wait (10) before sending response to simulate real communication    
                System.Threading.Thread.Sleep(10);

                // The last entry carries an extra "!" line before the closing [ETX].
                List<string> billingDataResponses = new List<string>()
                {
                    @"[STX]7-1:13.0.0(10819569.500*m3)[CR][LF]",
                    @"7-1:12.0.0(00000003.000*m3)[CR][LF]",
                    @"7-1:11.1.0(10819569.500*m3)[CR][LF]",
                    @"7-1:11.2.0(10000237.766*m3)[CR][LF]",
                    @"7-1:12.1.0(00000002.771*m3)[CR][LF]",
                    @"7-2:13.0.0(10821522.000*m3)[CR][LF]",
                    @"7-3:13.0.0(10821522.000*m3)[CR][LF]",
                    @"7-1:43.1.1(001440*m3/h)[CR][LF]",
                    @"7-1:43.1.2(001440*m3/h)[CR][LF]",
                    @"7-1:43.1.0(001440*m3/h)[CR][LF]",
                    @"7-1:43.1.71(000450*m3)[CR][LF]",
                    @"7-1:43.2.1(001326*m3/h)[CR][LF]",
                    @"7-1:43.2.2(001326*m3/h)[CR][LF]",
                    @"7-1:43.2.0(001326*m3/h)[CR][LF]",
                    @"7-1:43.2.71(000414*m3)[CR][LF]",
                    @"97:97.1(0000)[CR][LF]",
                    @"97:97.2(0000)[CR][LF]",
                    @"97:97.3(0300)[CR][LF]",
                    @"97:97.4(0482)[CR][LF]",
                    @"7-1:51.0.0(00010000)[CR][LF]",
                    @"7-1:52.2.0(00009205)[CR][LF]",
                    @"7-1:53.0.0(00009984)[CR][LF]",
                    @"7-1:53.2.0(00010006)[CR][LF]",
                    @"7-1:42.0.0(00101493*mbar)[CR][LF]",
                    @"7-1:41.0.0(00002390*C)[CR][LF]",
                    @"C.1.1(SGERG1[SPACE]PTZ)[CR][LF]",
                    @"C.1.0(27000379)[CR][LF]",
                    @"C.90.1(00000002)[CR][LF]",
                    @"0.9.1(0121846)[CR][LF]",
                    @"0.9.2(0180223)[CR][LF]",
                    @"C.96.0(Test)[CR][LF]",
                    @"C.91.7(0B)[CR][LF]",
                    @"7-0:0.2.0(01020006)[CR][LF]",
                    @"7-0:0.2.1(01020012)[CR][LF]",
                    @"C.90.4(00000000*h)[CR][LF]",
                    @"C.90.5(00000000*h)[CR][LF]",
                    @"C.90.7(9999)[CR][LF]",
                    @"C.90.6(00000000*mV)[CR][LF]",
                    @"C.6.3(00003629*mV)[CR][LF]",
                    @"C.6.1(00000090*Ah)[CR][LF]",
                    @"C.8.0(00075151*h)[CR][LF]",
                    @"C.90.20(0000)[CR][LF]",
                    @"C.6.4(00000012*Ah)[CR][LF]",
                    @"C.91.3(00031192)[CR][LF]",
                    @"C.91.4(00003337)[CR][LF]",
                    @"C.90.21(00000000*Ah)[CR][LF]",
                    @"C.90.11(0090101)[CR][LF]",
                    @"C.90.12(00002.00001.00000.00000)[CR][LF]",
                    @"C.90.35(16)[CR][LF]",
                    @"C.93.16(11)[CR][LF]",
                    @"C.95.1(00101796*mbar)(18-02-22[SPACE]09:07:05)[CR][LF]",
                    @"C.95.2(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    @"C.95.3(00101459*mbar)(18-02-22[SPACE]16:07:30)[CR][LF]",
                    @"C.95.4(00002154*C)(18-02-22[SPACE]06:03:20)[CR][LF]",
                    @"C.95.5(00001440*m3/h)(18-02-22[SPACE]06:05:00)[CR][LF]",
                    @"C.95.6(00001339*m3/h)(18-02-22[SPACE]06:05:00)[CR][LF]",
                    @"C.95.11(00102451*mbar)(18-01-27[SPACE]11:42:30)[CR][LF]",
                    @"C.95.12(00002421*C)(18-01-19[SPACE]16:21:40)[CR][LF]",
                    @"C.95.13(00097827*mbar)(18-01-03[SPACE]04:34:35)[CR][LF]",
                    @"C.95.14(00001890*C)(18-01-29[SPACE]04:19:35)[CR][LF]",
                    @"C.95.15(00001440*m3/h)(18-01-01[SPACE]06:05:00)[CR][LF]",
                    @"C.95.16(00001359*m3/h)(18-01-28[SPACE]09:25:00)[CR][LF]",
                    @"C.95.21(00103473*mbar)(17-01-06[SPACE]09:11:15)[CR][LF]",
                    @"C.95.22(00002817*C)(17-05-28[SPACE]19:33:45)[CR][LF]",
                    @"C.95.23(00096350*mbar)(17-12-10[SPACE]17:58:20)[CR][LF]",
                    @"C.95.24(00001770*C)(17-01-02[SPACE]04:11:15)[CR][LF]",
                    @"C.95.25(00001440*m3/h)(17-01-01[SPACE]06:05:00)[CR][LF]",
                    @"C.95.26(00001364*m3/h)(17-01-06[SPACE]07:25:00)[CR][LF]",
                    @"C.95.31(00101598*mbar)(18-02-23[SPACE]09:45:50)[CR][LF]",
                    @"C.95.32(00002395*C)(18-02-23[SPACE]12:16:15)[CR][LF]",
                    @"C.95.33(00101487*mbar)(18-02-23[SPACE]12:17:55)[CR][LF]",
                    @"C.95.34(00002170*C)(18-02-23[SPACE]07:37:55)[CR][LF]",
                    @"C.95.35(00001440*m3/h)(18-02-23[SPACE]06:05:00)[CR][LF]",
                    @"C.95.36(00001336*m3/h)(18-02-23[SPACE]08:25:00)[CR][LF]",
                    @"C.95.41(00102141*mbar)(18-02-05[SPACE]08:58:20)[CR][LF]",
                    @"C.95.42(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    @"C.95.43(00099120*mbar)(18-02-11[SPACE]06:47:55)[CR][LF]",
                    @"C.95.44(00001694*C)(18-02-05[SPACE]04:29:35)[CR][LF]",
                    @"C.95.45(00001440*m3/h)(18-02-01[SPACE]06:05:00)[CR][LF]",
                    @"C.95.46(00001364*m3/h)(18-02-05[SPACE]03:00:00)[CR][LF]",
                    @"C.95.51(00102451*mbar)(18-01-27[SPACE]11:42:30)[CR][LF]",
                    @"C.95.52(00002595*C)(18-02-22[SPACE]17:19:35)[CR][LF]",
                    @"C.95.53(00097827*mbar)(18-01-03[SPACE]04:34:35)[CR][LF]",
                    @"C.95.54(00001694*C)(18-02-05[SPACE]04:29:35)[CR][LF]",
                    @"C.95.55(00001440*m3/h)(18-01-01[SPACE]06:05:00)[CR][LF]",
                    @"C.95.56(00001364*m3/h)(18-02-05[SPACE]03:00:00)[CR][LF]"+'!'+"[CR][LF]",
                };

                foreach (var response in billingDataResponses)
                {
                    string escapedResponse = InsertSpecialChars(response);
                    DataReceivedEventArgs DataReceivedArgs = new DataReceivedEventArgs(escapedResponse);
                    OnDataReceived(DataReceivedArgs);
                    System.Threading.Thread.Sleep(10);
                }

                // Calculate BCC over all response lines followed by ETX
                string etx = "[ETX]";
                // ISO1155.StringBCC runs over all lines joined plus "[ETX]", from the leading
                // [STX] on, after bracketed names are converted; its result is cast to a single
                // char.
                char bcc = (char)ISO1155.StringBCC(InsertSpecialChars(string.Join("", billingDataResponses) + etx));

                return etx + bcc;
            }

            // Otherwise, return the user-specified response
            return ResponseForBillingData;

        }

        /// <summary>
        /// The default reply is a fixed P0 block. Its check character comes from ISO1155.StringBCC
        /// over the payload with control characters in place, SOH included. The payload itself is
        /// returned still in bracketed form, and FindResponse converts it later.
        /// </summary>
        private string Response051()
        {
            if (String.IsNullOrWhiteSpace(ResponseFor51Command))
            {
                // Wait (10) before sending response to simulate real communication    
                System.Threading.Thread.Sleep(10);

                // Create response
                string payload = "[SOH]P0[STX](0000000)[ETX]";

                // Calculate BCC
                string bcc = ((char)ISO1155.StringBCC(InsertSpecialChars(payload))).ToString();

                return $"{payload}{bcc}";
            }

            return ResponseFor51Command;
        }

        /// <summary>
        /// Splitting on '(' or ')' keeps the name before the first parenthesis, and the reply wraps
        /// the stored value as [STX]name(value)[ETX] plus its check character. Example: "C.90.35()"
        /// with the initial table yields [STX]C.90.35(16)[ETX] and its BCC. A name missing from
        /// StoredValues throws KeyNotFoundException on the task thread.
        /// </summary>
        private string ReadResponse(string request)
        {
            string valueName = request.Split("()()".ToCharArray())[0];

            // Generate response from parameters
            string payload = $"[STX]{valueName}({StoredValues[valueName]})[ETX]";
            payload = InsertSpecialChars(payload);

            // Calculate bcc
            string bcc = ((char)ISO1155.StringBCC(payload)).ToString();
            return payload + bcc;
        }

        /// <summary>
        /// Turns each bracketed name into its ASCII control character, [SPACE] into a space and
        /// [DEL] into 0x7F; all other text is left as it is.
        /// </summary>
        private static string InsertSpecialChars(string input)
        {
            return input.Replace("[NULL]", '\0'.ToString())
                .Replace("[SOH]", '\x01'.ToString())
                .Replace("[STX]", '\x02'.ToString())
                .Replace("[ETX]", '\x03'.ToString())
                .Replace("[EOT]", '\x04'.ToString())
                .Replace("[ENQ]", '\x05'.ToString())
                .Replace("[ACK]", '\x06'.ToString())
                .Replace("[BEL]", '\x07'.ToString())
                .Replace("[BS]", '\x08'.ToString())
                .Replace("[TAB]", '\x09'.ToString())
                .Replace("[LF]", '\n'.ToString())
                .Replace("[VT]", '\x0B'.ToString())
                .Replace("[FF]", '\x0C'.ToString())
                .Replace("[CR]", '\x0D'.ToString())
                .Replace("[SO]", '\x0E'.ToString())
                .Replace("[SI]", '\x0F'.ToString())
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
                .Replace("[DEL]", '\x7F'.ToString())
                ;
        }        

        /// <summary>
        /// Does the reverse mapping, giving requests and log lines a readable form to match
        /// against. A space becomes [SPACE], so request patterns must spell spaces that way. No
        /// bracketed name contains a character that a later Replace changes, so the order of the
        /// calls does not alter the result.
        /// </summary>
        private static string ReplaceSpecialChars(string input)
        {
            return input.Replace('\0'.ToString(), "[NULL]")
                .Replace('\x01'.ToString(), "[SOH]")
                .Replace('\x02'.ToString(), "[STX]")
                .Replace('\x03'.ToString(), "[ETX]")
                .Replace('\x04'.ToString(), "[EOT]")
                .Replace('\x05'.ToString(), "[ENQ]")
                .Replace('\x06'.ToString(), "[ACK]")
                .Replace('\x07'.ToString(), "[BEL]")
                .Replace('\x08'.ToString(), "[BS]")
                .Replace('\x09'.ToString(), "[TAB]")
                .Replace('\n'.ToString(), "[LF]")
                .Replace('\x0B'.ToString(), "[VT]")
                .Replace('\x0C'.ToString(), "[FF]")
                .Replace('\x0D'.ToString(), "[CR]")
                .Replace('\x0E'.ToString(), "[SO]")
                .Replace('\x0F'.ToString(), "[SI]")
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
                .Replace('\x7F'.ToString(), "[DEL]")
                ;
        }
    }
}
