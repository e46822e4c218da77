using System.Runtime.InteropServices;
using PeltaTro.Sms;

namespace OblaDor.Sms.XClient
{
    /// <summary>
    /// Reminder settings of a sender, addressed by the practitioner's position, as the host reads
    /// them with GetSenderSettings and writes them with SetSenderSettings.
    /// </summary>
    [Guid("B1E0B3C4-5D2A-4F7E-9C61-2A8D3F4E7B15"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISenderSettings : IPractitionerSettings
    {
        int SenderPosition { get; set; }
    }

    /// <summary>
    /// The settings object the host creates and hands in: SetSenderSettings sends it to the server
    /// as the PractitionerSettings it is.
    /// </summary>
    [
        Guid("6F2C8E1A-3B47-4D95-A0E8-7C1B5D9F2E64"),
        ProgId("OblaDor.Sms.XClient.SenderSettings"),
        ClassInterface(ClassInterfaceType.None),
        ComVisible(true)
    ]
    public class SenderSettings : PractitionerSettings, ISenderSettings
    {
        public int SenderPosition { get; set; }
    }
}
