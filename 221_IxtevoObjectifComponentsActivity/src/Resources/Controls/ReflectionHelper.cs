namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Helper class for reflection access
    /// </summary>
    internal static class ReflectionHelper
    {
        /// <summary>
        /// Gets the FieldInfo specified by type and fieldName parameter.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="fieldName">Name of the field.</param>
        private static FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            // Walks up the base types because GetField with NonPublic does not return private
            // fields declared on a base class. Returns null when no type in the chain has the
            // field.
            FieldInfo field = null;
            do
            {
                field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                type = type.BaseType;
            } while (field == null && type != null);

            return field;
        }

        /// <summary>
        /// Gets the field value from the object by field name.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>The value of the field.</returns>
        /// <exception cref="System.ArgumentNullException">obj</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">fieldName</exception>
        public static object GetFieldValue(this object obj, string fieldName)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var type = obj.GetType();

            var field = GetFieldInfo(type, fieldName);

            if (field == null)
            {
                // Fails loudly when the field name no longer exists, e.g. after a change to the
                // base library, instead of returning null.
                throw new ArgumentOutOfRangeException(
                    "fieldName", string.Format("Couldn't find field {0} in type {1}", fieldName, type.FullName));
            }

            return field.GetValue(obj);
        }

        /// <summary>
        /// Sets the field value of the object by field name.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="val">The value.</param>
        /// <exception cref="System.ArgumentNullException">obj</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">fieldName</exception>
        public static void SetFieldValue(this object obj, string fieldName, object val)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var type = obj.GetType();

            var field = GetFieldInfo(type, fieldName);

            if (field == null)
            {
                throw new ArgumentOutOfRangeException(
                    "fieldName", string.Format("Couldn't find field {0} in type {1}", fieldName, type.FullName));
            }

            // The value must be assignable to the field type; otherwise FieldInfo.SetValue throws
            // ArgumentException.
            field.SetValue(obj, val);
        }
    }
}
