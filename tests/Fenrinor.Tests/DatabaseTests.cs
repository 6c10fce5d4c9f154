/*
 * Checks the shipped SQLite data through SQLiteUnitOfWork. The admin user's meter type groups must
 * include MT100 and GT200, and a lookup of two object codes for MT100 must return exactly those
 * two, with 1.35.0 a FixedPoint object that has a WRITE action.
 */
using System.Linq;
using Shared.MeterDatabase;
using Xunit;

namespace Fenrinor.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void ShippedDatabaseGivesMeterTypesOfUserAndObjectsWithActions()
        {
            TestData.Start();
            var admin = SQLiteUnitOfWork.Instance.UserRepository.GetAll().Single(u => u.userName == "admin");
            var types = admin.UserXMeterTypeGroup.SelectMany(g => g.mtg.MeterType).Select(t => t.mtDescription).ToList();
            Assert.Contains("MT100", types);
            Assert.Contains("GT200", types);

            var codes = new[] { "1.8.0", "1.35.0" }.ToList();
            var objects = SQLiteUnitOfWork.Instance.MeterObjectRepository.GetByMeterType("MT100", codes);
            var power = objects.Single(o => o.moCode == "1.35.0");
            Assert.Equal("FixedPoint", power.moType);
            Assert.Contains(power.MeterAction, a => a.mat.matName == "WRITE");
            // A count of 2 shows the lookup returns one object per requested code and nothing
            // beyond the list.
            Assert.Equal(2, objects.Count);
        }
    }
}
