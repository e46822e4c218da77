using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(40)]
    public class L102_Facture : LineRSPBase
    {
        #region propriétés
        string _numeroFacture;
        /// <summary>
        /// Numéro de la facture
        /// </summary>
        public string NumeroFacture
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                // When this line holds no invoice number, it falls back to the 9 characters at
                // offset 5 of the control line.
                if (!string.IsNullOrEmpty(_numeroFacture))
                {
                    return _numeroFacture;
                }
                else
                {
                    // Relies on ControlLine being set; the same position is used as in this line.
                    return ControlLine.GetString(5, 9);
                }
            }
        }
        string _complementNumFacture;
        /// <summary>
        /// Complément alphanumérique du numéro de facture
        /// </summary>
        public string ComplementNumFacture
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _complementNumFacture;
            }
        }

        string _numeroLot;
        /// <summary>
        /// Numéro de lot destiné à identifier individuellement les lots 
        /// des AMO à l'AMC (peut être distint de numero de Liasse => L801)
        /// </summary>
        public string NumeroLot
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroLot;
            }
        }

        DateTime? _dateCreationLot;
        /// <summary>
        /// Date de création du lot
        /// Destiné à identifier individuellement les lots et garantir leur unicité
        /// On peut aussi mettre la Date de la facture à la place.
        /// </summary>
        public DateTime? DateCreationLot
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateCreationLot;
            }
        }

        string _typeFacture;
        /// <summary>
        /// Type de facture
        /// </summary>
        public string TypeFacture
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeFacture;
            }
        }

        DateTime? _dateFacture;
        /// <summary>
        /// Date de la facture
        /// </summary>
        public DateTime?DateFacture
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateFacture;
            }
        }

        string _traitementAMC;
        /// <summary>
        /// Code traitement pour l'AMC = obligatoire si acte AMC
        /// 0 ou Blanc = traitement de droit
        /// 1 = demande d'avis préalable
        /// 2 = Exemple : prescription suspecte
        /// </summary>
        public string TraitementAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _traitementAMC;
            }
        }

        string _natureAssurance;
        /// <summary>
        /// Code nature d'assurance
        /// </summary>
        public string NatureAssurance
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _natureAssurance;
            }
        }

        public L103_Assure_Beneficiaire AssureBenef
        {
            get
            {
                // SingleOrDefault returns null when this child is absent and throws when there are
                // two or more, so this line type must appear at most once per invoice.
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L103_Assure_Beneficiaire).Cast<L103_Assure_Beneficiaire>().SingleOrDefault();
            }
        }

        public L198_PartAMO PartAMO
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L198_PartAMO).Cast<L198_PartAMO>().SingleOrDefault();
            }
        }


        public L199_PartAMC PartAMC
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L199_PartAMC).Cast<L199_PartAMC>().SingleOrDefault();
            }
        }


        public List<L294_Rejet> Rejet
        {
            get
            {
                // Rejections are the only child type that may repeat; this returns an empty list,
                // never null, when there are none.
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L294_Rejet).Cast<L294_Rejet>().ToList();
            }
        }

        public L295_Commentaire Commentaire
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L295_Commentaire).Cast<L295_Commentaire>().SingleOrDefault();
            }
        }


        public L261_PaiementPonct_Forfait Paiement
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L261_PaiementPonct_Forfait).Cast<L261_PaiementPonct_Forfait>().SingleOrDefault();
            }
        }
        public L262_DetailPaiement DetailPaiement
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L262_DetailPaiement).Cast<L262_DetailPaiement>().SingleOrDefault();
            }
        }

        public L250_Retenue Retenue
        {
            get
            {
                return Children.Where(x => x.TypeLigne == EnumTypeLine.L250_Retenue).Cast<L250_Retenue>().SingleOrDefault();
            }
        }

        public L990_Controle ControlFacture
        {
            get
            {
                // Returns null when the control line is not a control record.
                return ControlLine as L990_Controle;
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Remplit les variables en mémoire
        /// </summary>
        protected override void FillStructure()
        {
            base.FillStructure();
            // Layout from offset 5: number 9, complement 6, batch 3, batch date 6, type 1, invoice
            // date 6, treatment 1, nature 2, ending at offset 39.
            int _currentIndicateur = 5;
            _numeroFacture = GetString(_currentIndicateur,9);
            _currentIndicateur += 9;
            _complementNumFacture = GetString(_currentIndicateur, 6);
            _currentIndicateur += 6;
            _numeroLot = GetString(_currentIndicateur, 3);
            _currentIndicateur += 3;
            // Both dates are nullable, so blank or unreadable dates give null rather than failing
            // the invoice.
            _dateCreationLot = GetDate(_currentIndicateur,6);
            _currentIndicateur += 6;
            _typeFacture =  GetString(_currentIndicateur,1);
            _currentIndicateur++;
            _dateFacture = GetDate(_currentIndicateur,6);
            _currentIndicateur += 6;
            _traitementAMC = GetString(_currentIndicateur,1);
            _currentIndicateur++;
            _natureAssurance = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
        }
        #endregion

    }
}
