/*
 * Writes one edited query row back to its entity. Update loads the entity by the row's EntityId,
 * checks that it still exists, that it is writable, and that it is not an activity reference. It
 * then walks the query's own properties and sends each edited value to a setter chosen by the
 * property kind. Built-in and domain-element values are written by reflection and converted by
 * SetValue and GetParsedValue. Calculated properties go through their own setter. Properties with
 * a query access restriction other than ReadWrite, or with a related unit, are skipped. The entity
 * is saved at the end, and an automatic revision is registered for the underlying element.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    internal class RowUpdateService
    {
        /// <summary>
        /// The checks run in a fixed order before any value is written, so a failing check leaves
        /// the entity untouched.
        /// </summary>
        internal static void Update(RiaSession session, QueryInstance queryInstance, RowViewData rowViewData)
        {
            var rowEntity = session.QueryEntity(rowViewData.EntityId);
            if (rowEntity == null)
            {
                // A row whose entity can no longer be loaded is reported as deleted by another
                // user, not as a generic error.
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            var rowEntityId = session.GetEntityId(rowEntity);
            if (!rowEntityId.HasWriteAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Write,rowEntityId.ElementAccessKind);
            }

            // Activities of any kind other than ActivityKind.Activity cannot be edited through a
            // query row. The thrown text is a message key.
            if (rowEntity is Activity && (rowEntity as Activity).ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|QueryComponent_Exceptions_NoUpdateActivityReference");
            }

            // Only properties of the instance's own QueryType are updated. Properties belonging to
            // other query types in the instance are ignored.
            var relatedQueryProperties = queryInstance.QueryProperties.Where(qp => qp.QueryType == queryInstance.QueryType);

            foreach (var property in relatedQueryProperties)
            {
                object newValue;
                // Row values are keyed by the property's Uuid string, so a column the client did
                // not send is left unchanged.
                if (!rowViewData.Values.TryGetValue(property.Uuid.ToString(), out newValue))
                {
                    //object is not in the row
                    continue;
                }
                // A kind with no case here is skipped silently, and its value is dropped.
                switch (property.PropertyKind)
                {
                    case QueryPropertyKind.BUILD_IN_PROPERTY:
                        UpdateBuildInProperty(rowEntity, property, newValue);
                        break;
                    case QueryPropertyKind.USER_DEFINED_PROPERTY:
                        Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils.RowUpdateServiceHelper.UpdateUserDefinedProperty(session, rowEntity, property.Name, newValue, true);
                        break;
                    case QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
                        UpdateDomainElementProperty(rowEntity, property, newValue);
                        break;
                    case QueryPropertyKind.CALCULATED_PROPERTY:
                        UpdateCalculatedProperty(session, rowEntity, property, newValue);
                        break;
                }
            }

            //because of the usage of a query cache it is neccessary to save the instance explicitely
            session.SaveOrUpdate(rowEntity);
            //create revision on commit
            IElement revisionableEntity = rowEntity is IDomainEntityWrapper
                ? ((IDomainEntityWrapper)rowEntity).GetInstance() as IElement
                : rowEntity as IElement
            ;

            // When the row is a wrapper, the revision is created for the wrapped element, the
            // object the built-in properties actually changed.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, revisionableEntity, false, true);
        }

        private static void UpdateDomainElementProperty(object rowEntity, QueryProperty property, object newValue)
        {
            // The property is looked up on the row object itself, which is the wrapper when the
            // row is wrapped, unlike built-in properties.
            var propertyInfo = rowEntity.GetType().GetProperty(property.Name);
            var attribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            if (attribute != null && attribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
            {
                return;
            }
            if (IsNumberWithUnitType(propertyInfo))
            {
                return;
            }
            SetValue(rowEntity, propertyInfo, newValue);
        }

        private static void UpdateCalculatedProperty(RiaSession session, object rowEntity, QueryProperty property, object newValue)
        {
            // Looks up the calculated property by name among those the factory lists for the row's
            // runtime type, and takes the first match.
            var calculatedQueryProperty =
                CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(rowEntity.GetType())
                .FirstOrDefault(p => p.PropertyName == property.Name)
                ;

            // A missing or read-only calculated property, or one defined for a different context
            // type, is skipped without error.
            if (calculatedQueryProperty == null || calculatedQueryProperty.IsReadonly || !calculatedQueryProperty.ContextType.IsInstanceOfType(rowEntity))
            {
                return;
            }

            calculatedQueryProperty.SetPropertyValue(session, rowEntity, newValue);
        }

        /// <summary>
        /// Built-in properties of a wrapper row live on the wrapped element, so the wrapper is
        /// unwrapped first. A wrapper whose instance is gone counts as deleted.
        /// </summary>
        private static void UpdateBuildInProperty(object rowEntity, QueryProperty property, object newValue)
        {
            PropertyInfo propertyInfo;

            if (rowEntity is IDomainEntityWrapper)
            {
                var entity = ((IDomainEntityWrapper)rowEntity).GetInstance() as IElement;
                if (entity == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }
                propertyInfo = entity.GetType().GetProperty(property.Name);
                var attribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                if (attribute != null && attribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
                {
                    return;
                }
                if (propertyInfo != null && propertyInfo.CanWrite)
                {
                    if (IsNumberWithUnitType(propertyInfo))
                    {
                        return;
                    }
                    // This branch passes the raw value to GetParsedValue and bypasses SetValue.
                    // The byte[] skip and enum conversion therefore do not apply here.
                    propertyInfo.SetValue(entity, GetParsedValue(propertyInfo,newValue),null);
                }
            }
            else
            {
                // For a plain entity, a property name with no match on the type is ignored instead
                // of failing.
                propertyInfo = rowEntity.GetType().GetProperty(property.Name);
                if (propertyInfo == null)
                {
                    return;
                }
                var attribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                if (attribute != null && attribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
                {
                    return;
                }
                if (propertyInfo.CanWrite)
                {
                    if (IsNumberWithUnitType(propertyInfo))
                    {
                        return;
                    }
                    SetValue(rowEntity, propertyInfo, newValue);
                }
            }
        }

        /// <summary>
        /// Turns the incoming value into a string first, so every conversion below starts from
        /// text. A null value becomes an empty string.
        /// </summary>
        private static void SetValue(object rowEntity, PropertyInfo propertyInfo, object newValue)
        {
            if (propertyInfo != null && propertyInfo.CanWrite)
            {
                // Binary properties are never written from a row value.
                if (typeof(byte[]).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    //no support for updating binary data;
                    return;
                }
                string parameterString1 = (newValue == null) ? string.Empty : newValue.ToString();
                if (propertyInfo.PropertyType.IsEnum)
                {
                    // Enums arrive as their numeric value. For example, 2 becomes "2", is parsed
                    // to 2, and Enum.ToObject turns it into the member with that value.
                    var parameter1enum = Int32.Parse(parameterString1);
                    propertyInfo.SetValue(rowEntity, Enum.ToObject(propertyInfo.PropertyType, parameter1enum), null);
                }
                else
                {
                    // For a type that GetParsedValue does not convert, this assigns the string
                    // itself. A string property therefore receives newValue.ToString().
                    propertyInfo.SetValue(rowEntity, GetParsedValue(propertyInfo, parameterString1), null);
                }

            }
        }

        /// <summary>
        /// Parses the text form of the value for nullable bool, long, double and DateTime targets,
        /// with an empty string giving null. For example, "12" for a long? gives 12, and "" gives
        /// null.
        /// </summary>
        private static object GetParsedValue(PropertyInfo propertyInfo, object value)
        {
            var propertyType = propertyInfo.PropertyType;
            string stringValue = (value == null) ? string.Empty : value.ToString();

            if (typeof(Nullable<Boolean>).IsAssignableFrom(propertyType))
            {
                // Boolean.Parse accepts "True" or "False" in any letter case. Any other non-empty
                // text throws FormatException.
                return string.IsNullOrEmpty(stringValue) ? new Nullable<Boolean>() : new Nullable<Boolean>(Boolean.Parse(stringValue));
            }
            if (typeof(Nullable<Int64>).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? new Nullable<Int64>() : new Nullable<Int64>(Int64.Parse(stringValue));
            }
            if (typeof(Nullable<Double>).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? new Nullable<Double>() : new Nullable<Double>(Double.Parse(stringValue));
            }
            if (typeof(Nullable<DateTime>).IsAssignableFrom(propertyType))
            {
                // DateTime.Parse and Double.Parse use the current culture, so the accepted text
                // depends on the server's culture settings.
                return string.IsNullOrEmpty(stringValue) ? new Nullable<DateTime>() : new Nullable<DateTime>(DateTime.Parse(stringValue));
            }
            // Types that none of the checks match get the value exactly as passed in: a string
            // from SetValue, or the raw object from the wrapper branch.
            return value;
        }

        /// <summary>
        /// A property with a RelatedUnitAttribute carries a number tied to a unit, and every update
        /// path skips such properties.
        /// </summary>
        private static bool IsNumberWithUnitType(PropertyInfo propertyInfo)
        {
            return RelatedUnitAttribute.GetFromType(propertyInfo) != null;
        }
    }
}
