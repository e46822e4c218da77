/*
 * Grades a Hamming difference from SAME (0) to COMPLETELY_DIFFERENT (4).
 */
namespace CalbeVo.Math
{
    public enum EHammingDiff
    {
        SAME = 0,
        SMALL = 1,
        MEDIUM = 2,
        LARGE = 3,
        COMPLETELY_DIFFERENT = 4
    }
}
