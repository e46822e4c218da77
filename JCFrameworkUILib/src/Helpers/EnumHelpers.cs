using System;
using System.ComponentModel;
using System.Reflection;

namespace JCFrameworkUILib.Helpers
{
    public class EnumHelpers
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of the enum member, or ToString when it has none.
        /// A non-enum struct throws ArgumentException at run time because the constraint only
        /// allows struct.
        /// </summary>
        public static string GetDescription<T>(T enumerationValue)
            where T : struct
        {
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }
    
            //Tries to find a DescriptionAttribute for a potential friendly name for the enum
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
    
                if (attrs != null && attrs.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }
}
