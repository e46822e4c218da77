using System.Linq;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib.Extensions
{
    public static class ChoixPraticienExtensions
    {
        /// <summary>
        /// Vérifie les criteres d'incompatibilités
        /// </summary>
        /// <param name="chx"> ViewModel de choix des criteres</param>
        public static void CheckCriteresIncompatibilites(this IChoixPraticien chx)
        {
            // Nothing to reconcile without a selected act or when it declares no incompatible
            // criteria; the method then leaves every criterion untouched.
            if (chx.ActeSelection == null || chx.ActeSelection.RefActe.ImcompatibilitesCriteres.Count == 0)
                return;
            foreach (Incompatibilite I in chx.ActeSelection.RefActe.ImcompatibilitesCriteres)//lst Incompatibilité possible pour l'acte séléctionné
            {
                // Each incompatibility links a reference criterion to a target criterion; if
                // either is absent from the current list (for example already hidden), the pair is
                // skipped.
                CritereViewModel ref_critere = chx.CriteresActeSelection.ToList().Find(C => C.ID == I.RefCritereID);//ref critère se trouvant dans l'incompatibilité 

                CritereViewModel target_critere = chx.CriteresActeSelection.ToList().Find(C => C.ID == I.CritereID);//critère se trouvant dans l'incompabilité

                if (target_critere != null && ref_critere != null)
                {
                    // Both flags start true, so a criterion gets its default value unless a later
                    // branch proves the pair is in conflict.
                    bool Set_default_reference = true;//Valeur par défaut du refcritère
                    bool Set_default_target = true;//Valeur par défaut de targetcritère

                    //On vérifie si l'utilisateur a fait un choix dans les deux critères 
                    bool ref_critere_is_selected = ref_critere.ValeursPossibles.ToList()
                        .Exists(v => v.IsSelected);

                    // A criterion with no selected value gets DateTime.MinValue, so any answered
                    // criterion counts as more recent than an unanswered one.
                    bool target_critere_is_selected = target_critere.ValeursPossibles.ToList()
                        .Exists(v => v.IsSelected);

                    //Date de sélection pour le critère ref sélectionné
                    System.DateTime ref_critere_date = ref_critere_is_selected ?
                        ref_critere.ValeursPossibles.Where(v => v.IsSelected).Max(v => v.DateSelection)
                        : System.DateTime.MinValue;
                    //Date de sélection pour le critère target sélectionné
                    System.DateTime target_critere_date = target_critere_is_selected ?
                        target_critere.ValeursPossibles.Where(v => v.IsSelected).Max(v => v.DateSelection)
                        : System.DateTime.MinValue;

                    // The most recently answered side wins. On a tie, including when neither is
                    // answered, the reference side is kept and the target is recomputed.
                    if (System.DateTime.Compare(ref_critere_date, target_critere_date) >= 0)//Si critère du ref est à jour pas de modif elle met à jour la cible
                    {
                        //Le critère ref étant à jour on vérifie si la valeur choisie correspond à l'incompatibilité ou non
                        if (I.RefValeurs != null && I.RefValeurs.Count > 0)
                        {
                            // One reference value matching the incompatible list is enough to
                            // clear the target, so the loop stops at the first match.
                            foreach (int val in I.RefValeurs)
                            {
                                //Si la valeur du ref correspond à l'incompatibilité 
                                if (ref_critere.ValeurSelection.HasValue && ref_critere.ValeurSelection.Value == val || ref_critere.ValeursPossibles != null && ref_critere.ValeursPossibles.ToList()
                                        .Exists(v => v.IDValeur == val && v.IsSelected))
                                {
                                    //Pas de valeur par défaut pour le critère target
                                    Set_default_target = false;
                                    break;
                                }

                            }

                        }
                        //Si le critère ref a une valeur autre que incompatible 
                        else if (!string.IsNullOrEmpty(ref_critere.ValeurSelectionStr) || (ref_critere.ValeursPossibles != null && ref_critere.ValeursPossibles.ToList().Exists(val => val.IsSelected)))//si une valeur possible sélectionnée
                        {
                            // With no incompatible values listed, any answer on the reference
                            // clears the target.
                            Set_default_target = false;
                        }

                        //application des valeurs par défaut du target ou non
                        if (Set_default_target)
                            target_critere.ApplyDefaultValue();
                        else
                            target_critere.Reset();
                    }
                    //Si le critère cible est modifié
                    else
                    {
                        //Dans le cas ou le critère cible est renseigné et comporte des valeurs possibles 
                        if (target_critere.ValeurSelection.HasValue || target_critere.ValeursPossibles != null && target_critere.ValeursPossibles.ToList().Exists(val => val.IsSelected))
                        {//et si ces valeurs possible sont sélectionnées 
                         //On vérifie si le refcritère est renseigné et va prendre en compte les incompatibilités
                            if (I.RefValeurs != null && I.RefValeurs.Count > 0)
                            {


                                //Vérifie les valeurs possibles du critère ref non incompatibles
                                if (ref_critere.ValeursPossibles != null)
                                {
                                    //liste des valeurs possibles du critère ref non incompatibles
                                    System.Collections.Generic.List<CriterePossibleValeurViewModel> Possible_And_Non_Imcompatible = ref_critere.ValeursPossibles
                                        .Where(v => !I.RefValeurs.Contains(v.IDValeur)).ToList();
                                    //Une seule valeur possible non imcompatible on met à jour la vue
                                    if (Possible_And_Non_Imcompatible.Count == 1)
                                    {
                                        // When only one reference value stays outside the
                                        // incompatible list, it is selected automatically; after
                                        // this the reference gets its default value rather than
                                        // being reset.
                                        Possible_And_Non_Imcompatible.First().IsSelected = true;
                                        ref_critere.ValeurSelection = Possible_And_Non_Imcompatible.First()
                                            .IDValeur;
                                        Set_default_target = true;
                                    }
                                }


                            }
                            //Sinon ce n'est pas incompatible on réinitialise le critère ref
                            else
                            {
                                // A target answer with no incompatible reference values listed
                                // resets the reference. If the target has no answer at all, the
                                // flag stays true and the reference gets its default value.
                                Set_default_reference = false;
                            }

                        }
                        //Valeur par défaut reference
                        if (Set_default_reference)
                            ref_critere.ApplyDefaultValue();
                        else
                            ref_critere.Reset();


                    }
                }
            }
        }

        /// <summary>
        /// Vérifie si les critères sont visibles et cache ceux qui n'ont pas de criteres possibles
        /// </summary>
        /// <param name="chx"></param>
        public static void CheckCriteresVisibilite(this IChoixPraticien chx)
        {

            // Acts with a direct code need no filtering by decision, so their criteria are shown
            // unchanged.
            if (chx.CriteresActeSelection == null || chx.ActeSelection == null || (chx.ActeSelection.RefActe.ActeDirect != null && !string.IsNullOrEmpty(chx.ActeSelection.RefActe.ActeDirect.Code)))
                return;



            // Both loops run backwards so that RemoveAt does not shift the indexes still to be
            // visited.
            for (int i = chx.CriteresActeSelection.Count - 1; i >= 0; i--)
            {
                CritereViewModel cvm = chx.CriteresActeSelection[i];
                if (cvm.ValeursPossibles != null && cvm.ValeursPossibles.Count > 0)
                {
                    for (int j = cvm.ValeursPossibles.Count - 1; j >= 0; j--)
                    {
                        CriterePossibleValeurViewModel cpv = cvm.ValeursPossibles[j];
                        // Decision values are stored as strings, so the value ID is compared
                        // through ToString(). A value that appears in no decision condition for
                        // this criterion is removed.
                        if (!chx.ActeSelection.RefActe.Decisions.Exists(d =>
                            d.Conditions.Exists(c => c.CritereID == cvm.ID && c.Valeurs.Contains(cpv.IDValeur.ToString()))))
                            cvm.ValeursPossibles.RemoveAt(j);
                    }

                    // A criterion left with no values could lead to no decision, so it is hidden
                    // as well. Criteria that had no values to begin with are kept.
                    if (cvm.ValeursPossibles.Count == 0)
                        chx.CriteresActeSelection.RemoveAt(i);



                }
            }

            // choix préchoix des valeurs
            if (chx.ActeSelection.RefActe.Decisions.Count == 1)
            {
                // With a single decision left, its condition values are the only possible answers,
                // so they are preselected. Conditions on criteria removed above are ignored.
                foreach (Condition cond in chx.ActeSelection.RefActe.Decisions.First().Conditions)
                {
                    CritereViewModel cvm = chx.CriteresActeSelection.ToList().Find(c => c.ID == cond.CritereID);
                    if (cvm != null)
                        cvm.SelectValues(cond.Valeurs);
                }
            }
        }
    }
}
