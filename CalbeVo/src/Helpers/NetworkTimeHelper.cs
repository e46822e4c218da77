/*
 * Asks the time.windows.com NTP server over UDP port 123 for the time and turns the reply's
 * transmit timestamp into a UTC DateTime. One 48-byte buffer serves as both the request and the
 * reply. The 32-bit seconds and fraction fields arrive big-endian, so SwapEndianness reverses
 * their bytes before the total is added to 1 January 1900.
 */
using System;

namespace CalbeVo.Helpers
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    public static class NetworkTimeHelper
    {
        public static DateTime GetUTCNetworkTime()
        {
            var ntpData = new byte[48];
            ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3, Mode = 3 (Client Mode)
            // Uses the first address the DNS lookup returns.
            var endPoint = new IPEndPoint(Dns.GetHostEntry("time.windows.com").AddressList[0], 123);
            ulong intPart, fractPart;
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(endPoint);
                // Receive waits at most 3000 ms for the reply before throwing a SocketException,
                // which this method does not catch.
                socket.ReceiveTimeout = 3000;
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }
            var ac1 = BitConverter.ToUInt32(ntpData, 40);
            intPart = ac1;
            fractPart = BitConverter.ToUInt32(ntpData, 44);
            var a1 = (ulong)SwapEndianness(intPart);
            fractPart = (ulong)SwapEndianness(fractPart);
            // The fraction counts units of 2^-32 seconds. For example, 0x80000000 × 1000 /
            // 0x100000000 = 500 ms, which is added to the seconds × 1000.
            var ms = (a1 * 1000) + (fractPart * 1000 / 0x100000000L);
            return (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)ms);
        }
        static uint SwapEndianness(ulong x)
        {

            // Reverses the four low bytes, so 0x11223344 becomes 0x44332211.
            return (uint)(((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) +
                    ((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24));
        }
    }




}
