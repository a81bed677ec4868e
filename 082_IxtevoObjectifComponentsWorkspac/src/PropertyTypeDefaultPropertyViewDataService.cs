/*
 * Translates between IProperty entities and PropertyTypeDefaultPropertyViewData, for properties
 * attached to an element and for properties that act as the default of a property type. Reads copy
 * the value slots and reference ids into the view data and take the owner from the element parent,
 * the property type or the supplied parent entity. Writes check the entity version and fill gaps
 * in the view data before copying values back and saving. A pair of private helpers changes a
 * property type's default across matching elements: element properties that already hold the new
 * value are deleted, and elements lacking the property are given the old value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class PropertyTypeDefaultPropertyViewDataService : EntityViewDataServiceBase<PropertyTypeDefaultPropertyViewData, IProperty>
    {
        /// <summary>
        /// Fills the view data from the entity. References to the property type, enum value and
        /// owner are stored as ids obtained from EntityService. Each is skipped when its reference
        /// is null, which leaves that view data field as it was. When sourceEntity is null, only
        /// the owner id can be set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PropertyTypeDefaultPropertyViewData resultViewData, object parentEntity, IProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (!ReferenceEquals(sourceEntity, null) && !ReferenceEquals(sourceEntity.PropertyType, null))
            {
                resultViewData.PropertyTypeId = EntityService.GetEntityId(session, sourceEntity.PropertyType);
            }
            if (!ReferenceEquals(sourceEntity, null))
            {
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;
                if (!ReferenceEquals(sourceEntity.ValueAsEnumValue, null))
                {
                    resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
                }
            }

            // Owner precedence: an element Parent wins, then the property type this property is
            // the default of. A non-null property with neither leaves OwnerEntityId untouched.
            // parentEntity is used only when there is no source entity at all.
            if (!ReferenceEquals(sourceEntity, null) && !ReferenceEquals(sourceEntity.Parent, null))
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
            }
            else if (!ReferenceEquals(sourceEntity, null) && !ReferenceEquals(sourceEntity.PropertyTypeWhereIAmDefault, null))
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PropertyTypeWhereIAmDefault);
            }
            else if (ReferenceEquals(sourceEntity, null))
            {
                if (!ReferenceEquals(parentEntity, null))
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        /// <summary>
        /// Writes the view data onto the entity. The view data object is itself modified along the
        /// way, because PropertyTypeId, ValueAsBool and ValueAsEnumValueId may be filled in before
        /// they are copied.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IProperty targetEntity, PropertyTypeDefaultPropertyViewData sourceViewData)
        {
            // If the entity's current version differs from the version carried by the view data,
            // nothing is changed and the write is refused. This guards against overwriting a
            // change saved since the view data was read.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // A default property sent without a property type id is given the id of the property
            // type it is the default for, so the lookup below has an id to resolve.
            if (sourceViewData.PropertyTypeId == null && !ReferenceEquals(targetEntity.PropertyTypeWhereIAmDefault, null))
            {
                sourceViewData.PropertyTypeId = EntityService.GetEntityId(session, targetEntity.PropertyTypeWhereIAmDefault);
            }

            targetEntity.PropertyType = EntityService.QueryEntity<IPropertyType>(session, sourceViewData.PropertyTypeId);

            // Must run before the value copies below, because it may fill ValueAsBool and
            // ValueAsEnumValueId on the view data. It does nothing for element properties.
            PreparePropertyTypeDefaultPropertyViewDataForUpdate(session, targetEntity, sourceViewData);

            targetEntity.ValueAsEnumValue = EntityService.QueryEntity<IEnumPropertyTypeValue>(session, sourceViewData.ValueAsEnumValueId);
            // All value slots are overwritten whatever the property type, so slots the client left
            // empty are written as empty.
            targetEntity.ValueAsString = sourceViewData.ValueAsString;
            targetEntity.ValueAsBool = sourceViewData.ValueAsBool;
            targetEntity.ValueAsLong = sourceViewData.ValueAsLong;
            targetEntity.ValueAsDouble = sourceViewData.ValueAsDouble;

            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Creates the entity for new view data under parentEntity. Under an element, the property
        /// joins that element's AllProperties. Under a property type, it becomes that type's
        /// default and is not added to any element. Any other parent type yields null.
        /// </summary>
        protected override IProperty CreateEntity(RiaSession session, object parentEntity)
        {
            IProperty newEntity = null;
            if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                newEntity = new IProperty();
                element.AddItemToAllProperties(newEntity);
            }
            else if (parentEntity is IPropertyType)
            {
                IPropertyType propertyType = (IPropertyType)parentEntity;
                newEntity = new IProperty();
                newEntity.PropertyTypeWhereIAmDefault = propertyType;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Changes a property type's default while leaving what elements show as it was. The value
        /// slot is chosen by the type's kind, and the method returns early when the value is
        /// unchanged; otherwise it hands three delegates to the overload below. Each old value is
        /// captured first, because the overload overwrites it on defaultProperty before the element
        /// delegate runs. Kinds not listed change nothing.
        /// </summary>
        private static void UpdatePropertyTypeDefaultValue(RiaSession session, IProperty defaultProperty, PropertyTypeDefaultPropertyViewData sourceViewData)
        {
            switch (defaultProperty.PropertyTypeWhereIAmDefault.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_TEXTPROPERTY:
                case PropertyTypeType.PTT_IMAGEPROPERTY:
                    {
                        // String kinds treat null, empty and whitespace-only as the same value, so
                        // going from null to an empty string is not a change.
                        if (defaultProperty.ValueAsString == sourceViewData.ValueAsString || (string.IsNullOrWhiteSpace(defaultProperty.ValueAsString) && string.IsNullOrWhiteSpace(sourceViewData.ValueAsString)))
                        {
                            return;
                        }

                        var oldStringDefaultValue = defaultProperty.ValueAsString;

                        UpdatePropertyTypeDefaultValue(
                            session,
                            defaultProperty,
                            property => property.ValueAsString == sourceViewData.ValueAsString,
                            property => property.ValueAsString = sourceViewData.ValueAsString,
                            element => element.SetPropertyValueAsString(session, defaultProperty.PropertyType.Name, oldStringDefaultValue, element.GetElementContext()));
                        break;
                    }

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    {
                        var newEnumValue = EntityService.QueryEntity<IEnumPropertyTypeValue>(session, sourceViewData.ValueAsEnumValueId);
                        // Entities are compared by reference after the new id has been resolved
                        // through the session.
                        if (defaultProperty.ValueAsEnumValue == newEnumValue)
                        {
                            return;
                        }

                        var oldEnumDefaultValue = defaultProperty.ValueAsEnumValue;

                        UpdatePropertyTypeDefaultValue(
                            session,
                            defaultProperty,
                            property => property.ValueAsEnumValue == newEnumValue,
                            property => property.ValueAsEnumValue = newEnumValue,
                            element => element.SetPropertyValueAsEnumValueId(session, defaultProperty.PropertyType.Name, oldEnumDefaultValue.Id.ToString(), element.GetElementContext()));
                        break;
                    }

                case PropertyTypeType.PTT_INTPROPERTY:
                    {
                        if (defaultProperty.ValueAsLong == sourceViewData.ValueAsLong)
                        {
                            return;
                        }

                        var oldLongDefaultValue = defaultProperty.ValueAsLong;
                        UpdatePropertyTypeDefaultValue(
                            session,
                            defaultProperty,
                            property => property.ValueAsLong == sourceViewData.ValueAsLong,
                            property => property.ValueAsLong = sourceViewData.ValueAsLong,
                            element => element.SetPropertyValueAsLong(session, defaultProperty.PropertyType.Name, oldLongDefaultValue, element.GetElementContext()));
                        break;
                    }

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    {
                        if (defaultProperty.ValueAsDouble == sourceViewData.ValueAsDouble)
                        {
                            return;
                        }

                        var oldDoubleDefaultValue = defaultProperty.ValueAsDouble;
                        UpdatePropertyTypeDefaultValue(
                            session,
                            defaultProperty,
                            property => property.ValueAsDouble == sourceViewData.ValueAsDouble,
                            property => property.ValueAsDouble = sourceViewData.ValueAsDouble,
                            element => element.SetPropertyValueAsDouble(session, defaultProperty.PropertyType.Name, oldDoubleDefaultValue, element.GetElementContext()));
                        break;
                    }

                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    {
                        if (defaultProperty.ValueAsBool == sourceViewData.ValueAsBool)
                        {
                            return;
                        }

                        var oldBoolDefaultValue = defaultProperty.ValueAsBool;
                        UpdatePropertyTypeDefaultValue(
                            session,
                            defaultProperty,
                            property => property.ValueAsBool == sourceViewData.ValueAsBool,
                            property => property.ValueAsBool = sourceViewData.ValueAsBool,
                            element => element.SetPropertyValueAsBool(session, defaultProperty.PropertyType.Name, oldBoolDefaultValue.Value, element.GetElementContext()));
                        break;
                    }
            }
        }

        /// <summary>
        /// Loads elements whose stereotype matches the property type's parent by
        /// HierarchicalSuperStereotypeId. Explicit properties that already hold the new value are
        /// deleted, the new default is stored, and the element delegate is then called on elements
        /// that had no property of this type. Example: the default goes from 5 to 7. An element
        /// with an explicit 7 loses that property, one with 3 keeps it, and one with none is given
        /// 5 by the delegate.
        /// </summary>
        private static void UpdatePropertyTypeDefaultValue(RiaSession session, IProperty defaultProperty, Func<IProperty, bool> isPropertyWithNewDefaultValuePredicate, Action<IProperty> setPropertyValueAction, Action<IElement> setElementPropertyValueAction)
        {
            // Inner join to the element's stereotype with a SQL LIKE on
            // HierarchicalSuperStereotypeId. Each result is unproxied through EntityService before
            // its properties are inspected.
            var parentStereotypes = session.GetNHibernateSession().CreateCriteria<IElement>("element")
                .CreateCriteria("element.StereoType", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(Restrictions.Like("HierarchicalSuperStereotypeId", defaultProperty.PropertyTypeWhereIAmDefault.Parent.HierarchicalSuperStereotypeId))
                .List<IElement>()
                .Select(element => EntityService.UnproxyEntity<IElement>(session, element))
                .ToList();

            // Materialized before any deletion, so this list reflects the elements as they were
            // loaded.
            var parentsWithoutSpecifiedProperty = parentStereotypes
                .Where(element => !element.AllProperties.Any(property => property.PropertyType == defaultProperty.PropertyType))
                .ToList();

            // On an element that matches, every property of this type is deleted, not only the one
            // satisfying the predicate.
            parentStereotypes
                .Where(element => element.AllProperties.Any(property => property.PropertyType == defaultProperty.PropertyType && isPropertyWithNewDefaultValuePredicate(property)))
                .ToList()
                .SelectMany(e => e.AllProperties)
                .Where(property => property.PropertyType == defaultProperty.PropertyType)
                .ForEach(session.Delete);

            // The default is changed and saved before the element delegate runs.
            setPropertyValueAction(defaultProperty);
            session.SaveOrUpdate(defaultProperty);

            parentsWithoutSpecifiedProperty.ForEach(setElementPropertyValueAction);
        }

        /// <summary>
        /// Fills missing values in the view data of a default property before CopyToEntity copies
        /// them. Element properties, which have no PropertyTypeWhereIAmDefault, return at once.
        /// </summary>
        private static void PreparePropertyTypeDefaultPropertyViewDataForUpdate(RiaSession session, IProperty targetEntity, PropertyTypeDefaultPropertyViewData sourceViewData)
        {
            if (ReferenceEquals(targetEntity.PropertyTypeWhereIAmDefault, null))
            {
                return;
            }

            switch (targetEntity.PropertyTypeWhereIAmDefault.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // A new boolean default with no value is stored as false, while an existing
                    // entity keeps a null sent by the client.
                    if (targetEntity.IsEntityTransient && !sourceViewData.ValueAsBool.HasValue)
                    {
                        sourceViewData.ValueAsBool = false;
                    }
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // A missing enum id is resolved by matching DefaultEnumPropertyValueName
                    // against the names of the enum type's values. The first match wins, and with
                    // no match the id stays null.
                    if (sourceViewData.ValueAsEnumValueId == null && targetEntity.PropertyTypeWhereIAmDefault is IEnumPropertyType)
                    {
                        var enumValue = targetEntity.PropertyTypeWhereIAmDefault
                                                    .GetEnumPropertyType(session).Values
                                                    .FirstOrDefault(v => v.Name == sourceViewData.DefaultEnumPropertyValueName);
                        if (enumValue != null)
                        {
                            sourceViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, enumValue);
                        }
                    }

                    break;
            }
        }
    }
}
