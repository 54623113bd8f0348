/*
 * Turns an enum value into display text: the Description attribute on the value's declared member
 * when one exists, otherwise the value's own ToString text.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Torritix.CommonFramework.ExtensionMethods
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumValue) {
            Type enumType = enumValue.GetType();

            if (!enumType.IsEnum) {
                throw new ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
            }

            // A value with no single declared name, such as a combined flags value, finds no
            // member here, so its ToString text is returned.
            MemberInfo[] memInfo = enumType.GetMember(enumValue.ToString());
            if (memInfo != null && memInfo.Length > 0) {
                object[] attribs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attribs != null && attribs.Length > 0) {
                    return ((DescriptionAttribute)attribs[0]).Description;
                }
            }

            return enumValue.ToString();
        }
    }
}
