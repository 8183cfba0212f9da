using System.ComponentModel;
using System.Reflection;

namespace Garsaza.Common.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// The text of the member's [Description]; a member without one gives its name.
        /// </summary>
        public static string ReadDescription<T>(T value)
        {
            var field = typeof(T).GetField(value.ToString());
            var description = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
            return description == null ? value.ToString() : description.Description;
        }
    }
}
