/*
 * Holds a Plafond amount for the given Codes, Panier and ForfaitCmuc; ValidFrom and ValidTo are
 * nullable, so either bound may be left open.
 */
using System;

namespace PeltaTro.ElviMex.AMCPyx
{
    public class CeilingCcamCode
    {
        public string Codes { get; set; }

        public PanierDeSoinPlafond Panier { get; set; }

        public string ForfaitCmuc { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidTo { get; set; }

        public double Plafond { get; set; }
    }
}
