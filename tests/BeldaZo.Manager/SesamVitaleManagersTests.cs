using System;
using BeldaZo.Manager;
using CalbeVo.Diagnostic;
using PeltaTro.GroupeB2;
using Xunit;

namespace Tests.BeldaZoManagerTests
{
    // The managers over the SESAM-Vitale libraries, run on the device stand-in (stubs/SesamVitale):
    // a reader with a clock and no card, and no CCAM table installed. The tests that load
    // BeldaZo.Manager share one collection: loaded side by side from the runner's shadow copies,
    // Mono may miss the dllmap (BeldaZo.Manager.dll.config) that points at the stand-in.
    [Collection("BeldaZo.Manager")]
    public class SesamVitaleManagersTests
    {
        [Fact]
        public void The_reader_clock_is_set_and_read_back_and_a_failed_card_read_raises_the_library_code()
        {
            var ssv = new SSVManager(new ConsoleLogManager()) { ResourcePS = "PS", ResourceCV = "LECTEUR" };

            Assert.True(ssv.EcrireDateLecteur(0, 0, new DateTime(2024, 3, 15, 10, 45, 30)));
            Assert.InRange(ssv.LireDateLecteur(0, 0).Value, new DateTime(2024, 3, 15, 10, 45, 0), new DateTime(2024, 3, 15, 10, 47, 0));

            var ex = Assert.Throws<SSVException>(() => ssv.LectureCartePS(0, 0, "1234"));
            Assert.Equal(ErrorManager.GetErrorMessage(ex.ResultCode), ex.Message);
            Assert.True(ssv.TermLibSSV());
        }

        [Fact]
        public void An_act_query_the_library_cannot_answer_gives_a_failed_response()
        {
            var srt = new SRTManager(new ConsoleLogManager());

            var acte = srt.GetActeCcamSRT(new ContextPS { CodeCaisse = "751" }, EnumContextPatient.Standard, "HBLD036");

            Assert.False(acte.Success);
            Assert.Null(acte.Data);
            Assert.StartsWith("GetActeCcamSRT : Erreur SESAM-Vitale 0x", acte.ErrorMessage);
            Assert.False(srt.CodeCCAMExist("HBLD036").Success);
        }
    }
}
