/*
 * Reads one comma-separated row into named fields by position. It uses the same split-and-index
 * scheme as Convention but needs only six fields. The numeric properties parse the code strings,
 * with 0 as the fallback. LibelleLong builds a display label from LibelleCourt and CodeRegime.
 */
using System;
using System.Linq;

namespace PeltaTro.ElviMex.AMCPyx
{
    public class OrganismeAMO
    {
        private string[] _splitDatas = null;

        public string CodeRegimeString
        {
            get
            {
                return GetData(0);
            }
        }

        public int CodeRegime
        {
            get
            {
                int retVal = 0;
                // A short row gives a null string here, and a non-numeric regime gives text that
                // will not parse; either way the result is 0.
                int.TryParse(CodeRegimeString, out retVal);
                return retVal;
            }
        }

        public string CodeCaisseString
        {
            get
            {
                return GetData(1);
            }
        }
        
        public int CodeCaisse
        {
            get
            {
                int retVal = 0;
                int.TryParse(CodeCaisseString, out retVal);
                return retVal;
            }
        }

        public string CodeCentreString
        {
            get
            {
                return GetData(2);
            }
        }

        public int CodeCentre
        {
            get
            {
                int retVal = 0;
                int.TryParse(CodeCentreString, out retVal);
                return retVal;
            }
        }

        public string LibelleCourt
        {
            get
            {
                return GetData(3);
            }
        }

        public string LibelleLong
        {
            get
            {
                var retVal = LibelleCourt;
                // A regime 1 label gains a "CPAM " prefix unless it already starts with it in any
                // letter case: "PARIS" becomes "CPAM PARIS", while "Cpam Lyon" stays as it is.
                // CodeRegime is tested first, so for a short row (regime 0) the null label is
                // returned without calling ToUpper.
                if (this.CodeRegime == 1 && !retVal.ToUpper().StartsWith("CPAM"))
                {
                    return "CPAM " + retVal;
                }
                return retVal;
            }
        }

        public string OrganismeDestinataire
        {
            get
            {
                return GetData(4);
            }
        }

        public string CodeCentreInformatique
        {
            get
            {
                return GetData(5);
            }
        }

        public string LineDatas
        {
            get
            {
                return _splitDatas.Aggregate((c, n) => { return c + "," + n; });
            }
            set
            {
                _splitDatas = value.Split(new char[] { ',' });
            }
        }
        private string GetData(int index)
        {
            // Six fields cover positions 0 to 5; a shorter row makes every field null.
            if (_splitDatas != null && _splitDatas.Length >= 6)
            {
                var data = _splitDatas[index];
                // Position 1 here is CodeCaisseString, so a "Néant" caisse comes back as text, and
                // CodeCaisse then parses it to 0.
                if (data == "Néant" && index != 1)
                {
                    return null;
                }
                return data;

            }
            else
            {
                return null;
            }
        }
    }
}
