/*
 * Ten special folder identifiers with explicit, contiguous values from 0 to 9.
 */
namespace CalbeVo {
    public enum ECyvelixSpecialFolder {
        DOCPATIENT = 0,
        FSCAN = 1,
        IMAGE = 2,
        PYXVITAL = 3,
        XRAY = 4,
        XRAY3D = 5,
        PRG = 6,
        DATAS = 7,
        LOGS = 8,
        DATABASES = 9
    }
}
