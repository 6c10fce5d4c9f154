/*
 * Stored Modbus command settings: ASCII and RTU command text, a command timeout, a send flag, a
 * type and a baud rate, where the baud rate is kept as a string.
 */
using System.ComponentModel;
namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)] 
    public class Modbus : IEntity
    {
        public long mbId { get; set; }
        public string mbAsciiCommand { get; set; }
        public string mbRtuCommand { get; set; }
        public long mbCommandTimeout { get; set; }
        public long mbSendCommand { get; set; }
        public string mbType { get; set; }
        public string mbBaudRate { get; set; }
    }
}
