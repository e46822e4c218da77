namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// V3 (PYXIS4) : Soin ¤ des données d'acte
    /// </summary>
    /// <remarks>le nommage des propriétaires tente de rester au plus proche du DISEL</remarks>
    public class SoinV3
    {
        /// <summary>Données du soin : part1</summary>
        public Soin1V3 Soin1 { get; set; }

        /// <summary>Données du soin : part2</summary>
        public Soin2V3 Soin2 { get; set; }
    }
}
