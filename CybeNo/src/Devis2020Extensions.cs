using BridgeToolLib.Data;
using SchemaDentaireVectoriel;
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLin.ViewModel;
using LordaLin;

namespace CybeNo
{
    /// <summary>
    /// Contient des traitements de mapping spécialement dédiés à l'usage du devis 2020
    /// </summary>
    public static class Devis2020Extensions
    {
        /// <summary>
        /// Evite le problème des trous dans les groupes de traitement créés
        /// Par ex. tu soigne une dent fissurée avec ta fissureuse, ligne de devis 1, groupe 1; 
        /// un inlay core groupe 1, couronne groupe 1; puis tu refait ta fissureuse groupe 2 (ligne 2) 
        /// au moment de supprimer l'inlay core (qui prend le groupe 1), 
        /// le devis ne materialise plus le groupe 2, l'utilisateur retouve ledevis 
        /// avec un numéro de groupe à 3 au lieu de 2
        /// </summary>
        /// <param name="ligneDevis"></param>
        public static void AvoidTreatmentGaps(this List<LigneDevis2020> ligneDevis)
        {
            // With zero or one line there is nothing to renumber, so the list is left untouched.
            if (ligneDevis.Count > 1)
            {
                int initialGroupeTraitement;
                int nouveauNumeroGroupeTraitement;
                // Numbering restarts from the first line's group, not from 1, so groups can only
                // shift down. Example: groups 1,1,3,3,5 become 1,1,2,2,3.
                initialGroupeTraitement = nouveauNumeroGroupeTraitement = ligneDevis[0].NumeroTraitement;
                for (int ic = 1; ic < ligneDevis.Count; ic++)
                {
                    LigneDevis2020 ceLigne = ligneDevis[ic];
                    // Only a change of value between neighbours opens a new group, so the list
                    // must already be ordered by group. Otherwise 1,2,1 would become 1,2,3.
                    if (initialGroupeTraitement != ceLigne.NumeroTraitement)
                    {
                        initialGroupeTraitement = ceLigne.NumeroTraitement;
                        // Both counters move together: the original value detects the next
                        // boundary, and the new value is what gets written.
                        ceLigne.NumeroTraitement = ++nouveauNumeroGroupeTraitement;
                    }
                    else
                        ceLigne.NumeroTraitement = nouveauNumeroGroupeTraitement;
                }
            }

        }

        /// <summary>
        /// Extrait les lignes de devis issues des alternatives, regroupées avec leurs inlays cores et couronnes transitoires
        /// </summary>
        /// <param name="proposition"></param>
        /// <returns>la liste des lignes de devis groupées par traitement</returns>
        public static List<LigneDevis2020> ExtractTreatmentGroups_FromAlternatives(this Devis2020 proposition,
            List<LigneDevisAlternativeData> LignesDevisAlternatives, List<string> CodesInlayCores, List<string> CodesCouronnesTransit)
        {
            List<LigneDevis2020> LignesdevisPropRetour = new List<LigneDevis2020>();
            LigneDevis2020 ligneDevis;
            List<LigneDevis2020> bridgeToInsert;
            int NumeroTraitement;

            // Each alternative pulls its own line and the related single-tooth lines out of the
            // quote. The remaining lines are then handled by the non-alternative extractors.
            foreach (LigneDevisAlternativeData LigneDevisWithAlternativeData in LignesDevisAlternatives)
            {
                //on retrouve la ligneDevis correspondante SANS alternative
                ligneDevis = proposition.LignesDevis.Find(l => l.ID == LigneDevisWithAlternativeData.LigneDevisID);
                if (ligneDevis == null)
                    continue;

                //on retrouve les lignes de devis dont on a détecté qu'elles faisaient partie d'un même groupe (inlays core sur une couronne coute que coute)
                bridgeToInsert = proposition.LignesDevis.Where(ldev =>
                {
                    List<int> ldevisDentsRepresentees;
                    // Only lines covering exactly one tooth that belongs to the alternative
                    // qualify, and only if their act code is in one of the two code lists. Lines
                    // whose tooth numbers do not parse are never grouped here.
                    return (SchemaDBase.GetDentsFullList(ldev.NumeroDents, out ldevisDentsRepresentees)
                        && ldevisDentsRepresentees.Count == 1
                        && LigneDevisWithAlternativeData.NumerosDents.Contains(ldevisDentsRepresentees.First())
                        && (CodesInlayCores.Contains(ldev.CodeActe) || CodesCouronnesTransit.Contains(ldev.CodeActe)));
                }
                ).ToList();

                //on met le premier ldevis de l'alternative dans la liste
                bridgeToInsert.Insert(0, ligneDevis);

                //on les retirent systématiquement du devis (maitnenant numero de dent dernier alternative valide) concerné
                foreach (LigneDevis2020 ldevisAEnlever in bridgeToInsert)
                {
                    // Removal is by reference. It relies on the matches having come from
                    // proposition.LignesDevis itself, so the same instances are removed.
                    proposition.LignesDevis.Remove(ldevisAEnlever);
                }

                //ajout et groupage dans la liste des lignes de devis pour insertion pour PDV
                NumeroTraitement = bridgeToInsert.Select(l => l.NumeroTraitement).Min();
                foreach (LigneDevis2020 ldevisAInserer in bridgeToInsert)
                {
                    ldevisAInserer.NumeroTraitement = NumeroTraitement;
                    LignesdevisPropRetour.Add(ldevisAInserer);
                }
            }
            // The returned lines are the instances removed from the quote, now renumbered, so the
            // caller's quote no longer holds them.
            return LignesdevisPropRetour;
        }



