using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    /// <summary>
    /// Provides extension methods for <see cref="PropertyTypeType"/>.
    /// </summary>
    public static class PropertyTypeTypeExtension
    {
        /// <summary>
        /// Determines whether the <paramref name="propertyTypeType"/> is a simple property (such as boolean, string or time).
        /// Simple propertys are the native DataTypes from .NET, e.g. numbers, bools and also more complex types such as DateTime.
        /// </summary>
        /// <param name="propertyTypeType">The extended object </param>
        /// <returns><c>true</c> if <paramref name="propertyTypeType"/> is a simple property; otherwise, <c>false</c>.</returns>
        public static bool IsSimpleProperty(this PropertyTypeType propertyTypeType)
        {
            // Only the listed values count as simple; any other value, including members added to
            // the enum later, falls through and is treated as not simple.
            switch (propertyTypeType)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                case PropertyTypeType.PTT_INTPROPERTY:
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                case PropertyTypeType.Time:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.Int64:
                case PropertyTypeType.PTT_GUIDPROPERTY:
                // Blob and Guid are grouped with the primitive types here, so callers treat them
                // as simple values rather than as references.
                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    return true;
            }

            // Enum, Relationship and Reference reach this line, so each value is classified by at
            // most one of the three methods.
            return false;
        }

        /// <summary>
        /// Determines whether the <paramref name="propertyTypeType"/> is an enum property.
        /// </summary>
        /// <param name="propertyTypeType">The extended object.</param>
        /// <returns>
        ///   <c>true</c> if <paramref name="propertyTypeType"/> is an enum property; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEnumProperty(this PropertyTypeType propertyTypeType)
        {
            return propertyTypeType == PropertyTypeType.PTT_ENUMPROPERTY;
        }

        /// <summary>
        /// Determines whether the <paramref name="propertyTypeType"/> is a reference property.
        /// </summary>
        /// <param name="propertyTypeType">The extended object.</param>
        /// <returns>
        ///   <c>true</c> if <paramref name="propertyTypeType"/> is a reference property; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsReferenceProperty(this PropertyTypeType propertyTypeType)
        {
            // Relationship and Reference are handled alike; callers cannot tell them apart through
            // this method.
            switch (propertyTypeType)
            {
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    return true;
            }

            return false;
        }
    }
}
