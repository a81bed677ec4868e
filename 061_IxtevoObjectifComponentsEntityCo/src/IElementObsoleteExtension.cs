using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions {
    /// <summary>
    /// Static class to provide extensions for IElement.
    /// </summary>
    public static class IElementObsoleteExtension {

        #region Property related public extension methods

        /// <summary>
        /// Finds a property by name in own or all property types of the stereotype hierarchy.
        /// </summary>
        /// <param name="propertyName">Name of the property to search for.</param>
        /// <returns>The first property having the specified name, otherwise <code>null</code>.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IProperty GetProperty ( this IElement element, string propertyName ) {
            // Own properties win over stereotype defaults, so a default is consulted only when the
            // element has no property whose type carries this name.
            IProperty result = element.AllProperties.FirstOrDefault( p => p.PropertyType.Name == propertyName );
            if ( result != null ) {
                return result;
            }

            // Retrieve property type from stereotype hierarchy and return defined default value.
            for ( IStereoType stereotype = element.StereoType; stereotype != null; stereotype = stereotype.SuperStereotype ) {
                // Walks from the element's own stereotype up through each super stereotype; the
                // nearest stereotype that declares the name decides, even if its default value is
                // null.
                IPropertyType type = stereotype.PropertyTypes.FirstOrDefault( t => t.Name == propertyName );
                if ( type != null ) {
                    result = type.DefaultValue;
                    break;
                }
            }

            // Null when neither the element nor any stereotype in the hierarchy knows the name, or
            // when the nearest declaring stereotype has no default value.
            return result;
        }

        /// <summary>
        /// Returns the value for a property as string. This value is <see cref="string.Empty"/> if no property is found or <code>null</code>.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <returns>Value of the specified property.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static string GetPropertyValueAsString ( this IElement element, string propertyName ) {
            // The property may be a stereotype default rather than one stored on the element, so
            // the text can come from the default value.
            IProperty property = element.GetProperty( propertyName );
            if ( property == null ) {
                return string.Empty;
            }

            // STRING, TABLE and FILE all keep their value in the string slot; any other type falls
            // through to its own typed slot below.
            if ( ( property.PropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY || property.PropertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY ||
                    property.PropertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY ) && property.ValueAsString != null ) {
                return property.ValueAsString;
            }

            if ( property.PropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && property.ValueAsReference != null ) {
                // A reference is rendered through the referenced element's own ToString, not
                // through a name property.
                return property.ValueAsReference.ToString();
            }

            if ( property.PropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY && property.ValueAsEnumValue != null ) {
                // Enum values are rendered by their name, not by any id.
                return property.ValueAsEnumValue.Name;
            }

            // INTEGER and PERMANENT_ID both read the long slot, so they format the same way.
            if ( property.PropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY && property.ValueAsLong != null ) {
                return property.ValueAsLong.ToString();
            }

            if ( property.PropertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY && property.ValueAsDouble != null ) {
                // ToString on the double uses the current culture, so the decimal separator
                // follows the machine settings.
                return property.ValueAsDouble.ToString();
            }

            if ( property.PropertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY && property.ValueAsBool != null ) {
                return property.ValueAsBool.ToString();
            }

            if ( property.PropertyType.Type == PropertyTypeType.PTT_AUTOINCREMENTPROPERTY && property.ValueAsLong != null ) {
                return property.ValueAsLong.ToString();
            }

            // Reached when the type is not one handled above or when its typed slot is null;
            // callers cannot tell these cases from an empty string value.
            return string.Empty;
        }

        /// <summary>
        /// Returns the value for a property as boolean. This value is <code>false</code>, if no property is found or <code>null</code>.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <returns>Value of the specified property.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static bool GetPropertyValueAsBool ( this IElement element, string propertyName ) {
            IProperty property = element.GetProperty( propertyName );
            // A missing property and a null value both give false, so false alone does not prove
            // the property exists.
            return property?.ValueAsBool ?? false;
        }

        /// <summary>
        /// Returns the value for a property as element (reference). This value is <code>null</code>, if no property was found.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <returns>Value of the specified property.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IElement GetPropertyValueAsReference ( this IElement element, string propertyName ) {
            IProperty property = element.GetProperty( propertyName );
            return property?.ValueAsReference;
        }

        /// <summary>
        /// Returns the value for a property as long. This value is <code>0</code>, if no property is found or <code>null</code>.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <returns>Value of the specified property.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static long GetPropertyValueAsLong ( this IElement element, string propertyName ) {
            // Unlike the other getters here, this one checks its arguments up front instead of
            // failing later inside the lookup.
            if ( element == null ) {
                throw new ArgumentNullException( nameof( element ) );
            }
            if ( propertyName == null ) {
                throw new ArgumentNullException( nameof( propertyName ) );
            }

            IProperty property = element.GetProperty( propertyName );
            // A missing property and a null value both give 0.
            return property?.ValueAsLong ?? 0;
        }

        /// <summary>
        /// Returns the value for a property as datetime. This value is <code>null</code>, if no property is found or <code>null</code>.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <returns>Value of the specified property.</returns>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static DateTime? GetPropertyValueAsDateTime ( this IElement element, string propertyName ) {
            IProperty property = element.GetProperty( propertyName );
            return property?.ValueAsDateTime;
        }

        /// <summary>
        /// Sets the value as string for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as string.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsString ( this IElement element, RiaSession session, string propertyName, string newValue ) {
            element.SetPropertyValue( session, propertyName, p => p.ValueAsString = newValue );
        }

        /// <summary>
        /// Sets the value as long for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as long.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsLong ( this IElement element, RiaSession session, string propertyName, long newValue ) {
            element.SetPropertyValue( session, propertyName, p => p.ValueAsLong = newValue );
        }

        /// <summary>
        /// Sets the value as double for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as double.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsDouble ( this IElement element, RiaSession session, string propertyName, double newValue ) {
            element.SetPropertyValue( session, propertyName, p => p.ValueAsDouble = newValue );
        }

        /// <summary>
        /// Sets the value as datetime for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as DateTime.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsDateTime ( this IElement element, RiaSession session, string propertyName, DateTime newValue ) {
            element.SetPropertyValue( session, propertyName, p => p.ValueAsDateTime = newValue );
        }

        /// <summary>
        /// Sets the value as enum for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as enum.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsEnumValue ( this IElement element, RiaSession session, string propertyName, string newValue ) {
            // The conversion from the enum value name is left to the property itself.
            element.SetPropertyValue( session, propertyName, p => IElementExtension.SetValueAsEnumValue( p, newValue ) );
        }

        /// <summary>
        /// Sets the value as enum for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValueId">New id of the property as enum.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsEnumValueId ( this IElement element, RiaSession session, string propertyName, string newValueId ) {
            element.SetPropertyValue( session, propertyName, p => IElementExtension.SetValueAsEnumValueId( p, newValueId ) );
        }

        /// <summary>
        /// Sets the value as bool for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="newValue">New value of the property as bool.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsBool ( this IElement element, RiaSession session, string propertyName, bool newValue ) {
            element.SetPropertyValue( session, propertyName, p => p.ValueAsBool = newValue );
        }

        /// <summary>
        /// Sets the value as enum for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="referencedElements">New value of the property as enum.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static void SetPropertyValueAsReferencesList ( this IElement element, RiaSession session, string propertyName,
                IEnumerable<IElement> referencedElements ) {
            element.SetPropertyValue( session, propertyName, p => IElementExtension.SetValueAsReferencesList( p, referencedElements ) );
        }

        /// <summary>
        /// Sets the value for the property with the specified name. If the property does not exist for the specified element, it is created.
        /// </summary>
        /// <param name="propertyName">Name of the property used to lookup the value.</param>
        /// <param name="setValueAction">The <see cref="Action{T}"/> that is applied to the property with the specified name.</param>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        private static void SetPropertyValue ( this IElement element, RiaSession session, string propertyName,
                Action<IProperty> setValueAction ) {
            // Only properties stored on the element are searched here, never stereotype defaults,
            // so setting a value for a name that exists only as a default creates a new property
            // on the element.
            IProperty element_property = element.AllProperties.FirstOrDefault( prop => prop.PropertyType.Name.Equals( propertyName ) )
                    ?? CreateProperty( session, element, propertyName );
            // The action runs after any new property has been passed to SaveOrUpdate, so the value
            // is set on an object the session already tracks.
            setValueAction( element_property );
        }

        /// <summary>
        /// Creates a new property with the specified property type name.
        /// </summary>
        /// <param name="propertyTypeName">The name of the property type to create the property for.</param>
        ///
        /// <returns>A new property.</returns>
        ///
        /// <exception cref="Exception">Thrown if the new property can't be created.</exception>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        private static IProperty CreateProperty ( RiaSession session, IElement element, string propertyName ) {
            IProperty newPropertyOnElement = element.CreateUserProperty( propertyName );
            if ( newPropertyOnElement == null ) {
                // The qualified technical name in the message tells which element the stereotype
                // lacked the property type on.
                throw new Exception( string.Format( @"Could not create new property '{0}' on element '{1}'.",
                                                    propertyName, element.GetQualifiedTechnicalName( "." ) ) );
            }
            // Registers the new property with the session so that it is persisted together with
            // the element.
            session.SaveOrUpdate( newPropertyOnElement );
            return newPropertyOnElement;
        }

        /// <summary>
        /// Creates a new property with the specified property type name.
        /// </summary>
        /// <param name="propertyTypeName">The name of the property type to create the property for.</param>
        ///
        /// <returns>A new property.</returns>
        ///
        /// <exception cref="Exception">Thrown if the new property can't be created.</exception>
        [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
        public static IProperty CreateUserProperty ( this IElement element, string propertyTypeName ) {
            // Only property types the stereotype can resolve by this name can be created; an
            // unknown name gives null instead of an exception.
            IPropertyType type = element.StereoType.GetPropertyTypeByName( propertyTypeName );
            if ( type == null ) {
                return null;
            }

            // The property is linked to its element through Parent only; it is not added to the
            // element's property collection here.
            return new IProperty {
                PropertyType = type,
                Parent = element
            };
        }

        #endregion Property related public methods


    }
}
