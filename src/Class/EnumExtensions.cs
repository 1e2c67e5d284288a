using System;
using System.ComponentModel;
using System.Reflection;

namespace EvviZo.Class
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the member's Description text (a LocalizedDescription reads its resource at this
        /// call), or the member's name when it has none. A value with no member gives its number.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
