/*
 * Copies an invoice line into a form whose type code is EnumTypeLine instead of a short. The copy
 * holds its own 400-char data buffer, and ToLineV3 reverses the conversion.
 */
using System;
using PeltaTro.EntitiesV3;
using PeltaTro.Noemie;

namespace SuiviTPLib.Models
{
    public class LigneFactureVM : LigneFactureRspV3
    {
        public EnumTypeLine TypeLigneFacture { get; set; }

        public LigneFactureVM(LigneFactureRspV3 lineV3)
        {
            this.NumeroFichier = lineV3.NumeroFichier;
            this.Cabinet = lineV3.Cabinet;
            this.IndexFacture = lineV3.IndexFacture;
            this.IndexLigne = lineV3.IndexLigne;
            // The cast does no validation; an unknown code keeps its numeric value as an unnamed
            // enum value.
            this.TypeLigneFacture = (EnumTypeLine)lineV3.TypeLigneFacture;
            this.DatasLigne = new char[400];
            // Array.Copy throws if the source holds fewer than 400 chars, and characters past 400
            // are dropped.
            Array.Copy(lineV3.DatasLigne, this.DatasLigne, 400);
        }

        public LigneFactureRspV3 ToLineV3()
        {
            LigneFactureRspV3 lineV3 = new LigneFactureRspV3();
            lineV3.NumeroFichier = this.NumeroFichier;
            lineV3.Cabinet = this.Cabinet;
            lineV3.IndexFacture = this.IndexFacture;
            lineV3.IndexLigne = this.IndexLigne;
            lineV3.TypeLigneFacture = (short)this.TypeLigneFacture;
            lineV3.DatasLigne = new char[400];
            Array.Copy(this.DatasLigne, lineV3.DatasLigne, 400);
            return lineV3;
        }
    }
}
