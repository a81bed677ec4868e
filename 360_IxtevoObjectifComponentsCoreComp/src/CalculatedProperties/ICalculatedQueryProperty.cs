using System;
using System.Collections.Generic;
using System.Collections;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaFilter;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties
{
    /// <summary>
    /// This interface provides possibility to define calculated properties that are used during queries.
    /// </summary>
    public interface ICalculatedQueryProperty
    {
        /// <summary>
        /// Returns context type for which property is calculated, can not be null.
        /// Example: The context is an IRequirement.
        /// So this method returns IRequirement type.
        /// </summary>
        Type ContextType { get; }


        /// <summary>
        /// Returns name of the calculated property.
        /// </summary>
        string PropertyName { get; }


        /// <summary>
        /// Returns actual type of the calculated property.
        /// Example: MacReachability property of IRequirement is a String.
        /// </summary>
        Type PropertyType { get; }


        /// <summary>
        /// Returns type handled (several different ones possible) by the property (if property has restricted target type like
        /// GenericReference or RelatedGenericEntity), null otherwise.
        /// Example : GenericReference property may relate many different targets, like IRequirements and Functions, so the related target type
        /// of GenericReference may be IRequirement or Function.
        /// </summary>
        Type GenericPropertyTargetType { get; }


        /// <summary>
        /// Returns kind of the calculated property.
        /// Example: Property is a System Property.
        /// </summary>
        PropertyTypeKind PropertyTypeKind { get; }


        /// <summary>
        /// Returns type of the related unit (null if none).
        /// Example: return IUnit for Priority property.
        /// </summary>
        Type RelatedUnitType { get; }


        /// <summary>
        /// Returns whether the property is read-only.
        /// </summary>
        bool IsReadonly { get; }


        /// <summary>
        /// Returns an integer-to-string map if the property is enum (null value must not be present in the result),
        /// or null otherwise.
        /// The client uses that return value to decode enum values.
        /// </summary>
        Dictionary<long, string> EnumValues { get; }


        /// <summary>
        /// True when values are read at a revision point. The overload taking revisionPointId then
        /// applies.
        /// </summary>
        bool IsRevisionContext { get; }


        /// <summary>
        /// Returns all property values and corresponding keys (identifiers).
        /// <para>
        /// <paramref name="mainQueryResult" /> contains property id and main query id (Id and GeneralId or maybe other ids in order to avoid
        /// the old context problem).
        /// Example: result.getSingle (new Hashtable { {"PropertyGeneralId", propertyId} }, "GeneralId, Id")
        /// </para>
        /// <para>
        /// Result is returned by filling <paramref name="propertyIdsByKey" />, <paramref name="propertyValuesByKey" /> and <paramref name="additionalObservedEntityIds"/>.
        /// </para>
        /// <para>
        /// <paramref name="propertyIdsByKey" /> contains a mapping from a key (id of element) to actual id of the property value
        /// if the property is settable (assigned property, not system property).
        /// Example: IRequirement.Priority returns a GenericEntityProperty id associated with the {IRequirement.Id, IRequirement.GeneralId} key.
        /// </para>
        /// <para>
        /// <paramref name="propertyValuesByKey" /> contains a mapping from a key (id of element) to the actual property value.
        /// Example: IRequirement.Priority returns a Double value associated with the {IRequirement.Id, IRequirement.GeneralId} key.
        /// </para>
        /// </summary>
        /// <param name="nhSession">NHibernate session</param>
        /// <param name="mainQueryResult">The main result as a hashtable, currently "Id"/"GeneralId" => id/generalId of the entity</param>
        /// <param name="idResultAlias">Alias of id used but the main query</param>
        /// <param name="hierarchicalOwnerIdResultAlias">Alias of hierarchical owner id used but the main query</param>
        /// <param name="ids">list of entity ids for which property value is requested, if only hierarchical ones are requested 
        /// and property is not hierarchically calculated, <paramref name="mainQueryResult" /> SQL query should return hierarchical owner ids</param>
        /// <param name="propertyIdsByKey">Mapping from the key of the entity to the id of the current property value.</param>
        /// <param name="propertyValuesByKey">Mapping from the key of the entity to the property value.</param>
        /// <param name="additionalObservedEntityIds">Collection of ids which are were used during the query in order to set the property. This ids will also be passed to IQueryableChangeService</param>
        void GetPropertyValuesByKey(
            ISession nhSession,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds);



        /// <summary>
        /// Returns all property values and corresponding keys (identifiers).
        /// <para>
        /// <paramref name="mainQueryResult" /> contains property id and main query id (Id and GeneralId or maybe other ids in order to avoid
        /// the old context problem).
        /// Example: result.getsingle (new hashtable { {"Propertygeneralid", propertyId} }, "generalid, id")
        /// </para>
        /// <para>
        /// Result is returned by filling <paramref name="propertyIdsByKey" />, <paramref name="propertyValuesByKey" />
        /// and <paramref name="additionalObservedEntityIds"/>.
        /// </para>
        /// <para>
        /// <paramref name="propertyIdsByKey" /> contains a mapping from a key (id of element) to actual id of the property value
        /// if the property is settable (assigned property, not system property).
        /// Example: ireqirement.priority returns a genericentityproperty id associated with the {ireqirement.id, ireqirement.generalid} key.
        /// </para>
        /// <para>
        /// <paramref name="propertyValuesByKey" /> contains a mapping from a key (id of element) to the actual property value.
        /// Example: ireqirement.priority returns a double value associated with the {ireqirement.id, ireqirement.generalid} key.
        /// </para>
        /// </summary>
        /// <param name="nhSession">NHibernate session</param>
        /// <param name="revisionPointId">Revision id</param>
        /// <param name="mainQueryResult">The main result as a hashtable, currently "Id"/"GeneralId" => id/generalId of the entity</param>
        /// <param name="idResultAlias">Alias of id used but the main query</param>
        /// <param name="hierarchicalOwnerIdResultAlias">Alias of hierarchical owner id used but the main query</param>
        /// <param name="ids">list of entity ids for which property value is requested, if only hierarchical ones are requested 
        /// and property is not hierarchically calculated, <paramref name="mainQueryResult" /> sql query should return hierarchical owner ids</param>
        /// <param name="propertyIdsByKey">Mapping from the key of the entity to the id of the current property value.</param>
        /// <param name="propertyValuesByKey">Mapping from the key of the entity to the property value.</param>
        /// <param name="additionalObservedEntityIds">Collection of ids which are were used during the query in order to set the property. This ids will also be passed to IQueryableChangeService</param>
        void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds);



        /// <summary>
        /// Sets value of the property if IsReadonly is false.
        /// If IsReadonly then method should silently do nothing.
        /// Example: Sets the value of requirement "Priority" property.
        /// </summary>
        void SetPropertyValue(
            RiaSession session,
            object entityOrWrapper,
            object value);


        /// <summary>
        /// Filters the main query according to a calculated property condition. Return null in order to indicate that the calculated condition was not taken into account.
        /// 
        /// Currently, condition can be ListCondition, BooleanCondition, ComparisonCondition or ComparisonConditionWithString and has the operators shown below
        /// </summary>
        /// 
        /// <para>
        /// Short reminder on the conditions/filtering mechanism:
        ///     - if you want to filter according to a calculated property, it will be wrapped in a condition(ListCondition, BooleanCondition, ComparisonCondition, ComparisonConditionWithString)
        ///     - conditions have an operator according which the filtering will occur. 
        ///         - Returning null means that the provider doesnt support filtering, and that the condition will instead be applied only after the entities were extracted from the query result.
        ///     - the value to compare favainst according to an operator is stored inside the condition (either in ComparisonCondition or in ComparisonConditionWithString)
        ///     - the actual query is formed in RestictionItemsFilterAnnotater.cs, by calling a series of Filter#GetWhereFilterFragment(...)(for each filter), those function are in charge of converting RIA filters & condition to SQL conditions. 
        ///         - There are numerous examples of Filter#GetWhereFilterFragment(...), but you might want to look through the current ones : 
        ///             - CalculatedPropertiesAs buildTest/materialTest/cost demonstrates how a filtering for each of those properties is performed (and the downside of this provider implementation)
        ///             _  ConditionItemPropertySharPropertyRelationfromOtherStereoType which filters annotations according to their stereotype (actually more generic than that)
        ///             - CalculatedPropertiesAsMirrors which filters other stereorypes (is annotation structure dependent, but I think that this can be applied to other stereotypes) - eg: class1.mirror1.annotation4
        ///             - RestrictedListConditionFilter for filtering inside lists (eg : allocated&&(not allocated)
        ///             - Post Treatment for filters : Ixtevo.Objectif.Components.CoreComponent.CoreServices.Filters.FilteringMetaInfoPostprocessor
        /// 
        /// Description of operators : 
        /// <para>
        /// Operators : Null possibilities are : Equals, NotEquals, Like (filters according to Core.Objectif.Com/appsettings.xml "RestrictionPatterns"), 
        /// Contains (works on entities list), GreaterThan, LessThan, PropertyEquals (doesnt work on IElement), PropertyNotEquals, PropertySharesAtLeastOneItemWith (compares 2 preloaded properties(structure ConditionItemPropertySharPropertyRelationfromOtherStereoType)), Not and {Or, And (ListConditions)}
        /// </para>
        /// </summary>
        string GetWhereFilterFragment(RiaSession session, string identifierField, ConditionBase condition, IEnumerable<string> ids);


        /// <summary>
        /// Returns true if the DateTime returned by this property is UTC time
        /// </summary>
        bool IsUtcTime { get; }


        /// <summary>
        /// Returns true if the calculated property can be used in tree queries
        /// Some calculated properties cannot be supported efficiently in combination with the internally used requirements query
        /// E.g. TraceToSpecifications and TraceToMasterRequirements are not supported
        /// </summary>
        bool IsAvailableInTreeQueries { get; }


        /// <summary>
        /// Returns true if the calculated property can be used in hierarchical queries.
        /// </summary>
        bool IsAvailableInHierarchicalQueries { get; }


        /// <summary>
        /// View types in which this property can not be used
        /// </summary>
        IEnumerable<string> UnsupportedViewTypes { get; }
    }
}
