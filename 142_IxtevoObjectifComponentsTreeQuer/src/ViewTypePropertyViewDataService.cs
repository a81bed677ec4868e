/*
 * Turns tree query property metadata objects into view data for a view property. That view data
 * holds the name, attribute UUID and kind, CLR type name, type kind, accepted enum values,
 * key-field flag and localization key. User-defined properties take their name, description and
 * allowed values from the stored property type entity, and its id is exposed as well. Other
 * properties derive their type kind and enum names from their CLR type. GetAvailableViewProperties
 * supplies the objects this service converts, asking the tree grid service registered for the view
 * type's name for selectable properties. Any source that is not a TreeQueryProperty raises an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    /// <summary>
    /// The entity type parameter is object, and CopyFromEntity accepts only TreeQueryProperty
    /// sources.
    /// </summary>
    public class ViewTypePropertyViewDataService : EntityViewDataServiceBase<ViewTypePropertyViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ViewTypePropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var treeQueryProperty = sourceEntity as TreeQueryProperty;
            if (treeQueryProperty != null)
            {
                var property = treeQueryProperty;
                resultViewData.PropertyName = property.Name;
                resultViewData.AttributeUuid = property.ViewAttributeUuId;
                resultViewData.PropertyKind = property.ViewAttributeKind;
                resultViewData.PropertyType = property.PropertyType.FullName;

                var userDefinedProperty = property as TreeQueryElementUserDefinedProperty;
                if (userDefinedProperty != null)
                {
                    // The property type entity is queried by an EntityId built from the string
                    // form of PropertyTypeId. Its name then replaces the metadata name set above.
                    var propertyType = EntityService.QueryEntity<IPropertyType>(session, new EntityId(typeof(IPropertyType), userDefinedProperty.PropertyTypeId.ToString(), 0));
                    resultViewData.EntityId = EntityService.GetEntityId(session, propertyType);
                    resultViewData.PropertyName = propertyType.Name;
                    resultViewData.PropertyTypeKind = TreeQueryServices.Utils.TreeQueryPropertyTypeKindUtils.GetPropertyTypeKind(propertyType.Type, property.ByteArrayFormat).ToString();
                    resultViewData.PropertyDescription = propertyType.Description;

                    if (propertyType is IEnumPropertyType)
                    {
                        // Enum value names are sorted by their upper-invariant form, so ["beta",
                        // "Alpha"] becomes ["Alpha", "beta"].
                        resultViewData.AcceptedValues = ((IEnumPropertyType)propertyType).Values
                            .OrderBy(v => v.Name.ToUpperInvariant())
                            .Select(v => v.Name)
                            .ToList();
                    }
                    else
                        resultViewData.AcceptedValues = new List<string>();
                }
                else
                {
                    resultViewData.PropertyTypeKind = Utils.TreeQueryPropertyTypeKindUtils.GetPropertyTypeKind(property.PropertyType, property.ByteArrayFormat).ToString();
                    // Only the Enum kind takes its names from Enum.GetNames on the CLR type; every
                    // other kind gets an empty list.
                    if (resultViewData.PropertyTypeKind == TreeQueryPropertyTypeKind.Enum.ToString())
                        resultViewData.AcceptedValues = Enum.GetNames(property.PropertyType).ToList();
                    else
                        resultViewData.AcceptedValues = new List<string>();
                }

                string queryPropertyFullTypeName = null;

                bool isCalculated = false;
                // Domain element and column value properties get their declaring type name from
                // the view attribute. That is the target element of the attribute's path when it
                // has one, otherwise the view type's source entity type. With no view attribute,
                // the name stays null.
                if (property is TreeQueryDomainElementProperty || property is TreeQueryColumnValueProperty)
                {
                    var viewAttribute = property.ViewAttributeUuId.GetViewAttribute(session);

                    if (viewAttribute != null)
                    {
                        if (viewAttribute.ViewTypePath != null)
                        {
                            queryPropertyFullTypeName = viewAttribute.ViewTypePath.TargetElementFullName;
                        }
                        else
                        {
                            queryPropertyFullTypeName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(viewAttribute.ViewType, session);
                        }
                    }
                }
                else if (property is TreeQueryCustomProperty)
                {
                    var viewAttribute = property.ViewAttributeUuId.GetViewAttribute(session);
                    // Custom properties get a key of view type name, a pipe, then property name.
                    // For example, property Total on view type A.B.View gives "A.B.View|Total".
                    resultViewData.LocalizationKey = string.Format("{0}|{1}", viewAttribute.ViewType.FullyQualifiedName, property.Name);
                    isCalculated = true;
                }
                else if (property is TreeQueryCalculatedProperty)
                {
                    var calculatedProperty = ((TreeQueryCalculatedProperty) property);
                    // Calculated properties are keyed the same way but by declaring type, and they
                    // also report the full type name of their calculated query property.
                    resultViewData.LocalizationKey = string.Format(
                        "{0}|{1}",
                        calculatedProperty.DeclaringType.FullName,
                        property.Name);

                    resultViewData.CalculatedPropertyFullTypeName = calculatedProperty.CalculatedQueryPropertyFullTypeName;

                    isCalculated = true;
                }

                resultViewData.IsTableKeyProperty = property.IsPrimaryKeyField();

                // Only non-calculated properties build the key from metadata. They use the type
                // name found above, which may be null.
                if (!isCalculated)
                {
                    // if not calculated property metamodel 
                    resultViewData.LocalizationKey = property.ToLocalizationKey(queryPropertyFullTypeName);
                }
            }
            else
                throw new Exception("PropertyType - type is not supported.");
        }

        internal static IEnumerable<object> GetAvailableViewProperties(RiaSession session, ViewType viewType)
        {
            return GetAvailableViewProperties(session, viewType, null);
        }
        
        internal static IEnumerable<object> GetAvailableViewProperties(RiaSession session, ViewType viewType, ViewTypePath viewTypePath)
        {
            // Both the lookup and the type check must succeed. A missing service, or one that is
            // not a TreeGridServiceBase, yields an empty list rather than an error.
            if (TreeQueryServiceFactory.TryGetTreeQueryService(session, viewType.FullyQualifiedName, out var treeQueryService) &&
                treeQueryService is TreeGridServiceBase service)
            {
                // A null path asks for the properties at the view type root; otherwise the
                // overload that takes the path is called.
                return viewTypePath == null
                    ? service.GetSelectableViewProperties(session, viewType)
                    : service.GetSelectableViewProperties(session, viewType, viewTypePath);
            }

            return new List<object>();
        }
    }
}