        /// <summary>
        /// Extrait les lignes de devis concernant les BRIDGES  HORS ALTERNATIVE
        /// </summary>
        /// <param name="proposition"></param>
        /// <returns>la liste des lignes de devis triée par cohérence du bridge entier</returns>
        public static List<LigneDevis2020> ExtractTreatmentGroups_ForBridgesHorsAlternatives(this Devis2020 proposition)
        {
            List<LigneDevis2020> LignesdevisPropRetour = new List<LigneDevis2020>();
            List<LigneDevis2020> ldevisEnCours = new List<LigneDevis2020>();

            //on prend la copie de tous les ldevis CCAM Bridge
            proposition.LignesDevis.Where(ldevis => ActesTableBaseCCAM.IsCodeCCAMBridgeBase(ldevis.CodeActe)).ToList().ForEach(l => ldevisEnCours.Add(l.ShallowCopy()));

            List<LigneDevis2020> bridge;
            String ldevisDentRepresente;

            //on regarde séquentiellement toutes les lignes de devis concernées et on recherche leur positionnement physique sur le même membre
            foreach (LigneDevis2020 ldevis in ldevisEnCours)
            {
                // A line already returned as part of an earlier bridge is skipped, so that each
                // bridge is emitted only once.
                if (!LignesdevisPropRetour.Exists(l => l.ID == ldevis.ID))
                {
                    List<int> ldevisDentsRepresentees;
                    bridge = new List<LigneDevis2020>();

                    // A single-character tooth number is padded with a leading zero before
                    // parsing. For example, "5" is parsed as "05".
                    ldevisDentRepresente = ldevis.NumeroDents.Length == 1 ? "0" + ldevis.NumeroDents : ldevis.NumeroDents;

                    if (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(ldevisDentRepresente, out ldevisDentsRepresentees))
                    {
                        // Bridge members are the single-tooth lines whose tooth lies in the span
                        // of the current bridge line. The bridge line itself is added afterwards
                        // from the copy.
                        bridge = proposition.LignesDevis.Where(ldevCand =>
                        {
                            List<int> ldevisCandDentsRepresentees;
                            return (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(ldevCand.NumeroDents, out ldevisCandDentsRepresentees)
                                && ldevisCandDentsRepresentees.Count == 1 && ldevisDentsRepresentees.Contains(ldevisCandDentsRepresentees.First()));
                        }
                        ).ToList();

                        // This adds the copy, not the live instance, so the returned bridge line
                        // is a separate object from the one removed from the quote.
                        bridge.Add(ldevis);

                        foreach (LigneDevis2020 ldevisAEnlever in bridge)
                        {
                            // Removal is by ID because bridge may contain copies that are not the
                            // same instances as those in the quote.
                            proposition.LignesDevis.Remove(proposition.LignesDevis.Find(l => l.ID == ldevisAEnlever.ID));
                        }

                        //on groupe la liste qu'on met en retour
                        int NumeroTraitement = bridge.Select(l => l.NumeroTraitement).Min();
                        foreach (LigneDevis2020 ldevis2Inserer in bridge)
                        {
                            ldevis2Inserer.NumeroTraitement = NumeroTraitement;
                            LignesdevisPropRetour.Add(ldevis2Inserer);
                        }
                    }
                    else
                    {
                        //si la ligne de devis avait un numéro de dent invalide, alors on refuse complétement l'intégration de cette ligne de devis dans le devis de Feedji
                        proposition.LignesDevis.Remove(proposition.LignesDevis.Find(l => l.ID == ldevis.ID));
                    }
                }
            }
            return LignesdevisPropRetour;
        }



