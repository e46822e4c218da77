using System;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Les lignes de devis sont constituees de 3 parties. Cela vient de Btrieve qui gere un maximum de taille pour chaque
    /// structure definie dans ses fichiers. Cela comprend le Soin2V3 le DevisObs, le Devis1 et le Devis2
    /// </summary>
    public class DevisLigneV3
    {
        /// <summary>
        /// Creates all three parts so the key getters and callers never meet a null part on a new
        /// line.
        /// </summary>
        public DevisLigneV3()
        {
            Devis1 = new Devis1V3();
            Devis2 = new Devis2V3();
            DevisObs = new DevisObsV3();
        }

        /// <summary>
        /// Replacing Devis1 with null makes every key getter below throw.
        /// </summary>
        public Devis1V3 Devis1 { get; set; }
        public Devis2V3 Devis2 { get; set; }
        public DevisObsV3 DevisObs { get; set; }
        
        /// <summary>
        /// The key values are read only from Devis1; Devis2 and DevisObs copies are not consulted.
        /// </summary>
        public short NumeroCabinet
        {
            get
            {
                return Devis1.NumeroCabinet;
            }
        }

        public uint NumeroClient
        {
            get
            {
                return Devis1.NumeroClient;
            }
        }

        public short NumeroDevis
        {
            get
            {
                return Devis1.NumeroDevis;
            }
        }

        /// <summary>
        /// Returns whatever Devis1 holds, default(DateTime) on a fresh line.
        /// </summary>
        public DateTime DateDevis
        {
            get
            {
                return Devis1.DateDevis;
            }
        }

        public short NumeroProposition
        {
            get
            {
                return Devis1.NumeroProposition;
            }
        }

        public short NumeroLigne
        {
            get
            {
                return Devis1.NumeroLigne;
            }
        }
    }
}
