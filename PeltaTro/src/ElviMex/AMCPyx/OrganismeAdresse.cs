/*
 * Reads one comma-separated row describing an organisme together with its postal and phone
 * details. The row is split once in LineDatas, and each property is served from a fixed position.
 * The first three fields are joined into NumeroOrganismeString and parsed into NumeroOrganisme,
 * which ToString pairs with the label. Unlike the other row readers, it accepts rows with as few
 * as seven fields.
 */
using System;
using System.Linq;

namespace PeltaTro.ElviMex.AMCPyx
{
    public class OrganismeAdresse
    {
        /// <summary>
        /// Null until LineDatas is set; every getter returns null until then.
        /// </summary>
        string[] _splitDatas = null;

        public string NumeroOrganismeString
        {
            get
            {
                // Plain concatenation with no separator: "01", "751" and "0001" give "017510001".
                // A null part adds nothing, so a short row still yields the parts that exist.
                return CodeRegimeString + CaisseString + CentreString;
            }
        }

        public int NumeroOrganisme
        {
            get
            {
                int retVal = 0;
                // In that example the result is 17510001. A "Néant" caisse (kept as text), or a
                // joined value above 2147483647, makes the parse fail and return 0.
                int.TryParse(NumeroOrganismeString, out retVal);
                return retVal;
            }
        }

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
                int.TryParse(CodeRegimeString, out retVal);
                return retVal;
            }
        }

        public string CaisseString
        {
            get
            {
                return GetData(1);
            }
        }

        public int Caisse
        {
            get
            {
                int retVal = 0;
                int.TryParse(CaisseString, out retVal);
                return retVal;
            }
        }

        public string CentreString
        {
            get
            {
                return GetData(2);
            }
        }

        public int Centre
        {
            get
            {
                int retVal = 0;
                int.TryParse(CentreString, out retVal);
                return retVal;
            }
        }

        public string LibelleOrganisme
        {
            get
            {
                return GetData(3);
            }
        }

        public string Regime
        {
            get
            {
                return GetData(4);
            }
        }

        public string OrganismeDestinataireString
        {
            get
            {
                return GetData(5);
            }
        }

        public string CodeCentreInformatique
        {
            get
            {
                return GetData(6);
            }
        }

        public string Adresse1
        {
            get
            {
                return GetData(7);
            }
        }

        public string Adresse2
        {
            get
            {
                return GetData(8);
            }
        }

        public string Commune
        {
            get
            {
                return GetData(9);
            }
        }

        public string CodePostal
        {
            get
            {
                return GetData(10);
            }
        }

        public string Cedex
        {
            get
            {
                return GetData(11);
            }
        }

        public string Telephone
        {
            get
            {
                return GetData(12);
            }
        }

        public string Fax
        {
            get
            {
                return GetData(13);
            }
        }

        public override string ToString()
        {
            // With no row, NumeroOrganismeString is empty and LibelleOrganisme is null, giving " -
            // ".
            return (NumeroOrganismeString + " - " + LibelleOrganisme);
        }

        public string LineDatas
        {
            get
            {
                // Rejoins the split fields with commas; LineDatas must be set first, because the
                // array starts null.
                return _splitDatas.Aggregate((c, n) => { return c + "," + n; });
            }
            set
            {
                // Commas are not escaped, so a comma inside an address line moves every later
                // field one position along.
                _splitDatas = value.Split(new char[] { ',' });
            }
        }
        private string GetData(int index)
        {
            // Only 7 fields are required, yet address fields go up to index 13; fields past the
            // end of a shorter row give null.
            if (_splitDatas != null && _splitDatas.Length >= 7 && index < _splitDatas.Length)
            {
                var data = _splitDatas[index];
                // Only the caisse at position 1 keeps a literal "Néant"; at every other position
                // it maps to null.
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
