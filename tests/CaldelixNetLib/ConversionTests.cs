/*
 * Checks the Caldelix date encodings, which convert a DateTime or a dd/MM/yyyy string into the
 * long, short and hour forms and back. It also checks the record conversion between
 * caldelixParamActe and ActeParamV3, including amounts kept in hundredths.
 */
using System;
using CaldelixNetLib.Converter;
using PeltaTro.EntitiesV3;
using Xunit;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace Tests.CaldelixNetLib
{
    public class ConversionTests
    {
        [Fact]
        public void Dates_go_to_the_long_short_and_hour_forms_and_back()
        {
            var day = new DateTime(2015, 12, 24, 14, 35, 0);
            // The same long form is expected from a DateTime and from the string form of that day.
            Assert.Equal(1151224, day.GetDateLongueV3());
            Assert.Equal(1151224, CaldelixHelper.GetDateLongueFromString("24/12/2015"));
            // Converting back gives the day only; the time of day is dropped.
            Assert.Equal(day.Date, CaldelixHelper.GetDateFromDateLongue(1151224));
            // Hour 14 and minute 35 sit in the two bytes of 0x1435.
            Assert.Equal((ushort)0x1435, day.GetHeureCourteV3());
            // The short date and hour together restore the full DateTime. Its seconds are zero, so
            // nothing is lost.
            Assert.Equal(day, CaldelixHelper.GetDateFromDateCourte(day.GetDateCourteV3(), day.GetHeureCourteV3()));
        }

        [Fact]
        public void Act_setting_amounts_in_hundredths_become_decimals_and_back()
        {
            // The code is a fixed char array padded with NUL characters. The converter is expected
            // to drop them, giving "CD".
            var record = new caldelixParamActe { code = "CD\0\0\0\0".ToCharArray(), cabinet = 2, mntA = 2350 };
            var acte = record.ConversionCaldelixToNet<caldelixParamActe, ActeParamV3>();
            // mntA is in hundredths: 2350 becomes 23.50.
            Assert.Equal(23.50m, acte.MontantAdulte);
            Assert.Equal("CD", acte.CodeActeParam);
            Assert.Equal((ushort)2, acte.NumeroCabinet);

            acte.MontantAdulte = 12.05m;
            var back = acte.ConversionNetToCaldelix<ActeParamV3, caldelixParamActe>();
            // Back the other way, 12.05 becomes 1205 hundredths, and the cabinet is kept.
            Assert.Equal(1205, back.mntA);
            Assert.Equal((ushort)2, back.cabinet);
            Assert.Equal("CD", new string(back.code).TrimEnd('\0'));
        }
    }
}
