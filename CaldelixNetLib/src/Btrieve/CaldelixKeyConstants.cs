namespace CaldelixNetLib.Btrieve
{
    /// <summary>
    /// Status constants compared with the short results of Open.
    /// </summary>
    public static class BtrieveConstants
    {
        public const short STATUS_CODE_NO_ERROR = (short)CaldelixErrorEnum.NO_ERROR;
    }

    /// <summary>
    /// Key segment flags written into caldelixKey.IndexFlag when an index is added.
    /// </summary>
    public static class caldelixKeyFlag
    {
        public const short Dubpli = (short)CaldelixFlagKey.Duplicate;
        public const short Modifiable = (short)CaldelixFlagKey.Modifiable;
        /// <summary>
        /// The segment is followed by another segment of the same key.
        /// </summary>
        public const short Invisible = (short)CaldelixFlagKey.Segmented;
        /// <summary>
        /// The key takes the number given in caldelixKey.NumKey.
        /// </summary>
        public const short keyNumInAchievement = 0x0080;
    }

    /// <summary>
    /// Key segment data types (caldelixKey.Type).
    /// </summary>
    public enum caldelixFieldType
    {
        String = 0,
        Integer = 1,
        Unsigned = 14,
    }

    /// <summary>
    /// Numbers of the keys that the DAL adds to existing files.
    /// </summary>
    public enum CaldelixKeyEnum
    {
        /// <summary>
        /// Acts by patient, date and act number (Soins.dat key 2).
        /// </summary>
        s_CIEC = 2,
        /// <summary>
        /// Questionnaires by patient, date and number (question.dat key 2).
        /// </summary>
        qm_newIndex = 2,
    }

    /// <summary>
    /// Key segment flags as the file specs of the SESAM files name them.
    /// </summary>
    public enum FileIndexFlag : short
    {
        NumberedAccessFileSpecificationKeysUserKeyNumberOfDuplicatesAllowedSegmentKey = CaldelixFlagKey.Segmented,
        NumberedAccessFileSpecificationKeysNullKey = CaldelixFlagKey.Nullable,
    }

    /// <summary>
    /// Key segment data types as the file specs of the SESAM files name them.
    /// </summary>
    public enum FileIndexType : short
    {
        Unsigned = caldelixFieldType.Unsigned,
    }
}
