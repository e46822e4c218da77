/*
 * Pairs a sender id with its PractitionerSettings, on top of the origin and submission date
 * inherited from Base.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    public class SettingsChanged : Base
    {
        public int IdSender { get; set; }
        public PractitionerSettings Settings { get; set; }
    }
}
