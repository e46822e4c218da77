/*
 * Bundles the shared practice settings, the list of practitioners and the practice details; none
 * is created here, so each starts null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class CabinetDentaireV3
    {
        public CabinetCommunV3 CabinetCommun
        {
            get;set;
        }

        public List<PraticienV3> Praticiens
        {
            get; set;
        }

        public CabinetDetails CabinetDetails
        {
            get; set;
        }
    }
}
