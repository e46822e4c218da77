/*
 * Defines the data objects passed over COM between this component and its host, one set for single
 * acts and one for bridges. Each class is marked ClassInterfaceType.None, so COM clients reach its
 * properties only through the matching dual interface and the DispIds declared there. A
 * BridgePatient holds an array of ActeBridgePatient entries. The class also holds the constant
 * used as the default face-flag sentinel for ActeAssistant.
 */
using System;
using System.Runtime.InteropServices;

namespace AssistantBiblioCCAMManager
{
    public class DataActePatient
    {
        #region Classes Implémentant les interfaces de pont .net

        /// <summary>
        /// Carries one act to the host. Because no class interface is generated, a property added
        /// here but not to IActeAssistant compiles but stays invisible to COM clients.
        /// </summary>
        [ComVisible(true)]
        [Guid("F4ED2C79-4B41-45C4-816C-E42C91D756BB")]
        [ClassInterface(ClassInterfaceType.None)]
        [ProgId("AxWPFBridgeToolInForm.ActeBridge")]
        public class ActeAssistant : IActeAssistant
        {
            public string CodeActe { get; set; }
            public string ActeDents { get; set; }
            public short PrisEnCharge { get; set; }
            public string CodeMateriaux { get; set; }
            public string CodeCCAM { get; set; }
            public string NomFamille { get; set; }
            public int DateDuSoin { get; set; }
            public short IsBitewing { get; set; }
            public int Tarif { get; set; }
            public string LibelleObservation { get; set; }
            /// <summary>
            /// Defaults to the SELECTION_FACE_PAR_CYVELIX sentinel (all bits set), so an act whose
            /// face flags were never assigned is not sent with zero flags.
            /// </summary>
            public ushort FlagsFaceIndicateurs { get; set; } = DataActePatient.SELECTION_FACE_PAR_CYVELIX;
            public int PanierDeSoin { get; set; }
            public int IndicateurRemboursement { get; set; }
        }

        /// <summary>
        /// Groups the acts of one bridge. The array has no initializer, so it is null until a
        /// caller assigns it.
        /// </summary>
        [ComVisible(true)]
        [Guid("6001CF13-33E9-4061-A466-5E97AF8855E8")]
        [ClassInterface(ClassInterfaceType.None)]
        [ProgId("AxWPFBridgeToolInForm.ActeBridge")]
        public class BridgePatient : IBridgePatient
        {
            public ActeBridgePatient[] actes { get; set; }
        }

        /// <summary>
        /// Lighter record than ActeAssistant: it carries tooth, coverage, material and date data
        /// but no tariff, CCAM code or face flags.
        /// </summary>
        [ComVisible(true)]
        [Guid("E218DA48-9274-4E0A-95BC-60111F45978C")]
        [ClassInterface(ClassInterfaceType.None)]
        [ProgId("AxWPFBridgeToolInForm.ActeBridge")]
        public class ActeBridgePatient : IActeBridgePatient
        {
            public string CodeActe { get; set; }
            public string BridgeDents { get; set; }
            public short PrisEnCharge { get; set; }
            public string CodeMateriaux { get; set; }
            public int DateDuSoin { get; set; }
        }
        #endregion

        #region Interfaces de pont .net

        /// <summary>
        /// Dual interface, so clients can bind early through the vtable or late through IDispatch
        /// by DispId. Changing or reusing a DispId, or reordering members, breaks existing clients
        /// of either kind.
        /// </summary>
        [ComVisible(true)]
        [Guid("C2EC58C3-ADCE-4C7E-9CFD-1BA33B89247E")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IActeAssistant
        {
            [DispId(1)]
            string CodeActe { get; set; }
            [DispId(2)]
            string ActeDents { get; set; }
            [DispId(3)]
            short PrisEnCharge { get; set; }
            [DispId(4)]
            string CodeMateriaux { get; set; }
            [DispId(5)]
            string CodeCCAM { get; set; }
            [DispId(6)]
            string NomFamille { get; set; }
            [DispId(7)]
            int DateDuSoin { get; set; }
            [DispId(8)]
            short IsBitewing { get; set; }
            [DispId(9)]
            int Tarif { get; set; }
            [DispId(10)]
            string LibelleObservation { get; set; }
            /// <summary>
            /// Bit flags as a ushort; 0xFFFF is the "selected by Cyvelix" sentinel and is not a face
            /// combination.
            /// </summary>
            [DispId(11)]
            ushort FlagsFaceIndicateurs { get; set; }
            [DispId(12)]
            int PanierDeSoin { get; set; }
            [DispId(13)]
            int IndicateurRemboursement { get; set; }
        }

        [ComVisible(true)]
        [Guid("AA1DA45C-1947-4A0E-8224-BF12F4ADCF9E")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IBridgePatient
        {
            /// <summary>
            /// This interface exposes the concrete ActeBridgePatient array type, not
            /// IActeBridgePatient, so the class itself must stay COM-visible for the array to
            /// marshal.
            /// </summary>
            [DispId(1)]
            ActeBridgePatient[] actes { get; set; }
        }

        [ComVisible(true)]
        [Guid("C86BEB60-AB26-4F4C-8266-8525A79A7DCB")]
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IActeBridgePatient
        {
            [DispId(1)]
            string CodeActe { get; set; }
            [DispId(2)]
            string BridgeDents { get; set; }
            [DispId(3)]
            short PrisEnCharge { get; set; }
            [DispId(4)]
            string CodeMateriaux { get; set; }
            [DispId(5)]
            int DateDuSoin { get; set; }
        }

        #endregion

        /// <summary>
        /// Sets all sixteen bits of the ushort. Being const, its value is copied into each assembly
        /// that references it at compile time, so changing it needs those assemblies rebuilt.
        /// </summary>
        public const ushort SELECTION_FACE_PAR_CYVELIX = 0xFFFF;

    }
}
