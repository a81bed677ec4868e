/*
 * Fills a FormJoinViewData with the navigation and target-type details of a join source and
 * returns the properties that can be joined from the target type. GetJoinProperties checks the
 * source's runtime type and hands it to one of three private builders. Each builder resolves a
 * target Type (and sometimes a stereotype), writes names, the read-only flag, the localization key
 * and the semantic name into the view data, then fetches candidate properties through a
 * GetAvailableFormJoinProperties overload. Every overload ends in the base GetAvailableProperties
 * call with the element context stored by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormProperties
{
    /// <summary>
    /// <see cref="FormPropertyCollectorBase"/>
    /// </summary>
    public class FormJoinPropertyCollector : FormPropertyCollectorBase
    {
        /// <param name="elementContext"><cref cref="IElement"></cref></param>
        public FormJoinPropertyCollector(RiaSession session, IElement elementContext)
            : base(session, true)
        {
            this._elementContext = elementContext;
        }

        /// <summary>Checks what kind of source object have been given, depending on that it creates different answers for the LOV filter.</summary>
        /// <param name="resultViewData"><cref cref="FormJoinViewData"></cref></param>
        /// <param name="sourceEntity">Property source property</param>
        /// <returns><see cref="FormInputPropertyViewData"/></returns>
        public IEnumerable<object> GetJoinProperties(FormJoinViewData resultViewData, object sourceEntity)
        {
            // The checks run in order and the first match wins; a source that matches none of the
            // three types falls through to an empty list, and resultViewData is then left
            // untouched.
            if (sourceEntity is IPropertyType propertyType)
            {
                return this.GetJoinPropertyTypeProperties(resultViewData, propertyType);
            }

            if (sourceEntity is PropertyInfo propertyInfo)
            {
                return this.GetJoinPropertyInfoProperties(resultViewData, propertyInfo);
            }

            if (sourceEntity is PropertyInfoWrapper infoWrapper)
            {
                return this.GetJoinPropertyWrapperProperties(resultViewData, infoWrapper);
            }

            return new List<object>();
        }

        private IEnumerable<object> GetJoinPropertyInfoProperties(FormJoinViewData resultViewData, PropertyInfo entityPropertyInfo)
        {
            // Reference properties are always ignored for a plain PropertyInfo source, because
            // true is passed; the Type overload returns an empty list when the property type is
            // not a known entity or entity wrapper type.
            IEnumerable<object> properties = this.GetAvailableFormJoinProperties(entityPropertyInfo.PropertyType, true);
            string fullName = entityPropertyInfo.PropertyType.FullName;

            resultViewData.NavigationProperty = entityPropertyInfo.Name;
            resultViewData.IsReadOnly = MemberInfoHelper.IsReadOnlyProperty(entityPropertyInfo);
            // Takes the text after the last dot, so "A.B.Order" gives "Order"; a name without a
            // dot gives LastIndexOf -1, start index 0, and the whole name.
            resultViewData.TargetElementName = fullName.Substring(fullName.LastIndexOf('.') + 1);
            resultViewData.TargetElementFullName = fullName;
            resultViewData.LocalizationKey = entityPropertyInfo.ToLocalizationKey();

            // The semantic-name attribute is read from the registered type found by full name, not
            // from the raw property type; an unregistered type falls back to the short name.
            if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullName, out Type type))
            {
                var semanticEntityNameAttribute = SemanticEntityNameAttribute.GetFromType(type);
                resultViewData.TargetElementSemanticName = semanticEntityNameAttribute != null ? semanticEntityNameAttribute.SemanticEntityName : resultViewData.TargetElementName;
            }
            else
            {
                resultViewData.TargetElementSemanticName = resultViewData.TargetElementName;
            }

            return properties.ToList();
        }

        private IEnumerable<object> GetJoinPropertyWrapperProperties(FormJoinViewData resultViewData, PropertyInfoWrapper propertyInfoWrapper)
        {
            if (propertyInfoWrapper == null)
            {
                return new List<object>();
            }

            Type type;
            // Starts empty so that every branch below has a result even when it finds no candidate
            // properties.
            var properties = new List<object>() as IEnumerable<object>;

            // Branch order matters: a wrapping type that also has a stereotype uses the
            // stereotype-aware lookup and marks the view data, a wrapping type without one uses
            // the PropertyInfo overload, and only a missing wrapping type falls through to
            // attribute-based resolution.
            if (propertyInfoWrapper.WrappingType != null && propertyInfoWrapper.WrappingTypeStereoType != null)
            {
                type = propertyInfoWrapper.WrappingType;

                // Collections are processed by negating the flag: ProcessJoinCollections true
                // means reference properties are not ignored.
                properties = this.GetAvailableFormJoinProperties(propertyInfoWrapper.WrappingTypeStereoType, type, !propertyInfoWrapper.ProcessJoinCollections);
                resultViewData.HasWrappingStereoType = true;
            }
            else if (propertyInfoWrapper.WrappingType != null)
            {
                type = propertyInfoWrapper.WrappingType;

                // This overload only null-checks PropertyInfo and does not use it further; a null
                // PropertyInfo yields an empty list.
                properties = this.GetAvailableFormJoinProperties(propertyInfoWrapper.PropertyInfo, type, !propertyInfoWrapper.ProcessJoinCollections);
            }
            else
            {
                var subsetsAttribute = propertyInfoWrapper.PropertyInfo.GetSubsetsAttribute();

                if (subsetsAttribute != null)
                {
                    // A subsets attribute with a SubTypeName resolves the target through
                    // TypeHelper; without one, the declared property type is used.
                    type = !string.IsNullOrEmpty(subsetsAttribute.SubTypeName)
                               ? TypeHelper.GetElementType(subsetsAttribute.SubTypeName)
                               : propertyInfoWrapper.PropertyInfo.PropertyType;

                    properties = this.GetAvailableFormJoinProperties(type, !propertyInfoWrapper.ProcessJoinCollections);
                }
                else
                {
                    DomainElementPropertyAttribute elementPropertyAttribute =
                        propertyInfoWrapper.PropertyInfo.GetCustomAttributes(typeof(DomainElementPropertyAttribute), false).FirstOrDefault()
                        as DomainElementPropertyAttribute;

                    // The attribute's SubTypeName is used only when a ReferenceType is also set;
                    // otherwise the declared property type is the target.
                    type = elementPropertyAttribute != null && elementPropertyAttribute.ReferenceType != null && !string.IsNullOrEmpty(elementPropertyAttribute.SubTypeName)
                               ? TypeHelper.GetElementType(elementPropertyAttribute.SubTypeName)
                               : propertyInfoWrapper.PropertyInfo.PropertyType;

                    properties = this.GetAvailableFormJoinProperties(type, !propertyInfoWrapper.ProcessJoinCollections);
                }
            }

            resultViewData.TargetElementFullName = type.FullName;
            resultViewData.LocalizationKey = propertyInfoWrapper.PropertyInfo.ToLocalizationKey();

            string fullName = type.FullName;

            resultViewData.NavigationProperty = propertyInfoWrapper.PropertyInfo.Name;
            resultViewData.IsReadOnly = MemberInfoHelper.IsReadOnlyProperty(propertyInfoWrapper.PropertyInfo);
            resultViewData.TargetElementName = fullName.Substring(fullName.LastIndexOf('.') + 1);
            resultViewData.IsSubsetsProperty = propertyInfoWrapper.IsSubsets;
            resultViewData.IsElementProperty = propertyInfoWrapper.IsElement;

            var semanticEntityNameAttribute = SemanticEntityNameAttribute.GetFromType(type);
            // Precedence for the semantic name is the wrapping stereotype's name, then the
            // attribute on the resolved type, then the short type name.
            resultViewData.TargetElementSemanticName = propertyInfoWrapper.WrappingTypeStereoType != null ? propertyInfoWrapper.WrappingTypeStereoType.Name :
                semanticEntityNameAttribute != null ? semanticEntityNameAttribute.SemanticEntityName : resultViewData.TargetElementName;
            return properties;
        }

        private IEnumerable<object> GetJoinPropertyTypeProperties(FormJoinViewData resultViewData, IPropertyType propertyTypeInfo)
        {
            // GetContextType falls back to IElement when the accepted stereotype is null or
            // unmapped, so type is never null here.
            var type = this.GetContextType(propertyTypeInfo.AcceptedStereoType);
            IEnumerable<object> properties = this.GetAvailableFormJoinProperties(propertyTypeInfo.AcceptedStereoType, type, true);
            string fullName = type.FullName;

            resultViewData.NavigationProperty = propertyTypeInfo.Name;
            // A property type source is always treated as writable, and no localization key is
            // produced for it, unlike the two PropertyInfo-based builders.
            resultViewData.IsReadOnly = false;
            resultViewData.TargetElementName = fullName.Substring(fullName.LastIndexOf('.') + 1);
            resultViewData.TargetElementFullName = fullName;
            resultViewData.LocalizationKey = null;
            resultViewData.PropertyDescription = propertyTypeInfo.Description;

            var semanticEntityNameAttribute = SemanticEntityNameAttribute.GetFromType(type);
            resultViewData.TargetElementSemanticName = semanticEntityNameAttribute != null ? semanticEntityNameAttribute.SemanticEntityName : resultViewData.TargetElementName;

            return properties;
        }

        /// <summary>
        /// Only this overload passes a stereotype to GetAvailableProperties; the other two pass
        /// null, so the lookup relies on the Type alone.
        /// </summary>
        internal IEnumerable<object> GetAvailableFormJoinProperties(IStereoType contextStereoType, Type contextType, bool ignoreReferenceProperties)
        {
            return this.GetAvailableProperties(this._elementContext, contextStereoType, contextType, ignoreReferenceProperties);
        }

        private IEnumerable<object> GetAvailableFormJoinProperties(PropertyInfo entity, Type contextType, bool ignoreReferenceProperties)
        {
            if (entity == null || contextType == null)
            {
                return new List<object>();
            }
            else
            {
                return this.GetAvailableProperties(this._elementContext, null, contextType, ignoreReferenceProperties);
            }
        }

        private IEnumerable<object> GetAvailableFormJoinProperties(Type entityType, bool ignoreReferenceProperties)
        {
            if (entityType == null)
            {
                return new List<object>();
            }

            // The incoming type is swapped for the registered entity or wrapper type with the same
            // full name; unknown types produce an empty list, not an error.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityType.FullName, out Type contextType))
            {
                return new List<object>();
            }

            return this.GetAvailableProperties(this._elementContext, null, contextType, ignoreReferenceProperties);
        }

        internal Type GetContextType(IStereoType contextStereoType)
        {
            // The stereotype's Objectif type name is looked up among known entity and wrapper
            // types; a null stereotype or failed lookup both give typeof(IElement).
            if (contextStereoType == null ||
                !EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextStereoType.GetObjectifType(), out Type type))
            {
                return typeof(IElement);
            }

            return type;
        }

        /// <summary>
        /// Set once in the constructor and passed to every GetAvailableProperties call, so all
        /// lookups from one collector share the same element context.
        /// </summary>
        private readonly IElement _elementContext;
    }
}