        /// <summary>
        /// Extrait les lignes de devis concernant les groupes de traitements HORS ALTERNATIVE
        /// </summary>
        /// <param name="proposition"></param>
        /// <returns>la liste des lignes de devis triée par cohérence du bridge entier, TREATMENT GROUPS ONLY</returns>
        public static List<LigneDevis2020> ExtractTreatmentGroups_GenericHorsAlternatives(this Devis2020 proposition)
        {
            List<LigneDevis2020> LignesdevisPropRetour = new List<LigneDevis2020>();
            List<LigneDevis2020> ldevisEnCours = new List<LigneDevis2020>();

            //on prend la copie de tous les ldevis
            proposition.LignesDevis.ForEach(l => ldevisEnCours.Add(l.ShallowCopy()));


            List<LigneDevis2020> bridge;
            String ldevisDentRepresente;

            //on regarde séquentiellement toutes les lignes de devis concernées et on recherche leur positionnement physique sur le même membre
            foreach (LigneDevis2020 ldevis in ldevisEnCours)
            {
                // Skips lines already returned as members of an earlier group.
                if (!LignesdevisPropRetour.Exists(l => l.ID == ldevis.ID))
                {
                    List<int> ldevisDentsRepresentees;
                    bridge = new List<LigneDevis2020>();

                    ldevisDentRepresente = ldevis.NumeroDents.Length == 1 ? "0" + ldevis.NumeroDents : ldevis.NumeroDents;

                    if (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(ldevisDentRepresente, out ldevisDentsRepresentees))
                    {
                        bridge = proposition.LignesDevis.Where(ldevCand =>
                        {
                            List<int> ldevisCandDentsRepresentees;
                            // A candidate joins when it covers every tooth of the current line (a
                            // superset or equal set). The current line is excluded here and added
                            // once below.
                            return (ldevCand.ID != ldevis.ID
                                && SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(ldevCand.NumeroDents, out ldevisCandDentsRepresentees)
                                && ldevisDentsRepresentees.Except(ldevisCandDentsRepresentees).Count() == 0);
                            // l'ecart est nul c'est à dire que toutes les dents dent la ligne de devis courante est représentée dans la ligne de devis candidateau bridge
                        }
                        ).ToList();

                        bridge.Add(ldevis);

                        foreach (LigneDevis2020 ldevisAEnlever in bridge)
                        {
                            proposition.LignesDevis.Remove(proposition.LignesDevis.Find(l => l.ID == ldevisAEnlever.ID));
                        }

                        //on groupe la liste qu'on met en retour
                        int NumeroTraitement = bridge.Select(l => l.NumeroTraitement).Min();
                        foreach (LigneDevis2020 ldevis2Inserer in bridge)
                        {
                            ldevis2Inserer.NumeroTraitement = NumeroTraitement;
                            LignesdevisPropRetour.Add(ldevis2Inserer);
                        }
                    }
                    else
                    {
                        //si la ligne de devis avait un numéro de dent invalide, alors on refuse complétement l'intégration de cette ligne de devis dans le devis de Feedji
                        proposition.LignesDevis.Remove(proposition.LignesDevis.Find(l => l.ID == ldevis.ID));
                    }
                }
            }
            return LignesdevisPropRetour;
        }
    }
}
