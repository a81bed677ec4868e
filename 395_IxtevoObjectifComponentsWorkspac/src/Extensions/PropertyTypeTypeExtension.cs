using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions
{
    /// <summary>
    /// Provides extenstion method for <see cref="PropertyTypeType"/>.
    /// </summary>
    public static class PropertyTypeTypeExtension
    {
        /// <summary>
        /// Checks the <see cref="PropertyTypeType"/> if it is a reference.
        /// </summary>
        /// <param name="value">Self.</param>
        /// <returns>True if reference, false if not.</returns>
        public static bool IsReferenceProperty(this PropertyTypeType value)
        {
            switch (value)
            {
                // Any kind not listed, including ones added to the enum later, counts as not a
                // reference.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks the <see cref="PropertyTypeType"/> if it is a reference that is not an inverse reference.
        /// </summary>
        /// <param name="value">Self.</param>
        /// <returns>True if non-inverse reference, false if not.</returns>
        public static bool IsNotInverseReferenceProperty(this PropertyTypeType value)
        {
            switch (value)
            {
                // The inverse reference is left out here, so it is a reference but not a
                // non-inverse one.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks the <see cref="PropertyTypeType"/> if it is NOT a reference.
        /// </summary>
        /// <param name="value">Self.</param>
        /// <returns>False if reference, true if not.</returns>
        public static bool IsNotReferenceProperty(this PropertyTypeType value)
        {
            // The exact complement of IsReferenceProperty, so the two stay in step when reference
            // kinds change.
            return !value.IsReferenceProperty();
        }

        /// <summary>
        /// Checks the <see cref="PropertyTypeType"/> if it is is a code or com property.
        /// </summary>
        /// <param name="value">Self.</param>
        /// <returns>True if code or com, false if not.</returns>
        public static bool IsCodeOrComProperty(this PropertyTypeType value)
        {
            switch (value)
            {
                case PropertyTypeType.PTT_CODEPROPERTY:
                case PropertyTypeType.PTT_COMPROPERTY:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks the <see cref="PropertyTypeType"/> if it is is a hidden property.
        /// </summary>
        /// <param name="value">Self.</param>
        /// <returns>True if hidden, false if not.</returns>
        public static bool IsHiddenProperty(this PropertyTypeType value)
        {
            switch (value)
            {
                case PropertyTypeType.PTT_HIDDENPROPERTY:
                    return true;
                default:
                    return false;
            }
        }
    }
}
