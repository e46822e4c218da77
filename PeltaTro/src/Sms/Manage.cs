/*
 * Declares an empty Manage class with no members or behaviour.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;

namespace PeltaTro.Sms
{
    public class Manage
    {
    }
}
