/*
 * Checks AlleVik's Des and Security helpers through round trips, where text encoded and then
 * decoded must come back unchanged. It also checks what comes back on bad input: Security.Decrypt
 * returns the exception message instead of throwing, the table and row helpers return a message
 * naming a missing column, and DecryptToDecimal returns -1. The assembly-wide attribute below this
 * line turns off parallel test runs, so the MTScale tests, which switch the process-wide working
 * folder, never run alongside these tests.
 */
using System;
using System.Data;
using AlleVik;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AlleVikTests
    {
        [Fact]
        public void DesRoundTripsChineseText()
        {
            string cipher = Des.Encode("称重标签 label 12.50");
            Assert.NotEqual("称重标签 label 12.50", cipher);
            // This throws unless the cipher is Base64 text, so it works as an assertion without an
            // Assert.
            Convert.FromBase64String(cipher);
            Assert.Equal("称重标签 label 12.50", Des.Decode(cipher));
        }

        [Fact]
        public void AesRoundTripsAndReportsBadInput()
        {
            string cipher = Security.Encrypt("会员卡 8801");
            Assert.NotEqual("会员卡 8801", cipher);
            Assert.Equal("会员卡 8801", Security.Decrypt(cipher));

            // The expected text is the framework's own FormatException message, so the check holds
            // in any culture and shows that Decrypt returns the message instead of throwing.
            string expected = Record.Exception(() => Convert.FromBase64String("no cipher!")).Message;
            Assert.Equal(expected, Security.Decrypt("no cipher!"));
        }

        /// <summary>
        /// The table name "card" shows up in the missing-column messages, and the null cipher and
        /// back cells are the targets the helpers fill in.
        /// </summary>
        static DataTable Table()
        {
            DataTable dt = new DataTable("card");
            dt.Columns.Add("plain");
            dt.Columns.Add("cipher");
            dt.Columns.Add("back");
            dt.Rows.Add("甲", null, null);
            dt.Rows.Add("b-2", null, null);
            return dt;
        }

        [Fact]
        public void TableAndRowColumnsAreEncryptedAndDecrypted()
        {
            DataTable dt = Table();
            // An empty string is the success result of all four column helpers.
            Assert.Equal("", Security.EncryptDt(dt, "plain", "cipher"));
            Assert.Equal("", Security.DecryptDt(dt, "cipher", "back"));
            foreach (DataRow row in dt.Rows)
            {
                // This holds only if Encrypt gives the same cipher every time for the same text.
                Assert.Equal(Security.Encrypt((string)row["plain"]), row["cipher"]);
                Assert.Equal(row["plain"], row["back"]);
            }

            DataRow one = Table().Rows[0];
            Assert.Equal("", Security.EncryptRow(one, "plain", "cipher"));
            Assert.Equal("", Security.DecryptRow(one, "cipher", "back"));
            Assert.Equal("甲", one["back"]);
        }

        [Fact]
        public void MissingColumnsAreNamed()
        {
            DataTable dt = Table();
            // The table messages name the table and the column, whether the missing column is the
            // source or the target, while the row messages name only the column.
            Assert.Equal("表card不存在列nope", Security.EncryptDt(dt, "nope", "cipher"));
            Assert.Equal("表card不存在列nope", Security.DecryptDt(dt, "cipher", "nope"));
            Assert.Equal("行不存在列nope", Security.EncryptRow(dt.Rows[0], "plain", "nope"));
            Assert.Equal("行不存在列nope", Security.DecryptRow(dt.Rows[0], "nope", "back"));
        }

        [Fact]
        public void DecryptToDecimalGivesNumberOrMinusOne()
        {
            Assert.Equal(12.50m, Security.DecryptToDecimal(Security.Encrypt("12.50")));
            // Both text that is not a number after decryption and input that cannot be decrypted
            // give -1.
            Assert.Equal(-1m, Security.DecryptToDecimal(Security.Encrypt("十二")));
            Assert.Equal(-1m, Security.DecryptToDecimal("no cipher!"));
        }
    }
}
