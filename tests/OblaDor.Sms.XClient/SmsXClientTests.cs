/*
 * Tests of the SMS client's DataAccess and ResumeFromPoolManager on a machine where no server
 * answers. The CyvelixDataFolder fixture is created once for every class in the SmsXClient
 * collection. It redirects the datas and localdatas registry values to a temporary folder and sets
 * up the log before any test runs, then restores both values when the collection ends. The tests
 * write a servers register into that folder and expect calls to a closed port to fail with a
 * remoting error. They also check that an unsent deletion stays pooled on disk, and they compare
 * version strings.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CalbeVo.Diagnostic;
using Microsoft.Win32;
using OblaDor.Sms.Framework;
using OblaDor.Sms.XClient;
using OblaDor.Sms.XClient.Service;
using PeltaTro.Sms;
using Xunit;

namespace Tests.SmsXClientTests
{
    /// <summary>
    /// Points the Cyvelix data folders of the machine register at a temporary folder (restored
    /// afterwards) and gives the library a log.
    /// </summary>
    public sealed class CyvelixDataFolder : IDisposable
    {
        /// <summary>
        /// On a 64-bit system the 32-bit registry view lives under Wow6432Node, so the key is built
        /// there explicitly.
        /// </summary>
        private static string Key => @"SOFTWARE\" + (Environment.Is64BitOperatingSystem ? @"Wow6432Node\" : "") + @"Cyvelix\Cyvelix";
        /// <summary>
        /// Original registry values, null when absent, kept for Dispose.
        /// </summary>
        private readonly object _datas, _localDatas;

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "smsxclient_" + Guid.NewGuid().ToString("N"));

        public CyvelixDataFolder()
        {
            Directory.CreateDirectory(Folder);
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                _datas = key.GetValue("datas");
                _localDatas = key.GetValue("localdatas");
                key.SetValue("datas", Folder);
                key.SetValue("localdatas", Folder);
            }
            // SmsLogManager.Log is static, and DataAccess is handed the same instance, so both log
            // to client.log in the temporary folder.
            SmsLogManager.Log = new LogManager(Path.Combine(Folder, "client.log"), false, true);
            DataAccess.SetLogService(SmsLogManager.Log);
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
            {
                Restore(key, "datas", _datas);
                Restore(key, "localdatas", _localDatas);
            }
        }

        private static void Restore(RegistryKey key, string name, object value)
        {
            if (value == null) key.DeleteValue(name, false);
            else key.SetValue(name, value);
        }
    }

    [CollectionDefinition("SmsXClient")]
    public class SmsXClientCollection : ICollectionFixture<CyvelixDataFolder> { }

    [Collection("SmsXClient")]
    public class SmsXClientTests
    {
        private readonly CyvelixDataFolder _data;

        public SmsXClientTests(CyvelixDataFolder data)
        {
            _data = data;
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port; stopping the listener at once leaves
        /// a port the test expects to refuse connections.
        /// </summary>
        private static int ClosedPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void A_server_that_does_not_answer_gives_the_remoting_error()
        {
            // The address comes from the servers register of the data folder, pointed at this machine.
            File.WriteAllText(Path.Combine(_data.Folder, "servers.register"), "JULIEONLINESERVICE net.tcp://127.0.0.1:" + ClosedPort() + "/\n");

            // AutoConfigureServices reads the servers register just written and reports its host;
            // the test expects remoting to stay disabled because nothing answers on the port.
            Assert.True(DataAccess.AutoConfigureServices(out string host));
            Assert.Equal("127.0.0.1", host);
            Assert.False(DataAccess.IsRemotingEnable());

            dsSMS.tbPraticiensDataTable dt = null;
            var e = Assert.Throws<SmsServiceException>(() => DataAccess.GetPraticienByIDCyvelix(5, ref dt));
            Assert.Equal(ESmsServiceError.REMOTING, e.Code);
        }

        [Fact]
        public void A_deletion_the_server_did_not_take_is_pooled_and_replayed()
        {
            var pool = new ResumeFromPoolManager();
            var message = new OblaDor.Sms.XClient.Message { IdSender = 3, Template = EMessageTemplate.REMINDER, EventDate = new DateTime(2030, 5, 6, 9, 30, 0), EventDateRequired = true };
            var receiver = new OblaDor.Sms.XClient.Receiver { IdCyvelix = 12, Name = "Martin", PhoneNumber = "0612345678" };

            // Pooling stores the delete request in the pool's working folder as a .sms file,
            // giving a stack of one.
            Assert.True(pool.PoolDeleteAction(message, receiver));
            Assert.Equal(1, pool.StackSize);

            // The file is read back as a delete action; the server still does not answer, so the
            // request stays in the pool, whole, for the next replay.
            Assert.True(pool.Unstack(out ERegisteredAction action, out bool success));
            Assert.Equal(ERegisteredAction.Delete, action);
            Assert.False(success);
            Assert.Equal(1, pool.StackSize);
            Assert.True(pool.Unstack(out action, out success));
            Assert.Equal(ERegisteredAction.Delete, action);
            // Removes the pooled files so the folder shared through the fixture starts empty for
            // other tests.
            foreach (var f in Directory.GetFiles(pool.WorkingFolder, "*.sms")) File.Delete(f);
        }

        /// <summary>
        /// Traced cases: a newer server minor gives 1, a newer server major gives -1, equal major
        /// and minor give 0 whatever follows, and too few parts or a non-numeric part give 999.
        /// </summary>
        [Theory]
        [InlineData("1.47.2.1221", "1.48.0.0", 1)]
        [InlineData("2.0.0.0", "1.48.0.0", -1)]
        [InlineData("1.47.1.0", "1.47.9.9", 0)]
        [InlineData("1", "1.47.9.9", 999)]
        [InlineData("1.x.0.0", "1.47.9.9", 999)]
        public void The_server_and_client_versions_compare_on_major_and_minor(string server, string client, int expected)
        {
            Assert.Equal(expected, DataAccess.CompareVersion(server, client, true));
        }
    }
}
