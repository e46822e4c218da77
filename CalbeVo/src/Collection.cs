/*
 * Delegate type that maps a value of type T to an integer.
 */
namespace CalbeVo {
    public delegate int UnicityComparison<T>(T argument);
}
