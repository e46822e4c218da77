namespace PhoneNumbers {
    /// <summary>
    /// Expectation from a phone number.
    /// </summary>
    public enum PhoneNumberFormat {
        /// <summary>
        /// E164 standard.
        /// </summary>
        E164,

        /// <summary>
        /// Shows with country calling code then space separated numbers
        /// </summary>
        INTERNATIONAL,

        /// <summary>
        /// Showq with leading zeros and no country calling code then space separated numbers
        /// </summary>
        NATIONAL,

        /// <summary>
        /// RFC3966 Standard.
        /// </summary>
        RFC3966
    }
}
