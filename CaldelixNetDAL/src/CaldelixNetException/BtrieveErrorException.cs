/*
 * Defines the DAL's exception types. Each one derives from CaldelixNetException, adds no members
 * and passes only a message to the base constructor. None of them carries a status code or an
 * inner exception, so the concrete type is what tells a caller which failure happened. Callers can
 * catch one specific type, or catch CaldelixNetException to handle every case here in one block.
 */
namespace CaldelixNetDAL.CaldelixNetException
{
    /// <summary>
    /// Every class below has this same shape, so a new failure kind is added by copying one under a
    /// new name. Catch blocks that list specific types will not see a new type unless they add it
    /// or catch the base.
    /// </summary>
    public class BtrieveErrorBufferInitException : CaldelixNetException
    {
        public BtrieveErrorBufferInitException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveErrorIOException : CaldelixNetException
    {
        public BtrieveErrorIOException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveFileNotOpenException : CaldelixNetException
    {
        public BtrieveFileNotOpenException(string message)
            : base(message)
        {
        }
    }
    public class BtrieveKeyNotFoundException : CaldelixNetException
    {
        public BtrieveKeyNotFoundException(string message)
            : base(message)
        {
        }
    }
    public class BtrieveDuplicateKeyValueException : CaldelixNetException
    {
        public BtrieveDuplicateKeyValueException(string message)
            : base(message)
        {
        }
    }
    public class BtrieveInvalideKeyNumberException : CaldelixNetException
    {
        public BtrieveInvalideKeyNumberException(string message)
            : base(message)
        {
        }
    }
    public class BtrieveDifferentKeyNumberException : CaldelixNetException
    {
        public BtrieveDifferentKeyNumberException(string message)
            : base(message)
        {
        }
    }
    public class BtrieveInvalidPositioningException : CaldelixNetException
    {
        public BtrieveInvalidPositioningException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveEOFException : CaldelixNetException
    {
        public BtrieveEOFException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveModifKeyValueErrorException : CaldelixNetException
    {
        public BtrieveModifKeyValueErrorException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveInvalideFileNameException : CaldelixNetException
    {
        public BtrieveInvalideFileNameException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveFileNotFoundException : CaldelixNetException
    {
        public BtrieveFileNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class BtrieveDataBufferLengthException : CaldelixNetException
    {
        public BtrieveDataBufferLengthException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Its name is not tied to Btrieve, unlike the others, but it shares the same base, so handlers
    /// that catch CaldelixNetException also receive it.
    /// </summary>
    public class PatientAddException : CaldelixNetException
    {
        public PatientAddException(string message)
            : base(message)
        {
        }
    }
}
