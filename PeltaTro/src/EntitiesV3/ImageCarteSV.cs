/*
 * Holds the two integer fields of a card image record, lngImgCarte and ptrDataImgCarte, each
 * mapped by its CaldelixConversion name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class ImageCarteSV
    {
        [CaldelixConversion("lngImgCarte")]
        public Int16 lngImgCarte { get; set; }

        [CaldelixConversion("ptrDataImgCarte")]
        public Int32 ptrDataImgCarte { get; set; }
    }
}
