/*
 * Declares a card-reader service: bool setup and teardown, configuration reads, getting and
 * setting the reader date, and card reads, each addressed by a canal and pad pair.
 */
using System;
using System.Collections.Generic;
using PeltaTro.GroupeB2;
using PeltaTro.EntitySV;

namespace BeldaZo.Manager.Abstract
{
    public interface ISSVManager
    {
        bool InitLibSSV();
        bool TermLibSSV();
        GalssObject GetConfigGalss();
        IGroupeCollection LectureConfiguration();
        DateTime? LireDateLecteur(int canal, int pad);
        bool EcrireDateLecteur(int canal, int pad, DateTime dateLecteur);
        PraticienSSV LectureCartePS(int canal, int pad, string codePorteur);
        /// <summary>
        /// Unlike LectureCartePS, this read requires a reference date and returns a list of
        /// patients instead of one.
        /// </summary>
        List<PatientSSV> LectureCarteVitale(int canal, int pad, string codePorteur, DateTime dateReference);
        string ResourcePS { get; set; }
        string ResourceCV { get; set; }
    }
}
