/*
 * Bundles a patient's five record parts with a list of care entries.
 */
namespace CaldelixNetModel.EntitiesV3
{
    public class PatientV3
    {
        public ClientV3 Client { get; set; }
        public Client2V3 Client2 { get; set; }
        public Client3V3 Client3 { get; set; }
        public Client4V3 Client4 { get; set; }
        public ClientMutuelleV3 ClientMut { get; set; }

        public System.Collections.Generic.List<SoinV3> Soins { get; set; }

        /// <summary>
        /// Creates every record part, so none of them is null after construction. Soins is left
        /// null and must be assigned before use.
        /// </summary>
        public PatientV3()
        {
            Client = new ClientV3();
            Client2 = new Client2V3();
            Client3 = new Client3V3();
            Client4 = new Client4V3();
            ClientMut = new ClientMutuelleV3();
        }
    }
}
