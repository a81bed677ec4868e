using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Use this if you have an enum used within a form where you dont want to show some enum code on the admin client e.g. for TimeInput (hh:mm:ss) or TimeSpan Inputs (in C# there is no placeholder for optional elements))
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DisabledEnumValueAttribute : Attribute
    {
        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="enumFieldInfo">The enum field info.</param>
        /// <returns>Returns the disabled enum value attribute, if the <paramref name="enumFieldInfo"/> has one, otherwise null.</returns>
        public static DisabledEnumValueAttribute GetAttribute(FieldInfo enumFieldInfo)
        {
            // Inherited attributes are included. If more than one is found, the first one returned
            // is used.
            var attributes = (DisabledEnumValueAttribute[])enumFieldInfo.GetCustomAttributes(typeof(DisabledEnumValueAttribute), true);
            if (attributes.Any()) return attributes.First();
            return null;
        }
    }
}
