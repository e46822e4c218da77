/*
 * Common base that gives each group an exact-type test and a group number read from its class
 * name.
 */
namespace PeltaTro.GroupeB2
{
    public class GroupeBase : IGroupeSV
    {

        public bool IsGroupeType<T>()
        {
            // Matches the exact type only, so a G2200_ListeDentsCCAM instance fails the test for
            // GroupeActeBase.
            return this.GetType() == typeof(T);
        }

        public ushort GetNumberGroupe()
        {
            ushort result = 0;
            // Takes characters 1 to 4 of the class name, so G3301_Compatibilite_Dent gives 3301; a
            // non-numeric slice gives 0.
            ushort.TryParse(this.GetType().Name.Substring(1, 4), out result);
            return result;
        }
    }

}
