using BridgeToolLib.Data;
using BridgeToolLib.Model;
using BridgeToolLib.ViewModel;
using System.Linq;
using System.Collections.Generic;
using System;

namespace BridgeToolLib.Methods
{
    /// <summary>
    /// Extension and helper methods turning a bridge's teeth into CCAM billing acts, with the rule
    /// checks they use.
    /// </summary>
    public static class MBridges
    {
        /// <summary>
        /// Result of GetBridgeActes. A negative returnCode is an error, with the text in message.
        /// Otherwise it is the number of acts.
        /// </summary>
        public struct GetBridgeActesReturn
        {
            public int returnCode;
            public string message;
        }

        /// <summary>
        /// Récupère les actes d'un bridge.
        /// </summary>
        /// <param name="bridge">Bridge.</param>
        /// <param name="dataActes">Données des actes CCAM.</param>
        /// <param name="bAutoGenBase">Si true, calcule automatiquement les éléments de base.</param>
        /// <param name="bPatientCMU">Patient bénéficiant de la CMU.</param>
        /// <param name="bPatientACS">Patient bénéficiant de l'ACS.</param>
        /// <param name="bBridgeCertifieRemboursable">Bridge certifié remboursable.</param>
        /// <param name="bAjoutBridgeProv">Bridge provisoire.</param>
        public static GetBridgeActesReturn GetBridgeActes(this BridgeVM bridge, List<ActeElementCCAM> dataActes, bool bAutoGenBase, bool bPatientCMU, bool bPatientACS, bool bBridgeCertifieRemboursable, bool bAjoutBridgeProv = false)
        {
            // returnCode stays 0 while no error has been found. It is replaced by the act count or
            // a negative error code at the end.
            GetBridgeActesReturn result = new GetBridgeActesReturn { returnCode = 0 };
            try
            {
                // Calcul du nombre d'éléments en métal et ceromet
                int nbCM = 0; int nbM = 0;

                // Liste des dents de base, initialement vide
                List<DentBridgeVM> LBase = new List<DentBridgeVM>();

                // Acte de candidats pour mettre dans la facture
                List<ActeElementCCAM> candidats = null;
                ActeElementCCAM Acte = null;

                // Données temporaires pour la classe ActeBridgeVM
                string SNumerosDents = "";
                string SCodesMateriaux = "";
                DepassementBridge depassement = DepassementBridge.NR;

                List<ActeBridgeVM> LActes = new List<ActeBridgeVM>();
                // Insertion dans l'ordre : par défaut, l'ordre est croissant à partir du ☆ de l'arcade haute puis décroissant pour l'arcade basse

                // On réordonne pour avoir en fin de bridge les inter
                List<DentBridgeVM> LDents = bridge.Dents.ToList();
                // DentBridgeComparer puts intermediate elements at the end. The base search and
                // the first/last position checks depend on this order.
                LDents.Sort(new DentBridgeComparer());

                // Saisie des actes provisoires
                if (bridge.EstProvisoire)
                {
                    // A provisional bridge gets a single act covering all its teeth, with every
                    // provisional-type act as a candidate.
                    candidats = dataActes.Where(a => a.Type == ActeType.Provisoire)?.ToList();
                    if (null != candidats)
                    {
                        foreach (DentBridgeVM d in bridge.Dents)
                        {
                            SNumerosDents += d.Numero + " ";
                            // Les majuscules indiquent les piliers : on simplifie la recherche avec des minuscules
                            SCodesMateriaux += (d.EstPilier) ? d.MateriauCode : d.MateriauCode.ToLower();
                        }
                        LActes.Add(new ActeBridgeVM(bridge._context, bridge._dataAccess, candidats, SNumerosDents)
                        {
                            Depassement = DepassementBridge.NR,
                            CodeMateriaux = SCodesMateriaux,
                            CMU = bPatientCMU || bPatientACS,
							Dents = bridge.Dents.ToList()
						});
                    }
                }
                else
                {
                    // Dents de base actuelles
                    LBase = LDents.FindAll(d => d.EstBase);

                    // Si le nombre de dents de base est différent de 3 : (on calcule automatiquement les dents de base dans le cadre CMU si la case case le permet)
                    int baseNbDents = (ActesTableBaseCCAM.EnableConvention2018 && LDents.Count() < 3) ? 2 : 3; // Bridge Convention 2018 à 2 bases
                    // Automatic base generation is run only if the caller asked for it and either
                    // enough teeth exist but too few are marked base, or the current base fails
                    // the triangle check of ValidateBase.
                    bAutoGenBase = bAutoGenBase
                        && ((bridge.Dents.Count() >= baseNbDents && LBase.Count < baseNbDents) || !ValidateBase(LBase));

                    // Cas spécifique du bridge collé à 4 éléments
                    bool ponticColle = bridge.Specificite == BridgeSpecificite.Colle && LDents.Count == 4;

                    // A bonded 4-element bridge is billed as one 4-tooth base. All its teeth are
                    // marked base and automatic generation is skipped.
                    if (ponticColle)
                    {
                        LDents.ForEach(dent => dent.EstBase = true);
                        LBase = LDents;
                        baseNbDents = 4;
                    }
                    else if (bAutoGenBase)
                    {
                        // Nous andons consécutivement à calculer manuellement des éléments de base.
                        // Le deuxième booléen indique qu'un élément intermédiaire de base déterminé par le calcul automatique numéro baseElementReset doit être remis à non base avant de relancer le calcul des bases
                        // En effet, nous partons du principe que le parcours des dents du bridge renvoie en premier un élément intermédiaire de base objet d'une remise à zéro
                        // Ex. 1 : 14 24 25 35 36 46 => 14 24 25 x 36 46 devient d'abord 14 24 25 35 x 46 puis devient 14 24 25 35 36 x
                        // Ex. 2 : 15 16 24 25 34 36 46 => 15 16 24 25 x 36 46 devrait passer par d'abord 15 16 24 25 34 x 46, puis 15 16 24 x 34 x 46, mais revient toujours à 15 16 x 25 34 x 46
                        bool reset = false;
                        bool stop = false;
                        List<int> exclusions = new List<int>();
                        // Each pass tries to build a base and stops at the first base act whose
                        // rules validate. On failure, intermediate base elements are excluded one
                        // by one, each only once, before GenBridgeBaseElements is retried with
                        // reset set.
                        while (!stop)
                        {
                            if (GenBridgeBaseElements(ref LDents, baseNbDents, reset, exclusions))
                            {
                                // On reprend la liste des dents de base
                                LBase = LDents.FindAll(d => d.EstBase);

								// Enregistrement de l'élément d'acte repère
								candidats = dataActes.Where(a => a.Type == ActeType.Base && a.NbElements == baseNbDents && ValidateRules(LBase, a))?.ToList();
                                // Sortie de boucle si validation trouvée (on prend le premier acte de base de la liste, testant les conditions de validation)
                                stop = (null != candidats && candidats.Count() > 0);
                            }
                            if (!stop)
                            {
                                // Pas de configuration trouvée : il faut remettre un à un les éléments intermédiaires à 0
                                // => LBase.Count < baseNbDents, on va devoir forcer les éléments intermédiaires de base restants avant de pouvoir identifier le bridge
                                reset = true;
                                DentBridgeVM interBase = LDents.Find(d => d.ElementType == BridgeElementType.Inter && d.EstBase);
                                // No intermediate base is left to exclude, so the search ends and
                                // LBase is left as found. The size check below then reports the
                                // failure.
                                if (null == interBase)
                                {
                                    // On a déjà remis tous les éléments intermédiaires de base à l'état non base [vraisemblablement, là n'est pas le cas de cette fonction]
                                    break;
                                }
                                else if (LDents.Exists(d => d.ElementType == BridgeElementType.Inter && !d.EstBase) && !exclusions.Contains(interBase.Numero))
                                {
                                    // On passe pas deux fois au même élément intermédiaire
                                    exclusions.Add(interBase.Numero);
                                }
                                else
                                {
                                    // On s'arrête si on n'arrive pas à identifier le bridge manifestement grâce à la dernière configuration testée
                                    break;
                                }
                            }
                        }
                    }

                    // True when every tooth of the bridge is a base. Only then can a base act
                    // flagged Lonely match, and no extra-element acts are added.
                    bool Lonely = (LDents.Count == LBase.Count);

                    LBase.Sort(new DentBridgeComparer());

                    if (LBase.Count == baseNbDents)
                    {
                        Acte = null;
                        // On récupère l'acte de base auquel on ajoute une vérification en fonction de ValidationRules
                        // => Restreint la liste à 1 élément !
                        // Si le bridge est isolé, il ne peut pas être considéré comme "unitaire" (3106) dans le cadre de la nouvelle convention
                        candidats = dataActes.Where(a => a.Type == ActeType.Base
                                                        && a.NbElements == baseNbDents
                                                        && ((Lonely || !a.Lonely)
                                                        && ValidateRules(LBase, a)))?.ToList();
                        // On cherche toujours à avoir un acte de remboursement optimal, on trie la liste selon les priorités Ordered
                        if (null != candidats)
                        {
                            // La liste peut toujours être vide, ou ne pas être triée et contenir plusieurs éléments
                            candidats.Sort();
                        }
                        // On ne récupère qu'un seul acte, le meilleur dont le taux de remboursement est le plus élevé
                        // L'acte n'est retenu que si aucun code distinct n'est ex-aequo en priorité avec le premier élément
                        // On supprime alors de la liste candidats les alternatives au code du premier élément, puis on affecte l'acte
                        if (null != candidats && candidats.Count > 0
                                && !candidats.Exists(c => (c.CodeCCAM != candidats.First().CodeCCAM) && (c.Priority == candidats.First().Priority)))
                        {
                            // Tie rule: the act is kept only when no other CCAM code shares the
                            // first candidate's priority. Equal-priority variants of the same code
                            // are allowed and are cut down to that code before creating the act.
                            if (candidats.Exists(c => c.CodeCCAM != candidats.First().CodeCCAM))
                            {
                                // On s'est débarrassés des facteurs de différences entre les actes de base
                                candidats.RemoveAll(c => c.CodeCCAM != candidats.First().CodeCCAM);
                            }
                            Acte = candidats.First();

                            // Règles de détermination du dépassement à l'échelle du bridge
                            if (bBridgeCertifieRemboursable)
                            {
                                depassement = Acte.Depassement;
                            }

                            // Ajout d'informations de dépassement en particulier pour les bridges contenant des RRD
                            if (bridge.Specificite != BridgeSpecificite.Colle)
                            {
                                bool depassementIsSet = false;
                                // Only the first base pilier carrying an NRD sets the bridge-level
                                // overcharge. The loop stops after it.
                                foreach (DentBridgeVM d in LBase)
                                {
                                    if (d.EstPilier && d.NRD)
                                    {
                                        // FDC
                                        if (bBridgeCertifieRemboursable)
                                        {
                                            // Si le patient est en CMU, le pilier est concerné
                                            // Le panier de soins est libre d'office
                                            // Le bridge n'a pas de spécificité
                                            // L'acte dispose du modificateur de futurCMU
                                            // Le bridge ne contient pas d'élément distal céramométallique,
                                            depassement = (bPatientCMU && !bridge.HasSpecificite && Acte.PEC_CMU 
                                                && !LBase.Exists(dd=>dd.Numero%10>=5 && dd.Materiau == BridgeMateriau.Ceramometallique))
                                                ? DepassementBridge.FDC : DepassementBridge.ED;
                                        }
                                        
                                        depassementIsSet = true;
                                        // ToList takes a snapshot of the non-pilier, non-base
                                        // teeth. Their acts are matched by tooth number string.
                                        foreach (DentBridgeVM dd in bridge.Dents.Where(d => !d.EstPilier && !d.EstBase).ToList()) // copie intermédiaire
                                        {
                                            foreach (ActeBridgeVM acteBridge in LActes)
                                            {
                                                if (acteBridge.NumerosDents == dd.NumeroS) { acteBridge.Depassement = depassement; break; }
                                            }
                                        }
                                        break;
                                    }
                                }
                                // Pas d'élément à dépassement, on positionne les éléments en dépassement NR
                                if (!depassementIsSet) { depassement = DepassementBridge.NR; }
                            }

                            // Acte de base trouvé, on sauvegarde les dents de base et les informations de matériaux
                            SCodesMateriaux = string.Empty; SNumerosDents = string.Empty;
                            foreach (DentBridgeVM d in LBase)
                            {
                                SNumerosDents += d.Numero.ToString() + " ";
                                // Les majuscules indiquent les piliers : on simplifie la recherche avec des minuscules
                                SCodesMateriaux += (d.EstPilier) ? d.MateriauCode : d.MateriauCode.ToLower();
                            }
                            // Tooth numbers are space-separated with the trailing space trimmed,
                            // e.g. "14 15 16". Materials are one code per tooth, upper case for
                            // piliers and lower case otherwise.
                            ActeBridgeVM a = new ActeBridgeVM(bridge._context, bridge._dataAccess, candidats, SNumerosDents.TrimEnd(' '))
                            {
                                Depassement = depassement,
                                CodeMateriaux = SCodesMateriaux,
								CMU = bPatientCMU || bPatientACS,
                                CMUInvalidate = bPatientCMU && depassement == DepassementBridge.ED,
                                Dents = LBase??new List<DentBridgeVM>()
                            };

                            LActes.Add(a);
                        }
                        else
                        {
                            // On ne devrait jamais passer par cette condition [phase de debug]
                            LActes.Clear();
                            result.returnCode = -1;
                            result.message = "Impossible de trouver un code CCAM de bridge de base correspondant à la configuration courante. Aucun code n'a été trouvé ou plusieurs codes correspondent à la configuration. Erreur du paramétrage de l'assistant";
                        }
                    }
                    else
                    {

                        // On ne devrait jamais passer par cette configuration [phase de debug]
                        LActes.Clear();
                        result.returnCode = -2;
                        result.message = "Impossible de déterminer le bridge de base avec la configuration courante";
                    }

                    // Cas CMU : éléments supplémentaires qui doivent être activés en dépassement US
                    if (result.returnCode == 0
                        && !Lonely)
                    {
                        // Cas spécifique des Bridges Cantilevers : actes d'élément supplémentaire+ différents
                        bool isCantilever3Visit = (LActes.Count == 1
                            && Enum.TryParse(LActes.First().CodeCCAM, out CodeBridgeCCAMCantilever3Elems codeAct));

                        // Actes unitaires seuls applicables aux éléments supplémentaires
                        IEnumerable<ActeElementCCAM> actesUnitaires = dataActes.Where(a => a.NbElements == 1);

                        // Enregistrement des éléments supplémentaires pour les dents non de base
                        // Enregistrement des RRD si existant l'élément pilier
                        foreach (DentBridgeVM dent in LDents.Where(d => !d.EstBase).ToList())
                        {
                            // On s'assure que le RRD est bien déclaré comme pilier si la configuration de base l'impose
                            if (isCantilever3Visit && !dent.EstPilier)
                            {
                                // This changes the bridge's own tooth. Under a 3-element
                                // cantilever base, every extra element is billed as a pilier
                                // carrying an NRD.
                                dent.ElementType = BridgeElementType.Pilier;
                                dent.NRD = true;
                            }

                            Acte = null;
                            if (dent.EstPilier)
                            {
                                // Extra piliers are matched only against single-element acts.
                                candidats = actesUnitaires.Where(c => c.Type == ActeType.PilierSupp && ValidateRules(new List<DentBridgeVM> { dent }, c))?.ToList();
                                if (null != candidats)
                                {
                                    candidats.Sort();
                                    // La liste peut toujours être vide, ou ne pas être triée et contenir plusieurs éléments
                                    if (candidats.Count > 0)
                                    {
                                        // L'acte n'est retenu que si aucun code distinct n'est ex-aequo en priorité avec le premier élément
                                        // On supprime alors de la liste candidats les alternatives au code du premier élément, puis on affecte l'acte
                                        if (candidats.Count > 0
                                                && !candidats.Exists(c => (c.CodeCCAM != candidats.First().CodeCCAM) && (c.Priority == candidats.First().Priority)))
                                        {
                                            if (candidats.Exists(c => c.CodeCCAM != candidats.First().CodeCCAM))
                                            {
                                                // On s'est débarrassés des facteurs de différences entre les actes de base
                                                candidats.RemoveAll(c => c.CodeCCAM != candidats.First().CodeCCAM);
                                            }
                                            Acte = candidats.First(); // On récupère le premier acte de la liste
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Est-ce que l'élément considéré est un élément un localisé sur 1er ou 3ème molaire : on Lonely looke si c'est le cas
                                int index = LDents.IndexOf(dent);
                                // Lonely is reused here with a different meaning. It is true when
                                // this extra element is the first or last tooth of the sorted
                                // bridge, and only under the 2018 convention. The earlier meaning,
                                // that every tooth is a base, is no longer needed once the
                                // extra-element branch is entered.
                                Lonely = ((index == 0 || index == LDents.Count() - 1) && ActesTableBaseCCAM.EnableConvention2018);

                                // Calcul du type d'acte à identifier
                                ActeType ActeT = Lonely ? ActeType.ElementSuppSing : ActeType.ElementSuppPlur;
                                if (!Lonely)
                                {
                                    int iE = 0;
                                    if (dent.Materiau == BridgeMateriau.Ceramometallique)
                                    {
                                        nbCM++; iE = nbCM;
                                    }
                                    else if (dent.Materiau == BridgeMateriau.Metal)
                                    {
                                        nbM++; iE = nbM;
                                    }
                                    // Ceramometallic and metal elements are counted separately.
                                    // Only the first two of each material get a position-specific
                                    // act type. From the third on, the default ElementSuppPlur
                                    // type is kept.
                                    if (iE < 3) //On n'a pas trouvé d'actes pour des éléments suppl. multiples au delà de la 3ème molaire
                                    {
                                        // The act type for the n-th extra element of a material is
                                        // found by parsing n + 30 as an ActeType value. For
                                        // example, the second ceramometallic element gives 32. A
                                        // tooth of another material keeps iE at 0 and parses 30.
                                        if(Enum.TryParse((iE + 30).ToString(), out ActeType ActTypeValue))
                                        { 
		                                    ActeT = ActTypeValue;
                                        }
                                        else
                                        {
											LActes.Clear();
											result.returnCode = -1;
											result.message = "Echec de Enum.TryParse pour le calcul de ma position de l'acte de la dent " + dent.NumeroS + ".";
										}
                                    }
                                }
                                candidats = actesUnitaires.Where(c => c.Type == ActeT && ValidateRules(new List<DentBridgeVM> { dent }, c))?.ToList();


                                if (null != candidats)
                                {
                                    candidats.Sort();
                                    // La liste peut toujours être vide, ou ne pas être triée et contenir plusieurs éléments
                                    if (candidats.Count > 0)
                                    {
                                        // L'acte n'est retenu que si aucun code distinct n'est ex-aequo en priorité avec le premier élément
                                        // On supprime alors de la liste candidats les alternatives au code du premier élément, puis on affecte l'acte
                                        if (candidats.Count > 0
                                                && !candidats.Exists(c => (c.CodeCCAM != candidats.First().CodeCCAM) && (c.Priority == candidats.First().Priority)))
                                        {
                                            if (candidats.Exists(c => c.CodeCCAM != candidats.First().CodeCCAM))
                                            {
                                                // On s'est débarrassés des facteurs de différences entre les actes de base
                                                candidats.RemoveAll(c => c.CodeCCAM != candidats.First().CodeCCAM);
                                            }
                                            Acte = candidats.First(); // On récupère le premier acte de la liste
                                        }
                                    }
                                }
                            }
                            if (null != Acte)
                            {
                                LActes.Add(new ActeBridgeVM(bridge._context, bridge._dataAccess, candidats, dent.Numero.ToString())
                                {
                                    Depassement = dent.EstPilier ? (dent.NRD ? DepassementBridge.ED : DepassementBridge.NR) : Acte.Depassement,
                                    CodeMateriaux = (dent.EstPilier) ? dent.MateriauCode.ToUpper() : dent.MateriauCode.ToLower(),
                                    CMU = bPatientCMU || bPatientACS,
                                    Dents = new List<DentBridgeVM>() { dent }

                                });
                            }
                            else
                            {
                                // si l'acte avec {} n'a pas été trouvé, cas du Bridge qui ne validera pas
                                LActes.Clear();
                                result.returnCode = -1;
                                result.message = "Impossible de trouver un code CCAM pour l'élément supplémentaire "
                                    + dent.NumeroS + ". Aucun code n'a été trouvé ou plusieurs codes correspondent à la configuration. Erreur du paramétrage de l'assistant";
                                // One extra element without a unique act clears all acts and stops
                                // the loop. The other elements are not billed.
                                break;
                            }
                        }
                    }

                    // Ajout des RRD
                    foreach (ActeBridgeVM act in LActes)
                    {
                        if (!act.EstBase)
                        {
                            // Matching on NumeroS only finds a tooth for single-tooth acts, since
                            // base acts hold several space-separated numbers.
                            List<DentBridgeVM> dents = bridge.Dents.Where(d => d.NumeroS == act.NumerosDents).ToList();
                            // Dans le seul cas où [i] Le bridge est dit 'certifié remboursable' [ii] le bridge compte un pilier retenant une RRD
                            // [iii] l'élément est un élément au contact d'une muqueuse édentée
                            // on repère avec un NR les actes d'éléments non de base pour ne facture que la prothèse supportée par la RRD
                            // cf code CCAM XX.XX.607 (RRD) sans objet pour les bridges collés 3PP avec prothèse supportée par 2 piliers
                            // Bien que la CNAMTS induise le contraire, il n'y a pas d'inter en muqueuse édentée sans 2 piliers dressés au bout

                            // On identifie depassement sinon (non given back)
                            if (bBridgeCertifieRemboursable)
                            {
                                if (dents.Count == 1 && !dents[0].EstPilier)
                                {
                                    // For a bridge certified reimbursable, only single non-pilier
                                    // elements are changed. They take the bridge overcharge, with
                                    // FDC turned into ED. Piliers keep their own value.
                                    act.Depassement = (depassement == DepassementBridge.FDC) ? DepassementBridge.ED : depassement;
                                }
                            }
                            else
                            {
                                // If the bridge is not certified reimbursable, every non-base act
                                // takes the bridge-level overcharge.
                                act.Depassement = depassement;
                            }
                        }
                    }

                    // Check des inlay core
                    List<DentBridgeVM> dentsInlayCore = LDents.Where(d => d.SurInlayCore)?.ToList();
                    if (null != dentsInlayCore)
                    {
                        dentsInlayCore.ForEach(d =>
                        {

                            //Recherche de l'acte principal dans LActes pour définir le panier de l'acte de Inlay Core
                            ActeBridgeVM acteParent = LActes.Find(a => a.Dents.Contains(d) && a.Type != ActeType.Provisoire);

                            //Si l'acte parent n'a pas été trouvé, ce n'est pas la peine de continuer les recherches, des erreurs auront été remontées plus haut
                            if (null != acteParent)
                            {
                                //Pour placer l'acte d'inlay core avant l'acte sur lequel il se base, on récupère l'index du parent dans LActes
                                int indexActeParent = LActes.IndexOf(acteParent);

                                //Recherche de l'acte d'inlay core à appliquer
                                candidats = dataActes.Where(a => a.Type == ActeType.InlayCore
                                                        && a.Panier == acteParent.Panier).ToList();

                                if(null != candidats)
                                {
                                    candidats.Sort();
                                    if (candidats.Count > 0)
                                    {
                                        // L'acte n'est retenu que si aucun code distinct n'est ex-aequo en priorité avec le premier élément
                                        // On supprime alors de la liste candidats les alternatives au code du premier élément, puis on crée l'acte
                                        if (candidats.Count > 0
                                                && !candidats.Exists(c => (c.CodeCCAM != candidats.First().CodeCCAM) && (c.Priority == candidats.First().Priority)))
                                        {
                                            if (candidats.Exists(c => c.CodeCCAM != candidats.First().CodeCCAM))
                                            {
                                                // On s'est débarrassés des facteurs de différences entre les actes de base
                                                candidats.RemoveAll(c => c.CodeCCAM != candidats.First().CodeCCAM);
                                            }

                                            ActeBridgeVM a = new ActeBridgeVM(bridge._context, bridge._dataAccess, candidats, d.NumeroS)
                                            {
                                                Dents = new List<DentBridgeVM>() { d },
                                                CMU = bPatientCMU || bPatientACS
                                            };

                                            //Si le patient est CMU et que le panier n'est pas libre, l'Inlay Core est en FDC
                                            if (bPatientCMU && a.Panier != PanierDeSoin.Libre)
                                            {
                                                a.Depassement = DepassementBridge.FDC;
                                            }

                                            // Inserting at the parent's index puts the
                                            // post-and-core act just before the act it supports.
                                            LActes.Insert(indexActeParent, a);
                                        }
                                    }
                                }
                            }
                        });
                    }

                    // Prise en compte des prothèses provisoires : on duplique le code tel quel avec le matériau résine
                    if (bAjoutBridgeProv)
                    {
                        // The provisional acts are computed on a deep copy, so resin material and
                        // cleared bases do not reach the real bridge. Passing false for
                        // bAjoutBridgeProv keeps the recursion to one level.
                        BridgeVM copyBr = bridge.DeepCopy();
                        copyBr.Specificite = BridgeSpecificite.Provisoire;
                        foreach (DentBridgeVM d in copyBr.Dents)
                        {
                            d.Materiau = BridgeMateriau.Resine;
                            d.EstBase = false;
                        }
                        GetBridgeActes(copyBr, dataActes, true, bPatientCMU, bPatientACS, bBridgeCertifieRemboursable, false);

                        // Only the first act of the copy is kept. If the copy produced no act,
                        // First throws, and the catch below returns -1.
                        LActes.Add(copyBr.Actes.First());
                    }


                    LActes.Sort();
                }

                // On efface l'assignation temporaire des actes dans les dents
                bridge.Dents = new System.Collections.ObjectModel.ObservableCollection<DentBridgeVM>(LDents);

                // On sauvegarde la liste des actes comptés dans le bridge
                bridge.Actes = new System.Collections.ObjectModel.ObservableCollection<ActeBridgeVM>(LActes.ToList());

                if (result.returnCode == 0)
                {
                    //On vérifie qu'aucun des actes n'a de référence manquante. C'est le cas si le paramétrage de l'acte n'a pas été fait dans Cyvelix.
                    if (bridge.Actes.ToList().Exists(a => String.IsNullOrWhiteSpace(a.RefActe)))
                    {
                        result.returnCode = -3;
                        result.message = "Acte manquant dans le paramétrage de Cyvelix.";
                    }
                    else
                    {
                        // On success, the return code is the number of acts, so 0 or more means
                        // success and negative values are errors.
                        result.returnCode = bridge.Actes.Count;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception gives -1 with the message and the inner exception's message.
                // bridge.Actes may then be left unchanged or partly set.
                result.returnCode = -1;
                result.message = e.Message + " - Inner Exception : " + e.InnerException?.Message;
            }
            return result;
        }

        #region Méthodes de validation
        /// <summary>
        /// S'assure que la base du bridge a une forme triangulaire.
        /// </summary>
        /// <param name="dentsBridge">Base du bridge</param>
        /// <returns>Résultat de validation de la forme de la base</returns>
        public static bool ValidateBase(List<DentBridgeVM> dentsBridge)
        {
            var piliers = dentsBridge.Where(d => d.EstBase && d.ElementType == BridgeElementType.Pilier);
            var inters = dentsBridge.Where(d => d.EstBase && d.ElementType == BridgeElementType.Inter);

            if (null != piliers && null != inters)
            {
                // A valid base has exactly one intermediate element. It also has one pilier when
                // the list holds 2 teeth and two piliers otherwise.
                return (inters.Count() == 1 && piliers.Count() > 0)
                    && piliers.Count() == (dentsBridge.Count() == 2 ? 1 : 2);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Génération automatique des bases.
        /// </summary>
        /// <param name="LDents">Liste des dents du bridge.</param>
        /// <param name="baseNbDents">Nombre de dents de la base (3 est la valeur mininum pour faire un bridge remboursable).</param>
        /// <param name="reset">Forcer la remise à 0 du choix de la base.</param>
        /// <param name="exclusions">Liste des numéros de dent que l'on ne souhaite pas utiliser comme base.</param>
        /// <returns>True - Succès de la définition de la base</returns>
        public static bool GenBridgeBaseElements(ref List<DentBridgeVM> LDents, int baseNbDents = 3, bool reset = false, List<int> exclusions = null)
        {

            // Liste pour tester la méthode de génération
            List<DentBridgeVM> varDents = new List<DentBridgeVM>();
            // Liste temporaire pour les bases existantes
            List<DentBridgeVM> LBase = LDents.FindAll(d => d.EstBase);

            if (null == exclusions) { exclusions = new List<int>(); }

            // Le cas spécifique 14 24 x 46 avec éléments manquants en base
            // est traité comme un bridge à deux éléments dont la molaire de base est n'importe laquelle des deux
            bool looksForPilier = (LDents.Count <= 3);

            // On part par défaut des numéros de dents inter jusqu'aux numéros de dent pilier
            int fin = LDents.Count - 1; int startIndex = 0;

            // On commence par les dents inter de base s'il en reste une sans que la configuration soit définie de façon correcte
            if (LBase.Exists(d => !d.EstPilier) && !reset)
            {
                // Without a reset, only the base intermediate already chosen is retried as the
                // centre of the base.
                varDents.Add(LBase.Find(d => !d.EstPilier));
            }
            else
            {
                // On cherche les intermédiaires du bridge
                varDents = LDents.FindAll(d => (!d.EstPilier && !exclusions.Contains(d.Numero)));
                // On trie selon la dent inter située au centre de l'arcade
                varDents.Sort(new DentBridgeCenterComparer());
            }

            // Suppléant des éléments de bases au cas où la règle soit pas validée (il manque la détermination du pilier droit ou du pilier gauche)
            int? BaseNumberL; int? BaseNumberR;

            // Boucle sur les dents intermédiaires jusqu'à ce qu'on ait déterminé une forme correcte des dents de base
            foreach (DentBridgeVM i in varDents)
            {
                BaseNumberL = null; BaseNumberR = null;
                int Index = LDents.IndexOf(i);
                // Boucle pour les dents de l'index G vers l'index D
                for (int j = Index - 1; j >= startIndex; j--)
                {
                    if (LDents[j].EstPilier)
                    {
                        if (!BaseNumberL.HasValue)
                        {
                            BaseNumberL = LDents[j].Numero;
                        }
                        else if (!BaseNumberR.HasValue)
                        {
                            BaseNumberR = LDents[j].Numero;
                        }
                        if (!looksForPilier)
                        {
                            break;
                        }
                    }
                }

                // Boucle pour les dents de l'index D vers l'index G
                for (int j = Index + 1; j <= fin; j++)
                {
                    if (LDents[j].EstPilier)
                    {
                        // On the right, the first pilier only fills the left slot when looking for
                        // a single pilier. Otherwise it fills the right slot.
                        if (!BaseNumberL.HasValue && looksForPilier)
                        {
                            // On cherche LE pilier de base, on ne fixe son numéro de dent que si LE pilier n'a pas déjà été trouvé
                            BaseNumberL = LDents[j].Numero;
                        }
                        else if (!BaseNumberR.HasValue)
                        {
                            // On complète le pilier droit pour valider la forme +/- précise de l'élément de bridge avant de reset un ou deux piliers
                            BaseNumberR = LDents[j].Numero;
                        }

                        // On sort de toutes les boucles pour tester la validité du calcul d'éléments de base
                        // On en a trouvé un paires pour former une configuration de bridge valide
                        if (BaseNumberL.HasValue && BaseNumberR.HasValue)
                        {
                            break;
                        }
                    }
                }

                // Only 2- or 3-tooth bases are set here. A 2-tooth base needs one pilier and a
                // 3-tooth base needs two. Flags are rewritten for every tooth, which clears old
                // bases.
                if ((baseNbDents == 2 && (BaseNumberL.HasValue || BaseNumberR.HasValue))
                    || (baseNbDents == 3 && BaseNumberL.HasValue && BaseNumberR.HasValue))
                {
                    int? baseNumberC = i.Numero;

                    foreach (DentBridgeVM d in LDents)
                        d.EstBase = (d.Numero == baseNumberC || d.Numero == BaseNumberL || d.Numero == BaseNumberR);

                    // On sort de la boucle on a trouvé notre élément de base
                    break;
                }
            }

            // On s'assure qu'il n'y ait pas plourize bases
            int varDentsCheck = LDents.FindAll(d => d.EstBase).Count();
            // True only when exactly baseNbDents teeth are marked base. If no centre fits, the
            // earlier flags are counted.
            return (varDentsCheck == baseNbDents);
        }

        /// <summary>
        /// Valide les règles de validation d'un acte pour une liste de dents.
        /// </summary>
        /// <param name="dents">Liste des dents.</param>
        /// <param name="acte">Acte CCAM.</param>
        /// <returns>True - Les règles de l'acte sont validées</returns>
        public static bool ValidateRules(List<DentBridgeVM> dents, ActeElementCCAM acte)
        {
            // Comme l'opérateur distributif de multipication (x), on peut exceptionnellement ne pas observé la commutativité en disponsant les éléments dans un ordre à l'opposé de ce qu'on connait majoritairement
            bool revert = false;
            // Pour valider un acte, il faut tester les conditions de validation dans l'ordre dans lequel le DentBridgeComparer a positionné les dents globalement :
            // arcade haute ☆, ...              4, 3, 2, 1, 0             5, 6, 7, ...
            // arcade maxillaire (2) rendue vu de face
            // arcade mandibulaire (3) rendue vu de dos

            // Arcade mandibulaire vue de dos           45 - 47                                           34 - 31
            // Arcade mandibulaire vue de face          47 - 45                                           31 - 34
            // Arcade mandibulaire traitée              0 - inter - 1                                     0 - inter - 1

            // Arcade maxillaire vue de dos             15 - 13                                           24 - 26 
            // Arcade maxillaire vue de face            13 - 15                                           26 - 24
            // Arcade maxillaire traitée                0 - inter - 1                                     0 - inter - 1

            // Config, Definition, Localisation
            bool ok = true;

            // Tant qu'on n'a pas validé les règles de détermination avec les dents dans l'ordre par défaut, on itère sur les dents triées dans l'ordre inverse
            bool restart;
            do
            {
                restart = false;
                foreach (ActeValidationRule rule in acte.ValidationRules)
                {
                    switch (rule.RuleType)
                    {
                        case ActeValidationRuleType.Configuration:
                            // On est assuré que l'élément existe s'il est testé dans une configuration
                            if(dents.Count >= 3  && rule.ElementPosition <= dents.Count && rule.ElementPosition > 0)
                            {
                                ok = TestConfigurationRule(dents[rule.ElementPosition - 1], rule);
                                if (!ok)
                                {
                                    if (!revert)
                                    {
                                        // Reverse changes the caller's list in place. A rule that
                                        // fails in the default order is retried once with the
                                        // teeth in mirrored order. A second failure after
                                        // reversing is final.
                                        dents.Reverse(); revert = true;
                                        ok = true; restart = true;
                                    }
                                    else
                                    {
                                        ok = false;
                                    }
                                }
                            }
                            else
                            {
                                ok = false;
                            }
                            break;
                        case ActeValidationRuleType.Definition:
                            IEnumerable<DentBridgeVM> dentsDefinition = dents.Where(d => d.Materiau == rule.Materiau && d.ElementType == rule.ElementType);
                            // The number of teeth matching both material and element type must
                            // equal NbElements exactly. Fewer or more rejects the act.
                            if (null == dentsDefinition || dentsDefinition.Count() != rule.NbElements)
                            {
                                ok = false;
                            }
                            break;
                        case ActeValidationRuleType.Localisation:
                            // With no valid position, the rule instead applies to every tooth of
                            // the rule's element type, and all of them must be in the
                            // localisation. An Indefini element type with no position rejects the
                            // act.
                            if (-1 != rule.ElementPosition
                                && rule.ElementPosition > 0 && rule.ElementPosition <= dents.Count)
                            {
                                ok = TestLocalisationRule(dents[rule.ElementPosition - 1], rule);
                                if (!ok)
                                {
                                    if (!revert)
                                    {
                                        dents.Reverse(); revert = true;
                                        ok = true; restart = true;
                                    }
                                    else
                                    {
                                        ok = false;
                                    }
                                }
                            }
                            else if (BridgeElementType.Indefini != rule.ElementType)
                            {
                                IEnumerable<DentBridgeVM> dentsTypes = dents.Where(d => d.ElementType == rule.ElementType);
                                if(null != dentsTypes)
                                {
                                    //On vérifie que toutes les dents sont localisées
                                    foreach(DentBridgeVM _Dent in dentsTypes)
                                    {
                                        if(!TestLocalisationRule(_Dent, rule))
                                        {
                                            ok = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    ok = false;
                                }
                            }
                            else
                            {
                                ok = false;
                            }
                            break;
                        default:
                            ok = false;
                            break;
                    }

                    // The first failing rule ends the pass. A restart breaks out so that all rules
                    // are checked again from the first one on the reversed list.
                    if (!ok || restart)
                        break;
                }
            } while (restart);

            // Undoes the in-place Reverse, so callers get their list back in DentBridgeComparer
            // order whether validation passed or failed.
            if (revert)
            {
                // On réordonne la liste des dents
                dents.Sort(new DentBridgeComparer());
            }

            return ok;
        }
        /// <summary>
        /// Valide la resgle de configuration d'un bridge.
        /// </summary>
        /// <param name="dent">Dent</param>
        /// <param name="rule">Règle de validation</param>
        /// <returns>Validation des contraintes de configuration du bridge</returns>
        public static bool TestConfigurationRule(DentBridgeVM dent, ActeValidationRule rule)
        {

            // Any rule that is not of type Configuration fails.
            if (ActeValidationRuleType.Configuration != rule.RuleType) return false;

            // Test de materiau :
            // - La règle est non définie ou la dent correspond au matériau de la règle de configuration
            // Test de l'élément :
            // - La règle est non définie ou la dent correspond au type d'élément de la règle de configuration
            return (rule.Materiau == BridgeMateriau.Indefini || dent.Materiau == rule.Materiau)
                    && (rule.ElementType == BridgeElementType.Indefini || dent.ElementType == rule.ElementType);
        }

        /// <summary>
        /// Valide la règle de localisation d'un bridge.
        /// </summary>
        /// <param name="dent">Dent</param>
        /// <param name="rule">Règle de localisation</param>
        /// <returns>True-Succès du test de localisation</returns>
        public static bool TestLocalisationRule(DentBridgeVM dent, ActeValidationRule rule)
        {
            // Any rule that is not of type Localisation fails.
            if (ActeValidationRuleType.Localisation != rule.RuleType) return false;

            // On initialise la liste d'entiers correspondant aux numéros de la localisation de l'acte applicable au bridge
            List<byte> validationDents = new List<byte>();

            // On décompose les usages en masse du code de localisation CE dans les listes de numéros de dent CR pour la vérification
            // Ex. #17 >> config.json << acte.validationRule.localizsation.usage >> localisation == -1 && numeros = { 17 }
            // Cas spécifique des codes de localisation CE à la diazaîne ADDITIONNELLE
            // 4 = arcade, 24 = quadrant, 34 = sextant, 44 = secteur 
            // Doit être transcrit en [14/74], [21/71], [{3,4}1/{7,8}1] ET [{1,2}3/{7-8}3]
            // ** Exploiter dans le json : {056, 057, 058 } opté pour { 006-058 /10 }
            rule.DentsNumeros.ForEach(n =>
            {
                if (n < 10)
                {
                    byte bn = 0;
                    // A rule number below 10 is a position in the quadrant, not a full tooth
                    // number. It is expanded to the four permanent quadrants by prefixing 1 to 4.
                    // For example, 6 becomes 16, 26, 36 and 46. Numbers of 10 and above are taken
                    // as full tooth numbers.
                    if (byte.TryParse($"1{n}", out bn)) { validationDents.Add(bn); }
                    if (byte.TryParse($"2{n}", out bn)) { validationDents.Add(bn); }
                    if (byte.TryParse($"3{n}", out bn)) { validationDents.Add(bn); }
                    if (byte.TryParse($"4{n}", out bn)) { validationDents.Add(bn); }
                }
                else
                {
                    validationDents.Add(n);
                }
            });

            // Teste la numéro de l'unité dentaire
            return (validationDents.Contains((byte)dent.Numero));
        }

        #endregion
    }
}
