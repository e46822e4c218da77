/*
 * Holds one process-wide, settable URI in a static property, initially null.
 */
using System;

namespace CybeNo
{
    public static class Configuration
    {
        public static Uri RecallUri { get; set; }
    }
}
