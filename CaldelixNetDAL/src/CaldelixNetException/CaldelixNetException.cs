using System;

namespace CaldelixNetDAL.CaldelixNetException
{
    /// <summary>
    /// Base of the DAL exceptions: one engine status or DAL failure, with its message.
    /// </summary>
    public class CaldelixNetException : Exception
    {
        public CaldelixNetException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// An entity could not be converted to its record.
    /// </summary>
    public class ConversionNetToCaldelixException : CaldelixNetException
    {
        public ConversionNetToCaldelixException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A DAL read or write failed.
    /// </summary>
    public class DALException : CaldelixNetException
    {
        public DALException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The DAL was used before its data folder was set.
    /// </summary>
    public class DALNotInitializeException : CaldelixNetException
    {
        public DALNotInitializeException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A DAL method was given a missing argument.
    /// </summary>
    public class DALArgumentException : CaldelixNetException
    {
        public DALArgumentException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The description of a data file could not be read.
    /// </summary>
    public class DALInfoFileBtrieveException : CaldelixNetException
    {
        public DALInfoFileBtrieveException(string message)
            : base(message)
        {
        }
    }
}
