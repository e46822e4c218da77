/*
 * Three SMS enums with explicit values from 0: client key kind, client send state and appointment
 * state. Each defaults to its member valued 0.
 */
namespace PeltaTro.EntitiesV3
{
    public enum ESmsClientKey
    {
        CYVELIX_SMSCLIEN_CLE_FICHE=0,
        CYVELIX_SMSCLIEN_CLE_CAB=1,
        CYVELIX_SMSCLIEN_CLE_JOUR=2,
        CYVELIX_SMSCLIEN_CLE_RDV=3
    }

    public enum ESmsClientState
    {
        CYVELIX_SMS_NONE=0,
        CYVELIX_SMS_ENVOYE=1,
        CYVELIX_SMS_ANNULE=2
    }

    public enum ESmsRdvState
    {
        CYVELIX_RDV_PROGRAMME=0,
        CYVELIX_RDV_ANNULE_PATIENT=1,
        CYVELIX_RDV_ANNULE_CABINET=2,
        CYVELIX_RDV_MANQUE=3,
        CYVELIX_RDV_RETARD=4
    }
}
