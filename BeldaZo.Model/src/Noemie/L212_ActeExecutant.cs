/*
 * Extends the L210_ActeProfessionnel layout with three trailing text fields. Its FillStructure
 * runs the whole L210 parse and then reads from offset 117, where that parse stops. Because the
 * inherited getters call the virtual FillStructure, reading any property fills both parts.
 */
namespace PeltaTro.Noemie
{
    [SizeLineRSPAttribut(131)]
    public class L212_ActeExecutant : L210_ActeProfessionnel
    {
        protected string _executant;
        protected string _codeSpecialiteExec;
        protected string _zoneTarifaireExec;
        public string Executant { get { if (!_isFill) FillStructure(); return _executant; } }
        public string CodeSpecialiteExec { get { if (!_isFill) FillStructure(); return _codeSpecialiteExec; } }
        public string ZoneTarifaireExec { get { if (!_isFill) FillStructure(); return _zoneTarifaireExec; } }
        protected override void FillStructure()
        {
            base.FillStructure();
            int pos = 117;
            _executant = GetString(pos, 9);
            pos += 9;
            _codeSpecialiteExec = GetString(pos, 2);
            pos += 2;
            _zoneTarifaireExec = GetString(pos, 2);
            pos += 2;
        }
    }
}
