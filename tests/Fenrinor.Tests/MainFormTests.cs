using System.Linq;
using Xunit;

namespace Fenrinor.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void ConnectDiscoversChosenMeterTypeAndShowsItsFunctionTree()
        {
            using (var program = new ProgramSession())
            {
                Assert.Equal("MT100", program.Form.Session.MeterTypeDescription);
                Assert.Equal("/KAM5MT100\r\n", program.Form.Session.IdentificationLine);
                var groups = program.Form.Session.MeterFunctionTree.Nodes.Select(n => n.Name).ToList();
                Assert.Contains("Loggers", groups);
                Assert.Empty(program.Messages);
            }
        }
    }
}
