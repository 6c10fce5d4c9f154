/*
 * Reassembles frames from chunks that may arrive split or merged. Each RecompileMessage call
 * appends the chunk to currentMessage and returns at most one frame, or null while none is
 * complete. A buffer starting with ACK or NAK yields that single character. Otherwise
 * IsMessageComplete finds the BCC character after an ETX or EOT, and the frame up to but not
 * including that BCC is returned and its BCC checked with ISO1155.StringBCC. Characters after the
 * BCC stay in currentMessage for the next call.
 */
using System;
using Shared.Infra;
using System.Text.RegularExpressions;

namespace Shared.Connection
{
    public class MessageRecompiler
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("Recompiler");

        string MessageBuffer = string.Empty;
        string currentMessage = string.Empty;

        public MessageRecompiler()
        {
        }

        public string RecompileMessage(string partialMessage, out char terminator, out bool isValidBCC)
        {
            string message = null;
            isValidBCC = false;
            terminator = (char)0;

            logger.InfoFormat("Recompile entry: partial message: {0}", ISO1155.StringReadable(partialMessage));
            
            currentMessage += partialMessage;

            if (MessageStartsWithAckOrNak())
            {
                // The result is only the ACK or NAK, because MessageStartsWithAckOrNak has already
                // cut the buffer to that one character.
                message = currentMessage;
                currentMessage = string.Empty;
            } else {
                logger.InfoFormat("currentMessage {0}", ISO1155.StringReadable(currentMessage));
                char bccInMessage;
                int? indexOfBcc = IsMessageComplete(currentMessage, out terminator, out bccInMessage);
                if (indexOfBcc.HasValue)
                {
                    // The frame keeps its leading STX and its terminator; only the BCC is left
                    // out. A second complete frame already in the buffer is returned only on a
                    // later call.
                    message = currentMessage.Substring(0, indexOfBcc.Value);
                    isValidBCC = ValidateBcc(bccInMessage, message);
                    UpdateCurrentMessage(indexOfBcc.Value);
                }
            }

            return message;
        }

        private void UpdateCurrentMessage(int indexOfBcc)
        {
            // Example: with a 10-character buffer and the BCC at index 6, the three characters
            // from index 7 are kept; a BCC in the last position empties the buffer.
            if (currentMessage.Length > indexOfBcc + 1)
            {
                currentMessage = currentMessage.Substring(indexOfBcc + 1);
            }
            else
            {
                currentMessage = string.Empty;
            }
        }

        private bool ValidateBcc(char bccInMessage, string message)
        {
            bool bccOk;
            char bccCalculated = (char)ISO1155.StringBCC(message);
            bccOk = (bccCalculated == bccInMessage);

            logger.InfoFormat("BCC Calc - isValid: {0} - Calculated BCC: {1} - Received BCC {2}",
                                                    bccOk.ToString(), ISO1155.StringReadable(bccCalculated.ToString()), ISO1155.StringReadable(bccInMessage.ToString()));

            return bccOk;
        }

        private bool MessageStartsWithAckOrNak()
        {
            bool messageStartsWithAckOrNak = false;
            if (!string.IsNullOrEmpty(currentMessage))
            {
                if (currentMessage[0] == (char)ControlCodes.NAK ||
                    currentMessage[0] == (char)ControlCodes.ACK)
                {
                    // Anything received after the ACK or NAK in the same buffer is dropped here.
                    currentMessage = currentMessage[0].ToString();
                    messageStartsWithAckOrNak = true;
                }
            }
            return messageStartsWithAckOrNak;
        }

        public int? IsMessageComplete(string message, out char terminator, out char bcc)
        {
            int? resultIndex = null;
            bcc = (char)0;
            terminator = (char)0;

            // An ETX that directly follows an EOT is skipped. An ETX is tried unless a complete
            // EOT block comes before it, so with EOT before ETX the EOT block is split off first.
            Match match = Regex.Match(message, @"(?<!" + ISO1155.AsciiSet.EOT + @")" + ISO1155.AsciiSet.ETX + @"(?<bcc>.)", RegexOptions.Singleline);
            int indexOfEot = message.IndexOf(ISO1155.AsciiSet.EOT);
            // EOT counts only if a BCC character follows it. For STX 'A' EOT 'B' STX 'C' ETX 'D',
            // the EOT at index 2 precedes the ETX, so the result is terminator EOT, index 3 and
            // BCC 'B'.
            bool eotFirst = indexOfEot != -1 && indexOfEot < message.Length - 1 && (!match.Success || indexOfEot < match.Index);
            if (match.Success && !eotFirst)
            {
                terminator = ISO1155.AsciiSet.ETX;

                Group g = match.Groups["bcc"];
                bcc = g.Value[0];

                // Index of the BCC, one past the ETX, so Substring(0, index) in the caller ends
                // with the ETX.
                resultIndex = g.Index;
            }
            else
            {
                // If neither terminator is complete, the method returns null and both out values
                // stay zero.
                if (indexOfEot != -1 && indexOfEot < message.Length - 1)
                {
                    terminator = ISO1155.AsciiSet.EOT;
                    resultIndex = indexOfEot + 1;
                    bcc = message[resultIndex.Value];
                }
            }
            return resultIndex;
        }
    }
}
