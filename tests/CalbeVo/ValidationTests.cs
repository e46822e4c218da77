/*
 * Checks the fluent Validate chain. Every rule added after Begin is evaluated, each failure is
 * listed in order with its argument name, and ErrorMessage joins the messages with
 * Environment.NewLine, or is null when none failed.
 */
using System;
using System.Linq;
using CalbeVo;
using Xunit;

namespace Tests.CalbeVoTests
{
    public class ValidationTests
    {
        /// <summary>
        /// The limit is 49 characters, so a name of 50 fails.
        /// </summary>
        private static Validation CheckSender(long idCyvelix, string name, string firstName)
        {
            // The chain MessageNetService runs on a sender before sending it to the SMS server.
            return Validate.Begin().IsStrictlyPositive(idCyvelix, "sender.IdCyvelix").IsNotEmpty(name, "sender.Name")
                .MaxLength(name, 49, "sender.Name").MaxLength(firstName, 49, "sender.FirstName").Check();
        }

        [Fact]
        public void A_valid_sender_gives_no_error()
        {
            // A null first name passes the MaxLength rule.
            var validation = CheckSender(3, "Martin", null);

            Assert.Empty(validation.Errors);
            Assert.Null(validation.ErrorMessage);
        }

        [Fact]
        public void Each_failed_rule_is_listed_and_joined_in_the_message()
        {
            // All three rules named below fail: 0 is not strictly positive, the name is empty, and
            // the first name has 50 characters. The empty name fails IsNotEmpty but passes
            // MaxLength, so "sender.Name" appears once.
            var validation = CheckSender(0, "", new string('x', 50));

            Assert.Equal(new[] { "sender.IdCyvelix", "sender.Name", "sender.FirstName" }, validation.Errors.Select(e => e.ArgumentName));
            Assert.Equal(
                "Le champ sender.IdCyvelix doit être strictement positif" + Environment.NewLine +
                "Le champ sender.Name ne peut pas être vide" + Environment.NewLine +
                "Le champ sender.FirstName contient un trop grand nombre de caractères",
                validation.ErrorMessage);
        }
    }
}
