/*
 * Supplies filtered arrays of PropertyTypeType values, for example as binding item sources. The
 * enum values are read once into a static array. Each call filters that array with extension
 * predicates and returns a new PropertyTypeType[] typed as Array.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.DataProviders
{
    public class PropertyTypeTypeEnumDataProvider
    {
        private static readonly Array PropertyTypeTypeValues = Enum.GetValues(typeof(PropertyTypeType));

        public Array GetNonReferenceProperties()
        {
            // A value is kept only when IsNotReferenceProperty holds and both IsCodeOrComProperty
            // and IsHiddenProperty are false.
            return PropertyTypeTypeValues
                    .Cast<PropertyTypeType>()
                    .Where(ptt => ptt.IsNotReferenceProperty() && !ptt.IsCodeOrComProperty() && !ptt.IsHiddenProperty())
                    .ToArray();
        }

        public Array GetReferenceProperties()
        {
            return PropertyTypeTypeValues
                .Cast<PropertyTypeType>()
                .Where(ptt => ptt.IsReferenceProperty())
                .ToArray();
        }

        /// <summary>
        /// The only filter is IsNotInverseReferenceProperty, so this list is exactly the values
        /// that extension accepts.
        /// </summary>
        public Array GetReferenceNonInverseProperties()
        {
            return PropertyTypeTypeValues
                .Cast<PropertyTypeType>()
                .Where(ptt => ptt.IsNotInverseReferenceProperty())
                .ToArray();
        }
    }
}
