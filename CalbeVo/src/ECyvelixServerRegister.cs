/*
 * Five server registration targets with explicit values from 0 to 4.
 */
namespace CalbeVo {
    public enum ECyvelixServerRegister {
        OnlineService = 0,
        WebApi = 1,
        OnSite = 2,
        TeleSecretariat = 3,
        CyvelixRdv = 4
    }
}
