/*
 * Unit checks of shared helpers, each used on its own: string encryption, format parsing and value
 * validation, converting values between the session file and the device, and XML loading against a
 * schema.
 */
using System.IO;
using Shared.Business.Reports;
using Shared.Infra;
using Shared.Infra.Exceptions;
using Shared.Infra.MeterObjectFormat;
using Shared.Infra.SessionFile;
using Xunit;

namespace Fenrinor.Tests
{
    public class InfraTests
    {
        [Fact]
        public void EncryptRoundTripsAndLeavesBlankInput()
        {
            string cipher = UTEncrypt.Encrypt("secret");
            Assert.NotEqual("secret", cipher);
            // Encrypting the same text twice gives the same cipher, so the output depends only on
            // the input, and an empty string stays empty instead of being encrypted.
            Assert.Equal(cipher, UTEncrypt.Encrypt("secret"));
            Assert.Equal("secret", UTEncrypt.Decrypt(cipher));
            Assert.Equal("", UTEncrypt.Encrypt(""));
        }

        /// <summary>
        /// The cases work out as follows. For I5, -12345 is accepted but the six digits of 123456
        /// are refused. For F6(2), 1234.5 is accepted but 12.345, with three decimals, is refused.
        /// </summary>
        [Theory]
        [InlineData("I5", "-12345", true)]
        [InlineData("I5", "123456", false)]
        [InlineData("F6(2)", "1234.5", true)]
        [InlineData("F6(2)", "12.345", false)]
        [InlineData("S10", "meter", true)]
        public void FormatsAcceptAndRefuseValues(string format, string value, bool valid)
        {
            FormatInfo info = FormatInfoParser.ParseValue(format);
            Assert.Equal(valid, FormatInfoValidator.ValidateValue(value, format, info));
        }

        [Fact]
        public void SessionFileValueIsReadInDeviceFormAndWrittenInFileForm()
        {
            var file = new RepMeterFile();
            file.MeterObjectDefinitions.Add(new RepMeterObjectDefinition { Code = "1.8.0", Format = "F6(2)", Unit = "kWh" });
            file.ProgrammingMode.Add(new RepMeterObjectValue { Code = "1.8.0", Value = "12.34" });

            // The stored "12.34" comes back as "0012.34", padded to the six digits of F6(2).
            // Writing the device form "000005" stores "0.05": the last two digits become the
            // decimals and the leading zeros are dropped.
            Assert.Equal("0012.34", SessionFileHandler.ReadValue("1.8.0", file, out string unit));
            Assert.Equal("kWh", unit);
            SessionFileHandler.WriteValue("1.8.0", "000005", file);
            Assert.Equal("0.05", file.ProgrammingMode[0].Value);
        }

        [Fact]
        public void SerializerRefusesFileThatFailsItsSchema()
        {
            string folder = TestData.NewFolder();
            string xsd = Path.Combine(folder, "user.xsd");
            // The schema requires a RepUser element holding a UserName element. bad.xml uses Name
            // instead, so only that file breaks the schema.
            File.WriteAllText(xsd, "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='RepUser'><xs:complexType><xs:sequence><xs:element name='UserName' type='xs:string'/></xs:sequence></xs:complexType></xs:element></xs:schema>");
            string good = Path.Combine(folder, "good.xml");
            UTSerializer.Save(good, new RepUser { UserName = "admin" });
            string bad = Path.Combine(folder, "bad.xml");
            File.WriteAllText(bad, "<RepUser><Name>admin</Name></RepUser>");

            // good.xml is written by the serializer itself, so loading it also shows that Save
            // emits a UserName element the schema accepts.
            Assert.Equal("admin", ((RepUser)UTSerializer.Load(good, typeof(RepUser), xsd)).UserName);
            Assert.Throws<XsdValidationFailedException>(() => UTSerializer.Load(bad, typeof(RepUser), xsd));
        }
    }
}
