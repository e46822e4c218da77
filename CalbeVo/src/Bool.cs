/*
 * Delegate type for a predicate that tests an argument of type T.
 */
namespace CalbeVo {
    public delegate bool ConditionOperation<T>(T argument);
}
