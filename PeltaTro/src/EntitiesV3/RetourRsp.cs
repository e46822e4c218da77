/*
 * Holds the two string fields of the RetourRsp part nested in HeaderFactureRspV3: TypeRSP of up to
 * 2 characters and NumeroLieuExec of up to 14.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class RetourRsp
    {
        [CaldelixConversion("TypeRSP")]
        [MaxLength(2)]
        public String TypeRSP { get; set; }
        
        [CaldelixConversion("NumeroLieuExec")]
        [MaxLength(14)]
        public String NumeroLieuExec { get; set; }
    }
}
