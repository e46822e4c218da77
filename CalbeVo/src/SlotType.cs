/*
 * Card slot detection results, numbered from 1 so that 0 matches no member.
 */
namespace CalbeVo {
    public enum SlotType {
        NoCard = 1,
        Vitale = 2,
        CPS = 3,
        Unknown = 4,
        UnableToDetect = 5,
    }
}
