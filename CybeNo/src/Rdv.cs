/*
 * COM-creatable appointment record implementing IRdv. The parameterless constructor serves COM
 * creation; the other constructor copies an existing IRdv.
 */
using PeltaTro.EntitiesV3;
using System;
using System.Runtime.InteropServices;

namespace CybeNo
{
    [ProgId("XClient.Rdv")]
    [Guid("61B86086-1F6D-4319-B9B1-91E85723248D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Rdv : IRdv
    {
        // ReSharper disable once EmptyConstructor - required for COM instanciation
        public Rdv()
        {}

        /// <summary>
        /// Copies each IRdv property into the matching property of the new object. If the source is
        /// null, every property keeps its default: zero, null or DateTime.MinValue.
        /// </summary>
        public Rdv(IRdv appointement)
        {
            if (appointement != null)
            {
                NumeroCabinet = appointement.NumeroCabinet;
                DateRdv = appointement.DateRdv;
                Duree = appointement.Duree;
                NumeroFauteuil = appointement.NumeroFauteuil;
                NumeroClient = appointement.NumeroClient;
                NomClient = appointement.NomClient;
                PrenomClient = appointement.PrenomClient;
                OldRemarques = appointement.OldRemarques;
                NumeroRemarque = appointement.NumeroRemarque;
                ApercuRemarque = appointement.ApercuRemarque;
                DelaiSMS = appointement.DelaiSMS;
                TelephoneSMS = appointement.TelephoneSMS;
                Colors = appointement.Colors;
                Observation = appointement.Observation;
                RdvFlags = appointement.RdvFlags;
            }
        }

        /// <summary>
        /// Plain auto-properties with no validation, so their ranges come only from the declared
        /// types: NumeroFauteuil and DelaiSMS are bytes (0–255), Duree and Colors are ushorts
        /// (0–65535), and RdvFlags is a signed int.
        /// </summary>
        public uint NumeroCabinet { get; set; }
        public DateTime DateRdv { get; set; }
        public ushort Duree { get; set; }
        public byte NumeroFauteuil { get; set; }
        public uint NumeroClient { get; set; }
        public string NomClient { get; set; }
        public string PrenomClient { get; set; }
        public string OldRemarques { get; set; }
        public uint NumeroRemarque { get; set; }
        public string ApercuRemarque { get; set; }
        public byte DelaiSMS { get; set; }
        public string TelephoneSMS { get; set; }
        public ushort Colors { get; set; }
        public string Observation { get; set; }
        public int RdvFlags { get; set; }
    }
}
