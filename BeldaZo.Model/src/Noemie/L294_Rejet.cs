/*
 * Parses a fixed-width line of ten fields from offset 5 to 151, lazily on first property access.
 * Every field except the care date is trimmed text, so no integer parse can throw here. The date
 * falls back to DateTime.MinValue when it is blank, "000000" or unparsable.
 */
using System;

namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(153)]
    public class L294_Rejet : LineRSPBase
    {
        private string _codeRejet;
        private string _libelleRejet;
        private string _niveauRejet;
        private string _partConcerne;
        private string _codeNaturePrestation;
        private Nullable<DateTime> _dateSoins;
        private string _numeroExecutant;
        private string _numeroligne;
        private string _rangRejet;
        private string _infoComplementaire;
        public string CodeRejet { get { if (!_isFill) FillStructure(); return _codeRejet; } }
        public string LibelleRejet { get { if (!_isFill) FillStructure(); return _libelleRejet; } }
        public string NiveauRejet { get { if (!_isFill) FillStructure(); return _niveauRejet; } }
        public string PartConcerne { get { if (!_isFill) FillStructure(); return _partConcerne; } }
        public string CodeNaturePrestation { get { if (!_isFill) FillStructure(); return _codeNaturePrestation; } }
        public Nullable<DateTime> DateSoins { get { if (!_isFill) FillStructure(); return _dateSoins; } }
        public string NumeroExecutant { get { if (!_isFill) FillStructure(); return _numeroExecutant; } }
        public string Numeroligne { get { if (!_isFill) FillStructure(); return _numeroligne; } }
        public string RangRejet { get { if (!_isFill) FillStructure(); return _rangRejet; } }
        public string InfoComplementaire { get { if (!_isFill) FillStructure(); return _infoComplementaire; } }

        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 5;
            _codeRejet = GetString(pos, 10);
            pos += 10;
            // Eighty characters at offset 15; GetString trims them, so padding never reaches
            // callers.
            _libelleRejet = GetString(pos, 80);
            pos += 80;
            _niveauRejet = GetString(pos, 1);
            pos += 1; 
            _partConcerne = GetString(pos, 1);
            pos += 1;
            _codeNaturePrestation = GetString(pos, 5);
            pos += 5;
            // Read at offset 102 as ddMMyy; a month of 19 is parsed as January.
            _dateSoins = GetDate(pos, 6);
            pos += 6;
            _numeroExecutant = GetString(pos, 9);
            pos += 9;
            // Kept as text rather than parsed: three characters at offset 117, so leading zeros
            // such as 007 are preserved.
            _numeroligne = GetString(pos, 3);
            pos += 3;
            _rangRejet = GetString(pos, 2);
            pos += 2;     
            // The last field: thirty characters from offset 122 to 151.
            _infoComplementaire = GetString(pos, 30);
            pos += 30;       
        }        
    }
}
