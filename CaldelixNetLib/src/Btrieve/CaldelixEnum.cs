using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldelixNetLib.Btrieve
{
    /// <summary>
    /// List of btrieve errors
    /// </summary>
    public enum CaldelixErrorEnum
    {

        /// <summary>
        /// Engine status codes returned by the calls; values 0 to 107 are engine codes and the
        /// wrapper also returns some of them for its own checks.
        /// </summary>
        NO_ERROR = 0,
        /// <summary>
        /// Also returned by the wrapper itself when marshalling into the data buffer fails.
        /// </summary>
        ERROR_BUFFER_INIT = 1,                 /* Data buffer length less than 4. */
        ERROR_IO = 2,                          /* Error occurred while reading or writing the file. */
        FILE_NOT_OPEN = 3,                     /* The file has not been opened. */
        KEY_NOT_FOUND = 4,                     /* No record found for the operation or key value. */
        DUPLICATE_KEY_VALUE = 5,               /* A non-duplicatable key field contained 
                                                * duplicate key values on insert. */
        INVALID_KEY_NUMBER = 6,                /* Invalid key number. */
        DIFFERENT_KEY_NUMBER = 7,              /* Open attempted with a different key number 
                                                * than the one assigned to this file handle. */
        INVALID_POSITIONING = 8,               /* Invalid positioning. A previous operation 
                                                * terminated with one of these errors, which invalidated the position. */
        END_OF_FILE = 9,                       /* Error occurred: beginning or end of file. */
        MODIF_KEY_VALUE_ERROR = 10,            /* Attempt to change a key value from to *. */
        INVALID_FILE_NAME = 11,                /* Invalid file name. */
        FILE_NOT_FOUND = 12,                   /* The file could not be found. */
        EXTENDED_FILE_ERROR = 13,              /* A extended file error occurred. */
        PREIMAGE_OPEN_ERROR = 14,              /* Permission denied due to an extended operating 
                                                * system error. The pre-image file or data file could not be opened. */
        PREIMAGE_IO_ERROR = 15,                /* Error occurred while writing to the pre-image file. */
        EXPANSION_ERROR = 16,                  /* expansion dynamic memory error occurred. */
        CLOSE_ERROR = 17,                      /* Error occurred while closing the file. */
        DISKFULL = 18,                         /* Insert or delete failed because the disk is full. */
        UNRECOVERABLE_ERROR = 19,              /* Unrecoverable error. Unable to rollback transaction. */
        RECORD_MANAGER_INACTIVE = 20,          /* The record management system is inactive. Rebuild the file.*/
        KEYBUFFER_TOO_SHORT = 21,              /* The keybuffer length was less than the defined key length. */
        DATA_BUFFER_LENGTH = 22,               /* The data buffer length was less than 4. */
        POSITIONBLOCK_LENGTH = 23,             /* Position block length is less than 128.(All files must have 
                                                * a 128-byte buffer for internal BTRIEVE file information.) */
        PAGE_SIZE_ERROR = 24,                  /* Page size specified in the file specification is less than 512 or greater than 4096. */
        CREATE_IO_ERROR = 25,                  /* create an I/O error occurred while writing to disk. */
        NUMBER_OF_KEYS = 26,                   /* Error with number of keys defined. The number of keys must be greater 
                                                * than 0 and less than 25. */
        INVALID_KEY_POSITION = 27,             /* The position of a key segment (specified in the Key Number field) 
                                                * exceeds the maximum record length. */
        INVALID_RECORD_LENGTH = 28,            /* incorrect record length specified. The record length must be 
                                                * between 4 bytes and 16 megabytes. */
        INVALID_KEYLENGTH = 29,                /* The length specified in at least one key segment is 
                                                * less than 1 or greater than 255. */
        NOT_A_BTRIEVE_FILE = 30,               /* (Windows only) The file specified is not a Btrieve file. */
        FILE_ALREADY_EXTENDED = 31,            /* The MicroKernel file you are attempting to create already exists 
                                                * as an Extended file. A plain (non-extended) file with the same 
                                                * name cannot be created in the same directory.*/
        EXTEND_IO_ERROR = 32,                  /* An I/O error occurred while writing the file.*/
        INVALID_EXTENSION_NAME = 34,           /* (Windows only) The MicroKernel data file is not recognized as a file 
                                                * to be operated under Relational care.*/
        DIRECTORY_ERROR = 35,                  /* An error occurred while finding the path or creating the file 
                                                * with DDF naming convention mode.*/
        TRANSACTION_ERROR = 36,                /* An error occurred while preparing for transaction operations. 
                                                * The BTrieve.ini file may be corrupt.*/
        TRANSACTION_IS_ACTIVE = 37,            /* There is an active transaction. The transaction was likely created 
                                                * by another client, for example, when an application terminated when a 
                                                * transaction was active.*/
        TRANSACTION_FILE_IO_ERROR = 38,        /* An I /O error occurred while writing the transaction log file 
                                                * or a log buffer. This can be caused by trying to start a transaction on 
                                                * a read-only file system.*/
        END_TRANSACTION_ERROR = 39,            /* An error occurred while ending a transaction, 
                                                * where the End Transaction operation was specified.*/
        TRANSACTION_MAX_FILES = 40,            /* The maximum number of files that can be used in an 
                                                * exclusive transaction has been exceeded.*/
        OPERATION_NOT_ALLOWED = 41,            /* The operation attempted is not allowed in a transaction.*/
        INCOMPLETE_ACCEL_ACCESS = 42,          /* Because transactions are rolled back in reverse order, 
                                                * Btrieve expected to find an Open, End, or Abort operation and did not.*/
        INVALID_RECORD_ADDRESS = 43,           /* Access to one of the files was through handle 0 or a file in the list 
                                                * of files is duplicated. Verify that the file was opened through a valid 
                                                * operation. This error can also occur if a crash occurred when this file 
                                                * was part of a transaction.*/
        NULL_KEYPATH = 44,                     /* The key buffer is null, key number is not 255 and the operation code is 
                                                * a % GET operation. The % GET operations are BGETEQ, BGETGE, BGETGT, 
                                                * BGETHI, BGETLE, BGETLT, and BGETLOWER.*/
        INCONSISTENT_KEY_FLAGS = 45,           /* Contradictory key flags are specified. For example, specifying both sparse 
                                                * and modifiable, or specifying return-logical-as-zeros along with sparse.*/
        ACCESS_TO_FILE_DENIED = 46,            /* Attempted access to a file that has not been opened through 
                                                * an Open operation or out of context.*/
        MAXIMUM_OPEN_FILES = 47,               /* *Client-only* The client has the maximum number of files open.*/
        INVALID_ALT_SEQUENCE_DEF = 48,         /* A key buffer or a data buffer identifies an alternate collating 
                                                * sequence that Btrieve cannot recognize or find. The sequence may not 
                                                * have been defined (loaded) for this file, and may be an 
                                                * internationalization sequence.*/
        KEY_TYPE_ERROR = 49,                   /* The data type and checksum seeds are incompatible. The data type 
                                                * and checksum seeds need to be the same.*/
        OWNER_ALREADY_SET = 50,                /* The owner is already set.*/
        INVALID_OWNER = 51,                    /* The owner specified is not 1 to 8 bytes long or the 
                                                * specified owner buffer length is greater than 4096.*/
        ERROR_WRITING_CACHE = 52,              /* An error occurred while writing cached data to disk. 
                                                * Possibly the cache got corrupted.*/
        INVALID_INTERFACE = 53,                /* The application is requesting I/O services from a version of the 
                                                * MicroKernel that does not support that version of Btrieve.x call interface.*/
        VARIABLE_PAGE_ERROR = 54,              /* Variable page feature is no longer supported.*/ /* Variable page size when creating a file. 
                                                * Variable page feature is no longer supported. */
        AUTOINCREMENT_ERROR = 55,              /* An attempt was made to modify another Auto-Increment key field*/
        INCOMPLETE_INDEX = 56,                 /* Index is defined but incomplete or interrupted.*/
        EXPANED_MEM_ERROR = 57,                /* Client-only) There is not enough LIM4/EMS memory to load a file.*/
        COMPRESS_BUFFER_TOO_SHORT = 58,        /* The compression buffer is too small or the Pre-allocation Amount is 
                                                * too large. The buffer must be large enough to hold the length byte plus 
                                                * the key field.*/
        FILE_ALREADY_EXISTS = 59,              /* Create tried to pre-allocate space for an existing file.*/
        REJECT_COUNT_REACHED = 60,             /* The maximum number of deadlocks (specified during Btrieve 
                                                * initialization) has been reached without completing the transaction.*/
                                               /* Small buffer error while extracting records.*/
        SMALL_EX_GET_BUFFER_ERROR = 61,
        /* Invalid record extraction expression. 
         * An expression was built that cannot be processed by the MicroKernel. */
        INVALID_GET_EXPRESSION = 62,
        /* Invalid record insertion extraction expression. An extraction expression was 
         * included in a Btrieve Insert operation, but the extractor is not valid.*/
        INVALID_EXT_INSERT_BUFF = 63,
        OPTIMIZE_LIMIT_REACHED = 64,           /* The 90% Optimize Limit reached. The application had better 
                                                * run Rebuild or start again from scratch.*/
        /* Out of memory. A request for an extraction expression could not be 
         * satisfied because the client does not have enough memory.*/
        INVALID_EXTRACTOR = 65,
        RI_TOO_MANY_DATABASES = 66,            /* An Open Database function operation was attempted with a 
                                                * Database number that has already been used. */
        /* Referential integrity error. Retrieve the .RI file path 
                * from the pre-image file.*/
        RIDDF_CANNOT_OPEN = 67,
        RI_CASCADE_TOO_DEEP = 68,              /* A pre-determined level of operations called too 
                                                * many additional operations to complete a request.*/
        RI_CASCADE_ERROR = 69,                 /* A Begin Transaction function was in effect. 
                                                * The operation was not retried.*/
        RI_VIOLATION = 71,                     /* A referential integrity problem occurred, such as a 
                                                * problem writing the pre-image */
        RI_REFERENCED_FILE_CANNOT_OPEN = 72,   /* A file that is referenced for referential 
                                                * integrity cannot be opened.*/
        RI_OUT_OF_SYNC = 73,                   /* A referential integrity problem occurred.*/
        END_CHANGED_TO_ABORT = 74,             /* An End Transaction was converted to ABORT*/
        RI_CONFLICT = 76,                      /* A referential integrity conflict occurred.*/
        CANT_LOOP_IN_SERVER = 77,              /* Server-only error. A requester cannot participate as a 
                                                * requester and a server simultaneously. */
        DEAD_LOCK = 78,                        /* A deadlock was detected and this function was selected as 
                                                * the deadlock victim.*/
        PROGRAMMING_ERROR = 79,                /* A programming error occurred. Usually, a function was 
                                                * attempted that is incompatible with previously executed operations.*/
        CONFLICT = 80,                         /* A record or file conflict occurred.*/
        LOCKERROR = 81,                        /* A lock needed for this transaction could not be obtained.*/
        LOST_POSITION = 82,                    /* No current position (see function code 22, 
                                                * BGETPOSITION). Use of this function has invalidated a positioning.*/
        READ_OUTSIDE_TRANSACTION = 83,         /* An operation tried to access a file or record that 
                                                * was not locked because it does not belong to this transaction.*/
        RECORD_INUSE = 84,                     /* The desired record was locked previously and Btrieve was told 
                                                * to return without waiting for it, or record locking had been disabled.*/
        FILE_INUSE = 85,                       /* A file was locked previously and Btrieve was told to return 
                                                * without waiting for it, or file locking had been disabled.*/
        FILE_TABLE_FULL = 86,                  /* There is no room in the file table for any new users.*/
        NOHANDLES_AVAILABLE = 87,              /* (Operating systems other than Windows) No handles 
                                                * are available for any new users. Your most recent operation ended 
                                                * in two sequential conflicts.*/
        INCOMPATIBLE_MODE_ERROR = 88,          /* You tried to open a file in accelerated mode that was opened 
                                                * previously in exclusive mode.*/
        DEVICE_TABLE_FULL = 90,                /* The device table is full.*/
        SERVER_ERROR = 91,                     /* The server refuses service.*/
        TRANSACTION_TABLE_FULL = 92,           /* For NetWare and Windows NT (Windows NT only) 
                                                * all slots in the transaction table are in use. For other operating 
                                                * systems, the client does not have enough memory to begin a transaction.*/
        INCOMPATIBLE_LOCK_TYPE = 93,           /* You attempted to set bias to SHARED mode with outstanding locks. 
                                                * You will not be able to lock again.*/
        PERMISSION_ERROR = 94,                 /* Permission denied due to file protection or security.*/
        SESSION_NO_LONGER_VALID = 95,          /* You attempted to use a session handle from a terminated 
                                                * application, or an integer session is being asserted from a different client.*/
        COMMUNICATIONS_ERROR = 96,             /* (NetWare only) An error occurred trying to send a request to 
                                                * the server.*/
        DATA_MESSAGE_TOO_SMALL = 97,           /* Server-only error. The data message is too small for server use.*/
        INTERNAL_TRANSACTION_ERROR = 98,       /* Server-only error. An error occurred in transaction functions.*/
        NO_CACHE_BUFFERS_AVAIL = 100,          /* No space available for cache allocation.*/
        NO_OS_MEMORY_AVAIL = 101,              /* Not enough memory available for cache.*/
        NO_STACK_AVAIL = 102,                  /* Not enough stack space for procedure call.*/
        CHUNK_OFFSET_TOO_LONG = 103,           /* START OFFSET is not within the MicroKernel file, or the SIZE 
                                                * field value does not match the chunk length in the MicroKernel file.*/
        LOCALE_ERROR = 104,                    /* The requested locale was not found.*/
        CANNOT_CREATE_WITH_BAT = 105,          /* An attempt was made to include a Balanced Access Table (BAT) for a 
                                                * temporary file.*/
        CHUNK_CANNOT_GET_NEXT = 106,           /* Chunk functions are used on a key-only file.*/
        CHUNK_INCOMPATIBLE_FILE = 107,         /* A data chunk with the key&apos;s value was not found. The key&apos;s value is 
                                                * 10011&apos;b.*/
        NEXT_DATA_NOT_FOUND = 1001,
        ALREADY_INITIALIZE = 1016,
        /// <summary>
        /// Names under which the DAL versions test the same statuses.
        /// </summary>
        NoError = NO_ERROR, Success = NO_ERROR, SUCCESS = NO_ERROR, OP_OK = NO_ERROR, Ok = NO_ERROR, OK = NO_ERROR,
        NONE = NO_ERROR, CaldelixErrNone = NO_ERROR, B_OPERATION_SUCCEEDED = NO_ERROR,
        INVALID_BUFFER_INIT = ERROR_BUFFER_INIT, IO_ERROR = ERROR_IO,
        KeyNotFound = KEY_NOT_FOUND, KeyValueNotFound = KEY_NOT_FOUND, RecordNotFound = KEY_NOT_FOUND, NOT_FOUND = KEY_NOT_FOUND,
        KeyNotFoundForExtended = KEY_NOT_FOUND, AbsentKeyNumber = KEY_NOT_FOUND, KeyOrPositionIsInvalid = KEY_NOT_FOUND,
        INVALID_POSITION = INVALID_POSITIONING, EndOfFile = END_OF_FILE, EOF = END_OF_FILE, MODIFIABLE_KEY = MODIF_KEY_VALUE_ERROR,
        INVALID_POSITION_BLOCK = POSITIONBLOCK_LENGTH,
        FILE_ALREADY_OPEN = ALREADY_INITIALIZE, ServiceAlreadyInitialized = ALREADY_INITIALIZE
    }
    /// <summary>
    /// Constant of lock for BTRIEVE operations
    /// </summary>
    public static class CaldelixLock
    {
        /// <summary>
        /// Lock the current record only. The operation waits if another user has locked the record. 
        /// </summary>
        public const int SINGLE_RECORD_WAIT = 100;
        /// <summary>
        /// Lock the current record only. The operation does not wait if another user has locked the record. 
        /// </summary>
        public const int SINGLE_RECORD_NO_WAIT = 200;
        /// <summary>
        /// Lock the current record only. The operation waits if another user has locked the record. 
        /// multiple-record locking prevents deadlocks that occur when two or more users attempt to access 
        /// the same records simultaneously. 
        /// </summary>
        public const int MULTIPLE_RECORD_WAIT = 300;
        /// <summary>
        /// Lock the current record only. The operation does not wait if another user has locked the record. 
        /// multiple-record locking prevents deadlocks that occur when two or more users attempt to access 
        /// the same records simultaneously. 
        /// </summary>
        public const int MULTIPLE_RECORD_NO_WAIT = 400;
        /// <summary>
        /// Lock the page containing the record only. The operation does not wait if another user has locked the 
        /// page containing the record. 
        /// Windows IIS only (loads a key into the Cache buffer) 
        /// </summary>
        public const int PAGE_NO_WAIT = 500;
    }
    /// <summary>
    /// List of key flags
    /// </summary>
    [Flags]
    public enum CaldelixFlagKey : int
    {
        /// <summary>
        /// Key flags combine bitwise into one key definition.
        /// </summary>
        Duplicate = 0x0001,
        Modifiable = 0x0002,
        Binary = 0x0004,
        Nullable = 0x0008,
        Segmented = 0x0010,
        ALTCOLSEQ = 0x0020,
        Descending = 0x0040,
        Extended_Type = 0x0100
    }
    /// <summary>
    /// List of btrieve operation
    /// </summary>
    public enum CaldelixOperationEnum : int
    {
        /// <summary>
        /// Codes passed as the operation number of each engine call; lock biases from CaldelixLock may
        /// be added.
        /// </summary>
        BOPEN = 0, // Open
        BCLOSE = 1,// Close
        BINSERT = 2,// Insert
        BUPDATE = 3,// Update
        BDELETE = 4, // Delete
        BGETEQ = 5, // Get Equal
        BGETNXT = 6, // Get next
        BGETPREV = 7,// Get previous
        BGETGRT = 8,// Get greater than
        BGETGREQ = 9,// Get greater or equal
        BGETLES = 10,// Get less than
        BGETLESE = 11, // Get less than or equal
        BGETLW = 12, // Get lowest
        BGETHI = 13, // Get highest
        BCREATE = 14,// Create
        BSTAT = 15, // Stat - info about file
        BEXTEND = 16,// Extend
        BSDIR = 17, // Set Directory
        BGDIR = 18, // Get directory
        BBEGIN = 19, // Begin transaction
        BEND = 20, // End transaction
        BABORT = 21, // Abort transaction
        BGETPOS = 22, // Get the currently positioned record's physical addres
        /// <summary>
        /// Needs the 4-byte position from a preceding BGETPOS in the data buffer.
        /// </summary>
        BGETDRC = 23, // Get a direct record based on physical address
        BSTEPNEXT = 24, // Step to the next physical record
        BSTOP = 25, // Stop Btrieve engine (not Btrieve file)
        BVERS = 26, // Get Btrieve engine version information
        BUNLOCK = 27, // Unlock record or page
        BRESET = 28, // Reset client workstation
        BSETOWNER = 29, // Set the owner of a file or key
        BCLROWNER = 30, // Clear the owner of a file or key
        BCRTSUPIDX = 31,
        BDRPSUPIDX = 32,
        BSTEPFIRST = 33,
        BSTEPLAST = 34,
        BSTEPPREV = 35,
        BKEY50 = 50,
        /// <summary>
        /// Names under which the DAL versions call the same operations.
        /// </summary>
        Insert = BINSERT, INSERT = BINSERT, CaldelixOpInsert = BINSERT,
        Update = BUPDATE, CaldelixOpUpdate = BUPDATE, CaldelixPrvUpdCrnt = BUPDATE,
        Delete = BDELETE, delete = BDELETE, CaldelixOpDelete = BDELETE, B_DELETE = BDELETE,
        GetEqual = BGETEQ, Get = BGETEQ, getEqual = BGETEQ, GET_EQUAL = BGETEQ, B_GET_EQUAL = BGETEQ, CaldelixOpGetEqual = BGETEQ,
        CaldelixPrvGetEqual = BGETEQ, CaldelixOpGetFirstEqual = BGETEQ,
        GetNext = BGETNXT, GET_NEXT = BGETNXT, B_GET_NEXT = BGETNXT, CaldelixOpGetNext = BGETNXT,
        GetPrevious = BGETPREV,
        GetGreater = BGETGRT, getGreater = BGETGRT, OpGetGreater = BGETGRT, B_GET_GT = BGETGRT, CaldelixPrvGetGreater = BGETGRT,
        GetGreaterOrEqual = BGETGREQ, GetGreaterEqual = BGETGREQ, getGreaterOrEqual = BGETGREQ, OpGetGreaterOrEqual = BGETGREQ,
        GET_GREATER_OR_EQUAL = BGETGREQ, B_GET_GE = BGETGREQ, CaldelixOpGetGreaterOrEqual = BGETGREQ, CaldelixPrvGetGreaterOrEqual = BGETGREQ,
        getLess = BGETLES, GetLessEqual = BGETLESE,
        GetFirst = BGETLW, GetLast = BGETHI, OpGetLast = BGETHI, CaldelixOpGetLast = BGETHI,
        GetFileInfo = BSTAT, GetFileSpec = BSTAT,
        StepFirst = BSTEPFIRST, OpStepFirst = BSTEPFIRST, StepNext = BSTEPNEXT, OpStepNext = BSTEPNEXT,
        /// <summary>
        /// Reads the physical position of the current record (for SetKeySegment).
        /// </summary>
        ClearAllKeySegment = BGETPOS,
        /// <summary>
        /// Rereads the record at the position taken by ClearAllKeySegment on another key path.
        /// </summary>
        SetKeySegment = BGETDRC,
        CaldelixOpReleaseRecord = BUNLOCK,
    }
    /// <summary>
    /// List of open mode
    /// </summary>
    public enum CaldelixOpenModeEnum
    {
        /// <summary>
        /// 0 = Normal (Performs standard Btrieve operations)
        /// </summary>
        CALDELIX_OPEN_NORM = 0,
        /// <summary>
        /// -1 = Accelerated (Enables acceleration of GET operations)
        /// </summary>
        CALDELIX_OPEN_ACCEL = -1,
        /// <summary>
        /// -2 = Read-Only (Allows read only operations - may result in failure to open)
        /// </summary>
        CALDELIX_OPEN_READ = -2,
        /// <summary>
        /// -3 = Verify (Checks for data dictionary creator key, applications should never use this open mode)
        /// </summary>
        CALDELIX_OPEN_VERIFY = -3,
        /// <summary>
        /// -4 = Exclusive (Opens the file as complete owner of the file)
        /// </summary>
        CALDELIX_OPEN_EXCLUS = -4,
        /// <summary>
        /// These two values are not open modes passed to the engine alongside the negative ones
        /// above.
        /// </summary>
        BTRMODE_CREE = 0x1,     /* 1 = Creation de fichier. */
        BTRMODE_AFFICH = 0x2,   /* 2 = Affichage seul cad, pas verouillage en ecriture.*/
        Normal = CALDELIX_OPEN_NORM,
    }

}
