/*
 * Caches the client-side well-known types registered with .NET Remoting, keyed by their Type.
 * InitTypeCache walks the current registrations, throws a RemotingException if any entry's type
 * failed to resolve, and then stores the finished table in a static field.
 */
using System.Collections;
using System.Runtime.Remoting;
using PeltaTro.Extensions;

namespace PeltaTro.Sms
{
    public class RemotingHelper
    {
        private static IDictionary _wellKnownTypes = null;

        public static void InitTypeCache()
        {
            var localWellKnownTypes = new Hashtable();

            foreach (
                WellKnownClientTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
            {
                if (entry.ObjectType == null)
                {
                    throw new RemotingException(
                        "Un type configuré n'a pas pu être trouvé. " 
                        + "Vérifiez votre fichier de configuration!");
                }
                // Hashtable.Add throws ArgumentException if the same Type is registered twice,
                // which also aborts the rebuild.
                localWellKnownTypes.Add(entry.ObjectType, entry);
            }

            // The table is published only after every entry is added, so an exception partway
            // through leaves the previous cache in place.
            _wellKnownTypes = localWellKnownTypes;
        }
    }
}
