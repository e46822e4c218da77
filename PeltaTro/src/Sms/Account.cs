/*
 * Data holder pairing an account id and login with an integer Credit; it has no behaviour of its
 * own.
 */
using System.Data.SqlClient;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;

namespace PeltaTro.Sms
{
    public class Account
    {
        public int AccountId { get; set; }
        public string Login { get; set; }
        public int Credit { get; set; }
    }
}
