/*
 * Unit tests of the SMS helpers: SmsContent splitting a text into parts with the characters left,
 * SmsHelper cleaning a phone number, and SmsLogManager writing its file and raising
 * OnNewLogMessage.
 */
using System;
using System.IO;
using CalbeVo.Diagnostic;
using OblaDor.Sms.Framework;
using Xunit;

namespace Tests.SmsFrameworkTests
{
    public class SmsFrameworkTests
    {
        /// <summary>
        /// Traced cases: 160 units fill one SMS with 0 left; 161 need two parts of 153, leaving 306
        /// - 161 = 145; 306 fills two parts exactly; an empty text counts 0 parts with 160 left.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 160)]
        [InlineData(160, 1, 0)]
        [InlineData(161, 2, 145)]
        [InlineData(306, 2, 0)]
        public void SmsContent_counts_the_parts_and_the_characters_left(int length, int parts, int remaining)
        {
            var content = new SmsContent(new string('a', length));

            Assert.Equal(parts, content.NbOfSms);
            Assert.Equal(remaining, content.RemainingChars);
        }

        [Fact]
        public void SmsContent_counts_the_extended_characters_twice()
        {
            var content = new SmsContent(new string('a', 158) + "€");   // 160 units: still one SMS
            Assert.Equal(1, content.NbOfSms);
            Assert.Equal(0, content.RemainingChars);

            content.Content = new string('a', 159) + "[";                  // 161 units
            Assert.Equal(2, content.NbOfSms);
        }

        [Fact]
        public void NettoieNumTel_keeps_the_digits_only()
        {
            Assert.Equal("33612345678", SmsHelper.NettoieNumTel("+33 6-12.34 56 78"));
        }

        [Fact]
        public void SmsLogManager_writes_the_file_and_tells_the_subscribers()
        {
            // The subfolder does not exist yet, so reading the file afterwards succeeds only if
            // SmsLogManager creates it.
            var file = Path.Combine(Path.GetTempPath(), "sms-log-" + Guid.NewGuid().ToString("N"), "client.log");
            var manager = new SmsLogManager(file);
            ILogManager log = manager;
            LogMessageEventArgs received = null;
            log.OnNewLogMessage += (s, e) => received = e;

            log.Debug("ignored");                                  // below the INFO threshold
            log.Error("Envoi impossible", new InvalidOperationException("serveur absent"), false);

            Assert.Equal(ELogLevel.ERROR, received.LogLevel);
            Assert.Equal("Envoi impossible", received.Message);
            var lines = File.ReadAllLines(file);
            // A single line shows that the Debug call wrote nothing to the file.
            var line = Assert.Single(lines);
            Assert.Contains("ERROR : Envoi impossible ** EXCEPTION : serveur absent", line);
        }
    }
}
