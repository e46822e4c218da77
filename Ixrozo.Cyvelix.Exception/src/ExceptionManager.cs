/*
 * Hands a caught exception to the log manager for recording.
 */
using System;
using Ixrozo.Cyvelix.Diagnostic.Log;

namespace Ixrozo.Cyvelix.Exception
{
    ///<summary>
    ///主要用于处理框架级的错误
    ///</summary>
    public class ExceptionManager
    {
        public static void CatchException(System.Exception ex)
        {
            // The empty catch keeps any logging failure from reaching the caller.
            try
            {
                LogManage.LogException(ex);
            }
            catch { }
        }
    }
}
