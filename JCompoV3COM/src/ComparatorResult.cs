/*
 * Holds three ComparatorChoice outcomes, for AMO, AMC and address, and exposes them to COM clients
 * through IComparatorResult. The DebuggerDisplay attribute shows all three on one line in the
 * debugger.
 */
using AssistCcamLib;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using AssistCcamLib.Models.Specs;

namespace JCompoV3COM
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D096AE7F-9423-457D-A47B-8ADCD1207FE3")]
    [ComVisible(true)]
    [ProgId("CalleNix.ResultComparator")]
    [DebuggerDisplay("AMO: {AMOResult} - AMC: {AMCResult} - Address: {AddressResult}")]
    public class ComparatorResult : IComparatorResult
    {
        public ComparatorChoice AMOResult { get; set; }
        public ComparatorChoice AMCResult { get; set; }
        public ComparatorChoice AddressResult { get; set; }
    }
}
