/*
 * Reads one comma-separated row into named fields. Setting LineDatas splits the row once, and each
 * property reads a fixed position through GetData. A row with fewer than 17 fields makes every
 * field null, and a "Néant" value reads as null except at position 1. NumeroOrganisme gives an
 * integer view of the first field, ToString pairs that field with the label, and IsRegroupement
 * always reports false.
 */
using System;
using System.Linq;

namespace PeltaTro.ElviMex.AMCPyx
{
    public class Convention : IMutuelle
    {
        /// <summary>
        /// Null until LineDatas is set; until then every property returns null.
        /// </summary>
        private string[] _splitDatas = null;

        public bool IsRegroupement
        {
            get
            {
                return false;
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
                int retVal = 0;
                // TryParse leaves 0 when the field is null, empty, non-numeric or outside the int
                // range; for example "0123" gives 123.
                int.TryParse(NumeroOrganismeString, out retVal);
                return retVal;
            }
        }

        public string LibelleOrganisme
        {
            get
            {
                return GetData(1);
            }
        }

        public string ConventionGroupee
        {
            get
            {
                return GetData(2);
            }
        }

        public string TypeConvention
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

        public string TypeAccord
        {
            get
            {
                return GetData(5);
            }
        }

        public string NumeroOrganismeAMC
        {
            get
            {
                return GetData(6);
            }
        }

        public string LibelleOrganismeAMC
        {
            get
            {
                return GetData(7);
            }
        }

        public string DesactivationSTS
        {
            get
            {
                return GetData(8);
            }
        }

        public string CodeAiguillage
        {
            get
            {
                return GetData(9);
            }
        }

        public string IndiceUsageAttestation
        {
            get
            {
                return GetData(10);
            }
        }

        public string DREAnnulation
        {
            get
            {
                return GetData(11);
            }
        }

        public string DRERectification
        {
            get
            {
                return GetData(12);
            }
        }

        public string OperateurReglement
        {
            get
            {
                return GetData(13);
            }
        }

        public string CodeRoutage
        {
            get
            {
                return GetData(14);
            }
        }

        public string Hote
        {
            get
            {
                return GetData(15);
            }
        }

        public string Domaine
        {
            get
            {
                return GetData(16);
            }
        }

        public override string ToString()
        {
            // With no row loaded both parts are null, which concatenate as empty, so the result is
            // " - ".
            return (NumeroOrganismeString + " - " + LibelleOrganisme);
        }

        public string LineDatas
        {
            get
            {
                // Joins the fields back with commas, so reading after a set returns the same row
                // text; the array starts null, so LineDatas must be set before it is read.
                return _splitDatas.Aggregate((c, n) => { return c + "," + n; });
            }
            set
            {
                // Every comma splits, with no quote handling, so a comma inside a value adds a
                // field and moves every later value one position along.
                _splitDatas = value.Split(new char[] { ',' });
            }
        }
        private string GetData(int index)
        {
            // The highest position read is 16, hence the 17-field minimum; extra trailing fields
            // are ignored.
            if (_splitDatas != null && _splitDatas.Length >= 17)
            {
                var data = _splitDatas[index];
                
                // The "Néant" placeholder becomes null at every position except 1, the
                // LibelleOrganisme, which keeps the word as text.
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
