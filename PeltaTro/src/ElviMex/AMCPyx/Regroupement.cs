/*
 * Holds one comma-separated record about a grouping of organisms and exposes its first seven
 * columns through read-only properties. Setting LineDatas splits the line, and each column
 * property then reads its field through GetData. Properties with no matching column return an
 * empty string, and IsRegroupement is always true.
 */
using System; 
using System.Linq; 

namespace PeltaTro.ElviMex.AMCPyx
{
    public class Regroupement : IMutuelle
    {
        #region const
        private string[] _splitDatas;
        #endregion

        #region encapsulate data

        public bool IsRegroupement
        {
            get
            {
                return true;
            }
        }

        public string NumeroOrganismeString
        {
            get
            {
                return GetData(0);
            }
        }

        public int NumeroOrganisme
        {
            get
            {
                int val = 0;
                // TryParse leaves val at 0 when the text is null or not a whole number, so "12A"
                // gives 0.
                int.TryParse(NumeroOrganismeString, out val);
                return val;
            }
        }

        public string LibelleOrganisme
        {
            get
            {
                return GetData(1);
            }
        }

        public string TypeConvention
        {
            get
            {
                return GetData(2);
            }
        }

        public string LibelleTypeConvention
        {
            get
            {
                return GetData(3);
            }
        }

        public string CritereSecondaire
        {
            get
            {
                return GetData(4);
            }
        }

        public string NumeroOrganismeSignataire
        {
            get
            {
                return GetData(5);
            }
        }

        public string OrganismeSignataire
        {
            get
            {
                return GetData(6);
            }
        }

        public string TypeAccord
        {
            get
            {
                return "";
            }
        }

        public string DesactivationSTS
        {
            get
            {
                return "";
            }
        }

        public string CodeAiguillage
        {
            get
            {
                return "";
            }
        }

        public string IndiceUsageAttestation
        {
            get
            {
                return "";
            }
        }

        public string DREAnnulation
        {
            get
            {
                return "";
            }
        }

        public string DRERectification
        {
            get
            {
                return "";
            }
        }

        public string OperateurReglement
        {
            get
            {
                return "";
            }
        }

        public string CodeRoutage
        {
            get
            {
                return "";
            }
        }
        public string Hote
        {
            get
            {
                return "";
            }
        }

        public string Domaine
        {
            get
            {
                return "";
            }
        }
        #endregion

        #region comitter methode
        public override string ToString()
        {
            // When no record is set, both parts are null and the concatenation yields " - ".
            return NumeroOrganismeString + " - " + LibelleOrganisme;
        }
        public string LineDatas
        {
            get
            {
                // Rejoins the split fields with commas, so setting "1,,x" and reading back gives
                // "1,,x"; reading before any set throws because _splitDatas is still null.
                return _splitDatas.Aggregate<string>((c, n) => c + "," + n);
            }
            set
            {
                // Split keeps empty fields, so "1,,x" gives three entries and the column indexes
                // stay aligned.
                _splitDatas = value.Split(',');
            }
        }
        #endregion

        #region private methods
        private string GetData(int index)
        {
            // Requiring at least seven fields covers indexes 0 to 6 used by the properties; a
            // shorter record yields null for every column instead of an index error.
            if (_splitDatas != null && _splitDatas.Length >= 7)
            {
                string result = _splitDatas[index];
                // "Néant" in any column except the label (index 1) becomes null, so ToString can
                // still show it as the label.
                if (result == "Néant" && index != 1)
                {
                    return null;
                }
                else
                    return result;
            }
            else
                return null;
        }
        #endregion
    }
}
