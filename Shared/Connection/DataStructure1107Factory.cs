/*
 * Turns framed strings into a list of message objects. An ACK or NAK first character adds an empty
 * reply entry. An STX frame either becomes a complete read-out message or is added as another
 * block to the programming message being built. The field currentItem holds that open programming
 * message between Parse calls, so consecutive non-read-out frames gather in one entry until an
 * ACK, NAK or read-out frame closes it. Items keeps every message produced since the last
 * Initialize.
 */
using System;
using System.Collections.Generic;
using Shared.Connection;

namespace Shared.Connection
{
    public class DataStructure1107Factory
    {
        UtDatamessage currentItem = null;
        List<UtDatamessage> items = new List<UtDatamessage>();

        /// <summary>
        /// Four characters: '!', CR, LF and ETX. A frame ending in these is treated as a read-out
        /// answer.
        /// </summary>
        readonly string readOutEnd = "!\r\n" + ((char)Shared.Infra.ISO1155.AsciiSet.ETX);

        public DataStructure1107Factory() { }

        public List<UtDatamessage> Items
        {
            get { return items; }
            set { items = value; }
        }

        public void Initialize()
        {
            Items.Clear();
            currentItem = null;
        }

        public void Parse(string data)
        {
            // Null, empty or whitespace-only input adds nothing, and the switch ignores any first
            // character other than ACK, NAK or STX.
            if (string.IsNullOrWhiteSpace(data))
            {
                return;
            }

            char firstChar = data[0];
            switch (firstChar)
            {
                case '\x06':
                    Items.Add(new UtAckMessage());
                    currentItem = null;
                    break;
                case '\x15':
                    Items.Add(new UtNakMessage());
                    currentItem = null;
                    break;
                case '\x02':
                    if (currentItem == null)
                    {
                        // check for legal short mode answer
                        if (IsReadOut(data))
                        {
                            currentItem = null;
                            UtDatamessage message = new UtDatamessage(UtDataMode.ReadOut);
                            
                            // Removes the leading STX and the trailing "!\r\n" + ETX
                            message.Parse(data.Substring(1, data.Length - readOutEnd.Length - 1));  
                            Items.Add(message);
                            break;
                        }

                        // start of new programming message
                        currentItem = new UtDatamessage(UtDataMode.Programming);
                        // Drops the leading STX and the final character, so STX + "X(1)" + EOT
                        // becomes "X(1)".
                        currentItem.Parse(data.Substring(1, data.Length - 2));
                        Items.Add(currentItem);
                    }
                    else
                    {
                        // check for legal short mode answer
                        if (IsReadOut(data))
                        {
                            // recurcive. The current itme has been compleeted. it is a new message for the next state
                            currentItem = null;
                            // With currentItem cleared, the recursive call takes the first branch
                            // and stores the frame as a new read-out message, so it recurses only
                            // once.
                            Parse(data);
                            break;
                        }

                        // Each further frame adds one more block to the same open message.
                        currentItem.Parse(data.Substring(1, data.Length - 2));
                    }
                    break;
            }
        }

        public bool IsReadOut(string data)
        {
            return data.EndsWith(readOutEnd);
        }

    }
}
