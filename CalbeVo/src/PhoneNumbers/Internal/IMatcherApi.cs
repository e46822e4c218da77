namespace PhoneNumbers.Internal {
    /// <summary>
    /// This exposes the internal methods needed for the matching API. These methods should not be used
    /// by consumers of this library.
    /// </summary>
    public interface IMatcherApi {
        /// <summary>
        /// When allowPrefixMatch is true, the number may also match when it is only a prefix of a
        /// pattern in numberDesc.
        /// </summary>
        bool MatchNationalNumber(string number, PhoneNumberDesc numberDesc, bool allowPrefixMatch);
    }
}
