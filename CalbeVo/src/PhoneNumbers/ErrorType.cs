namespace PhoneNumbers {
    /// <summary>
    /// Enumeration of the possible error types.
    /// </summary>
    public enum ErrorType {
        /// <summary>
        /// The country calling code is missing or not recognized.
        /// </summary>
        INVALID_COUNTRY_CODE,

        /// <summary>
        /// The input cannot be read as a phone number at all.
        /// </summary>
        NOT_A_NUMBER,

        /**
         * The number started with an international dialing prefix, but after this was stripped, numbers
         * indicated a country calling code that was not valid.
         */
        TOO_SHORT_AFTER_IDD,

        /** The string passed in had fewer than {link PhoneNumberUtil#MIN_LENGTH_FOR_NSN} digits in it. */
        TOO_SHORT_NSN,

        /** The string passed in had more than {link PhoneNumberUtil#MAX_INPUT_STRING_LENGTH} digits in it. */
        TOO_LONG
    }
}
