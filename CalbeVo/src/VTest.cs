/*
 * Ten validation test kinds, each with an explicit value from 0 to 9.
 */
namespace CalbeVo {
    public enum VTest {
        NOTNULL = 0,
        INT_POSITIV = 1,
        INT_SPOSITIV = 2,
        NOTEMPTY = 3,
        ARRAY_NOT_EMPTY = 4,
        ARRAY_NOT_UNIQUE = 5,
        ARRAY_CONTAINS_NULLS = 6,
        CONDITION_FAILED = 7,
        MAXSIZE = 8,
        MINSIZE = 9
    }
}
