/*
 * Converts the multi-criteria search block between its raw byte form and lists of criteria. The
 * block is a sequence of lines, each a 2-byte criterion count followed by that many
 * caldelixRMStruct records. GetDataZoneVariable walks Lines lines of the block into
 * LinesCriterias. SetDataZoneVariable recomputes Lines and every count from LinesCriterias before
 * writing the block back. Both methods pin ArrayData while they work through a raw pointer and
 * unpin it in finally.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

using PeltaTro.EntitiesV3;

using CaldelixNetLib.Interop;

namespace CaldelixNetLib.Converter
{
    public static class MulticritereZoneVariable
    { 
        public static void GetDataZoneVariable(this MultiCriteriaSearch criteriaSearch)
        {
            var linescriterias = new List<LineCriteria>();
            // Pinning keeps the array from moving while p walks through it.
            var h = GCHandle.Alloc(criteriaSearch.ArrayData, GCHandleType.Pinned);
            try
            {                
                IntPtr p = h.AddrOfPinnedObject();
                // offset tracks the bytes consumed so that each read is checked against the array
                // length first. A null array counts as length 0, so any line fails the check.
                int longueur = criteriaSearch.ArrayData == null ? 0 : criteriaSearch.ArrayData.Length;
                int tailleCritere = Marshal.SizeOf(typeof(InteropBtrieve.caldelixRMStruct));
                int offset = 0;
                for (int line = 0; line < criteriaSearch.Lines; line++)
                {
                    // Truncated input throws ArgumentException instead of reading past the array.
                    // Lines already decoded are discarded, because LinesCriterias is assigned only
                    // after the loop finishes.
                    if (offset + 2 > longueur)
                    {
                        throw new ArgumentException("La zone variable multicritère est incomplète");
                    }
                    var cnt = (ushort)Marshal.PtrToStructure(p, typeof(ushort));
                    var linecriteria = new LineCriteria
                    {
                        CriteriaCount = cnt
                    };
                    InteropBtrieve.caldelixRMStruct cr = new InteropBtrieve.caldelixRMStruct();

                    p = IntPtr.Add(p, 2);
                    offset += 2;

                    for (int i = 0; i < cnt; i++)
                    {
                        if (offset + tailleCritere > longueur)
                        {
                            throw new ArgumentException("La zone variable multicritère est incomplète");
                        }
                        cr = (InteropBtrieve.caldelixRMStruct)Marshal.PtrToStructure(p, typeof(InteropBtrieve.caldelixRMStruct));
                        linecriteria.SearchCriterias.Add(CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixRMStruct, SearchCriteria>(cr));
                        p = IntPtr.Add(p, Marshal.SizeOf(cr));
                        offset += Marshal.SizeOf(cr);
                    }
                    linescriterias.Add(linecriteria);

                }
            }
            finally
            {
                h.Free();

            }
            criteriaSearch.LinesCriterias = linescriterias;
        }

        public static void SetDataZoneVariable(this MultiCriteriaSearch criteriaSearch)
        {
            // Counts are rebuilt from the lists, so any values set on these properties beforehand
            // are overwritten.
            criteriaSearch.Lines = (short)criteriaSearch.LinesCriterias.Count;
            int criteriaTotal = 0;
            foreach (LineCriteria lc in criteriaSearch.LinesCriterias)
            {
                lc.CriteriaCount = (ushort)lc.SearchCriterias.Count;
                criteriaTotal += lc.CriteriaCount;
            }
            criteriaSearch.CriteriaCount = (short)criteriaTotal;
            // For example, two lines with 3 and 1 criteria and a record size of S bytes need 2×2 +
            // 4×S bytes.
            criteriaSearch.RealSizeArray = (2 * criteriaSearch.Lines) + criteriaSearch.CriteriaCount * Marshal.SizeOf(typeof(InteropBtrieve.caldelixRMStruct));

            if (criteriaSearch.ArrayData == null || criteriaSearch.ArrayData.Length < criteriaSearch.RealSizeArray)
            {
                // A new buffer is at least 16000 bytes. A large enough existing buffer is reused,
                // and bytes past RealSizeArray keep their old content.
                criteriaSearch.ArrayData = new byte[Math.Max(16000, criteriaSearch.RealSizeArray)];
            }

            var h = GCHandle.Alloc(criteriaSearch.ArrayData, GCHandleType.Pinned);
            try
            {

                IntPtr p = h.AddrOfPinnedObject();
                foreach (LineCriteria lc in criteriaSearch.LinesCriterias)
                {
                    // Each line's count is written before its records, matching the 2-byte read in
                    // GetDataZoneVariable.
                    Marshal.WriteInt16(p, (Int16)lc.CriteriaCount);
                    p = IntPtr.Add(p, 2);

                    foreach (SearchCriteria sc in lc.SearchCriterias)
                    {
                        InteropBtrieve.caldelixRMStruct cr = CaldelixHelper.ConversionNetToCaldelix<SearchCriteria, InteropBtrieve.caldelixRMStruct>(sc);
                        Marshal.StructureToPtr(cr, p, true);
                        p = IntPtr.Add(p, Marshal.SizeOf(cr));
                    }
                }
            }
            finally
            {
                h.Free();

            }
        }
    }
}
