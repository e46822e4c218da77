/*
 * Wraps an invoice header by copying its fields and turning each line into a LigneFactureVM. It
 * exposes typed NOEMIE records built from the lines whose type code matches. Each record property
 * parses on first read and caches the result in its backing field. Single-record properties take
 * the first matching line, while list properties take every match in list order. ToHeaderV3
 * rebuilds a plain header from the identifying fields and the converted lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaTro.EntitiesV3;
using PeltaTro.Noemie;

namespace SuiviTPLib.Models
{
    public class HeaderFactureVM : HeaderFactureRspV3
    {
        public ReferenceVirement Virement { get; set; }
        public List<LigneFactureVM> Lignes { get; set; }

        /// <summary>
        /// Null when no L103 line exists; a null result is not stored, so each later read scans
        /// Lignes again.
        /// </summary>
        public L103_Assure_Beneficiaire AssureBenef
        {
            get
            {
                return _assureBenef ?? (_assureBenef = GetLineNoemie<L103_Assure_Beneficiaire>(EnumTypeLine.L103));
            }
        }
        public L198_PartAMO PartAMO
        {
            get
            {
                return _parAMO ?? (_parAMO = GetLineNoemie<L198_PartAMO>(EnumTypeLine.L198));
            }
        }
        public L199_PartAMC PartAMC
        {
            get
            {
                return _parAMC ?? (_parAMC = GetLineNoemie<L199_PartAMC>(EnumTypeLine.L199));
            }
        }
        /// <summary>
        /// An empty list is still cached, so list properties never return null and scan Lignes at
        /// most once.
        /// </summary>
        public List<L250_Retenue> Retenues
        {
            get
            {
                return _retenues ?? (_retenues = GetLinesNoemie<L250_Retenue>(EnumTypeLine.L250));
            }
        }
        public List<L295_Commentaire> Commentaires
        {
            get
            {
                return _commentaires ?? (_commentaires = GetLinesNoemie<L295_Commentaire>(EnumTypeLine.L295));
            }
        }
        public List<L261_PaiementPonct_Forfait> PaiementsPonctuels
        {
            get
            {
                return _paiementsPonctuels ?? (_paiementsPonctuels = GetLinesNoemie<L261_PaiementPonct_Forfait>(EnumTypeLine.L261));
            }
        }
        public List<L262_DetailPaiement> DetailPaiements
        {
            get
            {
                return _detailPaiements ?? (_detailPaiements = GetLinesNoemie<L262_DetailPaiement>(EnumTypeLine.L262));
            }
        }
        public List<L294_Rejet> Rejets
        {
            get
            {
                return _rejets ?? (_rejets = GetLinesNoemie<L294_Rejet>(EnumTypeLine.L294));
            }
        }

        /// <summary>
        /// The caches are filled on first read and never reset, so lines added or edited afterwards
        /// are not reflected in records already read.
        /// </summary>
        private L103_Assure_Beneficiaire _assureBenef;
        private L198_PartAMO _parAMO;
        private L199_PartAMC _parAMC;
        private List<L250_Retenue> _retenues;
        private List<L295_Commentaire> _commentaires;
        private List<L261_PaiementPonct_Forfait> _paiementsPonctuels;
        private List<L262_DetailPaiement> _detailPaiements;
        private List<L294_Rejet> _rejets;

        /// <summary>
        /// Content an HeaderFactureRspV3 to manage as a V3 object
        /// </summary>
        /// <param name="headerV3"></param>
        public HeaderFactureVM(HeaderFactureRspV3 headerV3, ReferenceVirement refVir)
        {
            this.NumeroFichier = headerV3.NumeroFichier;
            this.Cabinet = headerV3.Cabinet;
            this.IndexFacture = headerV3.IndexFacture;
            this.Retour = headerV3.Retour;
            this.Facture = headerV3.Facture;


            // The transfer reference is kept as the same instance passed in.
            this.Virement = refVir;
            this.DateRapprochement = headerV3.DateRapprochement;
            this.IsFactureRapproche = headerV3.IsFactureRapproche;
            this.IndexVirementDansRSP = headerV3.IndexVirementDansRSP;
            this.LibelleVirement1 = headerV3.LibelleVirement1;
            this.LibelleVirement2 = headerV3.LibelleVirement2;
            this.MontantVirement = headerV3.MontantVirement;

            // Every source line is wrapped in a new LigneFactureVM that holds its own 400-char
            // buffer, so later edits to headerV3's lines do not reach this object.
            this.Lignes = new List<LigneFactureVM>();

            // Content all lines
            headerV3.Lignes.ForEach(x => Lignes.Add(new LigneFactureVM(x)));
        }

        public HeaderFactureRspV3 ToHeaderV3()
        {
            // Only the five identifying fields and the lines are carried back, and each line is
            // rebuilt through ToLineV3.
            return new HeaderFactureRspV3
            {
                NumeroFichier = this.NumeroFichier,
                Cabinet = this.Cabinet,
                IndexFacture = this.IndexFacture,
                Retour = this.Retour,
                Facture = this.Facture,
                Lignes = this.Lignes.Select(x => x.ToLineV3()).ToList()
            };
        }

        /// <summary>
        /// Look for the first line of the specified type
        /// Returns null if not found
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        private T GetLineNoemie<T>(EnumTypeLine type) where T : LineRSPBase
        {
            // FirstOrDefault keeps list order, so with two L198 lines only the first is used.
            LigneFactureVM line = Lignes.Where(l => l.TypeLigneFacture == type).FirstOrDefault();

            if (line != null)
            {
                // CreateInstance needs T to have a public parameterless constructor and throws at
                // run time otherwise.
                T outLine = (T)Activator.CreateInstance(typeof(T));
                // new string copies the characters, so the record's Datas is separate from the
                // line buffer.
                outLine.Datas = new string(line.DatasLigne);

                return outLine;
            }

            return default(T);
        }

        /// <summary>
        /// Get multi occurence lines (L250_Retenue, L261_PaiementPonct_Forfait, L262_DetailPaiement, L294_Rejet, L295_Commentaire)
        /// </summary>
        /// <param name="type">Type of line</param>
        /// <returns>Readable and usable corresponding list</returns>
        private List<T> GetLinesNoemie<T>(EnumTypeLine type) where T : LineRSPBase
        {
            // Select keeps list order, so records come out in the same order as their lines.
            return Lignes.Where(l => l.TypeLigneFacture == type).Select(l =>
            {
                T outLine = (T)Activator.CreateInstance(typeof(T));
                outLine.Datas = new string(l.DatasLigne);
                return outLine;
            }).ToList();
        }

    }
}
