/*
 * PersonBaseModel equality: two people with the same nonzero ExternalId are equal whatever their
 * names, while people with ExternalId 0 are compared field by field.
 */
using PeltaTro;
using Xunit;

namespace Tests.PeltaTro
{
    public class PersonBaseModelTests
    {
        private static PersonBaseModel Person(int externalId, string name) => new PersonBaseModel
        {
            ExternalId = externalId, Civility = "Mme", Name = name, FirstName = "Anne", PhoneNumber = "0600000000",
            Email = "anne@example.org", Adresse1 = "1 rue Haute", Adresse2 = "", CodePostal = "75001", Ville = "Paris",
        };

        [Fact]
        public void Equality_HoldsForTheSameIdOrTheSameFields_AndNotForAnotherPerson()
        {
            // Id 12 matches id 12 even though the names differ.
            Assert.True(Person(12, "DUPONT") == Person(12, "MARTIN"));
            Assert.True(Person(0, "DUPONT") == Person(0, "DUPONT"));
            Assert.True(Person(0, "DUPONT").Equals(Person(0, "DUPONT")));
            Assert.True(Person(12, "DUPONT") != Person(13, "MARTIN"));
            Assert.False(Person(0, "DUPONT").Equals(Person(0, "MARTIN")));
            // The set keeps a single entry for the two id-12 people, so their hash codes agree
            // with the equality.
            Assert.Single(new System.Collections.Generic.HashSet<PersonBaseModel> { Person(12, "DUPONT"), Person(12, "MARTIN") });
        }
    }
}
