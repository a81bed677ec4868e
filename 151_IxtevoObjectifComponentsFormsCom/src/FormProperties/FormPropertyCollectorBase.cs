/*
 * Collects every property, relationship and extension method that can be offered for an element
 * type, optionally narrowed by a stereotype, and returns them as one mixed list of PropertyInfo,
 * MethodInfo, IPropertyType and MatchingRelationship objects. GetAvailableProperties is the entry
 * point: it merges wrapper instance properties, built-in entity properties, wrapper extension
 * methods, calculated query properties, stereotype-defined property types and artifact
 * relationships in that order. Each source is filtered by the static name blacklists, by
 * NHibernate mapping data from the session's factory and by the join-query flag set at
 * construction. The unit-property cache is shared across calls on the same instance.
 */
using System;
using System.Collections; // DO NOT REMOVE
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Persister.Entity;
using NHibernate.Type;
using TypeHelper = Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers.TypeHelper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using DomainEntityWrapperAttribute = Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormProperties
{
	/// <summary>
	/// Holds the per-instance state for property discovery: the RIA session, the NHibernate session
	/// taken from it once, the join-query flag and the unit-property cache.
	/// </summary>
	public class FormPropertyCollectorBase
	{
		#region Fields
		/// <summary>
		/// Cache from a type's full name to the names of its unit-related properties, filled on
		/// first request by GetRelatedUnitAttributeProperties and never cleared, so it lives as
		/// long as this collector.
		/// </summary>
		protected IDictionary<string, HashSet<string>> TypeFullNameToRelatedUnitProperties = new Dictionary<string, HashSet<string>>();
		protected readonly RiaSession _session;
		protected readonly ISession _nhSession;

		/// <summary>
		/// If the query is a join query, we do not want to show reference properties.
		/// </summary>
		private readonly bool _isJoinQuery;

		#region BlackLists
		/// <summary>
		/// Names of stereotype property types that GetUserDefinedProperties drops, both for the
		/// stereotype itself and for its parent stereotypes.
		/// </summary>
		internal static readonly HashSet<string> BlacklistPropertyTypeProperties = new HashSet<string>
		{
			"CurrentState",
			"StereoType"
		};

		/// <summary>
		/// Built-in entity property names removed by IsValidBuiltInProperty before any queryability
		/// check, so they never reach either the scalar or the reference pass.
		/// </summary>
		internal static readonly HashSet<string> HiddenBuiltInProperties = new HashSet<string>
		{
			"Cuid",
			"Ouid",
			"EntityTypeName",
			"HierarchicalOwnerId",
			"SubtypeName"
		};

		/// <summary>
		/// Names rejected as joins: checked against built-in reference properties in
		/// GetBuiltInPropertyReferencesInfos and against wrapper extension method names in
		/// GetEntityWrapperExtensionInfos.
		/// </summary>
		internal static readonly HashSet<string> BuiltInJoinNameBlacklist = new HashSet<string>
		{
			"Artifacts",
			"ArtifactRelationships",
			"ClientArtifactRelationships",
			"ServerArtifactRelationships",
			"DomainElements",
			"ChildDiagramElements",
			"Dependencies",
			"ElementPosition",
			"ElementRank",
			"ReferencedElement",
			"AssignedVariations",
			"ConsumedVariations",
			//forblocks properties for forbidden joins
			"ActivityRealizePackageRships", 
			"TargetActivityPorts",
			"InputControlFlows", 
			"OutputControlFlows",
			"GetActivityRealizeReqRships"
		};

		/// <summary>
		/// Property names never offered as scalar values; applied to wrapper instance properties
		/// and to built-in scalar properties, but not to the built-in reference pass.
		/// </summary>
		internal static readonly HashSet<string> BuiltInPropertyNameBlacklist = new HashSet<string>
		{
			"IsEntityTransient",
			"IsEntityPersistent",
			"IsEntityDeleted",
			"Cuid",
			"Ouid",
			"Id",
			"Version",
			"Uuid",
			"Stub",
			"EntityTypeName",
			"HierarchicalOwnerId",
			"SubtypeName",
			"BuildIn",
			"HierarchicalSuperStereotypeId",
			"InStepType",
			"ObjectiFType",
			"Rationale",
			"RiaSession",
			"IsPlaceholder", //CR49682
			"IsPatternContext", //CR49682
			"ValidationMethod", //CR49682
			"AdditionalValidationMethod", //CR49682
			"TemplateName", //CR49682
			"AdditionalDeletedMethod" // REQ-6064
		};
		#endregion
		#endregion

		/// <summary>
		/// Throws ArgumentNullException for a null session before any other field is set.
		/// </summary>
		public FormPropertyCollectorBase(RiaSession session, bool isJoinQuery)
		{
			_session = session ?? throw new ArgumentNullException(nameof(session));
			// The NHibernate session is resolved once here; its SessionFactory later supplies
			// class metadata for column checks.
			_nhSession = _session.GetNHibernateSession();
			_isJoinQuery = isJoinQuery;
		}

		/// <summary>
		/// Returns a list of all potential properties, which can be associated with a given Stereotype as defined by <see cref="contextStereoType"/> mixed with the contextType
		/// </summary>
		/// <param name="elementContext"></param>
		/// <param name="contextStereoType"></param>
		/// <param name="contextType"></param>
		/// <param name="ignoreReferenceProperties"></param>
		/// <returns></returns>
		internal IEnumerable<object> GetAvailableProperties(IElement elementContext, IStereoType contextStereoType, Type contextType, bool ignoreReferenceProperties = false)
		{
			// Accumulates heterogeneous results; callers must test each item's runtime type, since
			// it may be a PropertyInfo, MethodInfo, IPropertyType, MatchingRelationship or
			// calculated query property.
			var result = new List<object>();

			// Marks whether a relationship stereotype can be followed in either direction before
			// adding it; used only for artifact relationships.
			void AddArtifactRelationship(MatchingRelationship relationshipToAdd, bool canBeSourceOrTarget)
			{
				relationshipToAdd.CanBeSourceOrTarget = canBeSourceOrTarget;
				result.Add(relationshipToAdd);
			}

			// The first two calls append into result directly, the rest return sequences; the
			// order here fixes the order callers see.
			GetEntityWrapperInstancePropertyInfos(result, contextType, ignoreReferenceProperties);
			GetBuiltInPropertyInfos(result, contextType, ignoreReferenceProperties);
			result.AddRange(GetEntityWrapperExtensionInfos(contextType, ignoreReferenceProperties));

			// Calculated properties are added regardless of the stereotype or the
			// ignoreReferenceProperties flag.
			result.AddRange(CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(contextType));

			// Without a stereotype no user-defined properties or artifact relationships are added,
			// so only type-based members remain.
			if (contextStereoType != null)
			{
				result.AddRange(GetUserDefinedProperties(elementContext, contextStereoType, ignoreReferenceProperties));
			}

			#region Artifact relationships
			if (contextStereoType != null)
			{
				// Artifact relationships are skipped only when this is a join query and references
				// are ignored; any other combination includes them.
				if (!_isJoinQuery || !ignoreReferenceProperties)
				{
					// Source and target relationships are merged with Union and then grouped by
					// the relationship stereotype, so both directions of one stereotype land in
					// the same group.
					var artifactRelationshipsGroupedByRelationStereoType = GetArtifactRelationshipsAsSource(contextStereoType, elementContext)
						.Union(GetArtifactRelationshipsAsTarget(contextStereoType, elementContext))
						.GroupBy(r => r.RelationshipStereoType);

					foreach (var groupOfRelationshipsWithSameStereoType in artifactRelationshipsGroupedByRelationStereoType)
					{
						// A group with a single entry gets CanBeSourceOrTarget = false; a group
						// with two or more entries, for example one from the source list and one
						// from the target list for the same stereotype, gets true on each entry.
						var stereoTypeIsSourceAndTargetType = groupOfRelationshipsWithSameStereoType.Count() == 1;

						foreach (var relationshipToAdd in groupOfRelationshipsWithSameStereoType)
						{
							AddArtifactRelationship(relationshipToAdd, !stereoTypeIsSourceAndTargetType);
						}
					}
				}
			}
			#endregion
			return result;
		}

		#region Properties
		/// <summary>
		/// Does nothing for non-wrapper types; for a wrapper it first filters its public instance
		/// properties, then appends plain value properties followed by reference properties and
		/// relationships.
		/// </summary>
		private void GetEntityWrapperInstancePropertyInfos(List<object> result, Type contextType, bool ignoreReferenceProperties)
		{
			if (!IsWrapper(contextType))
			{
				return;
			}

			// Properties tied to a unit via RelatedUnitAttribute are excluded so they do not
			// appear as separate entries.
			var unitProperties = GetRelatedUnitAttributeProperties(contextType);

			// Materialized into a list because it is enumerated twice, once by each of the two
			// calls below.
			var wrapperProperties = GetInstanceProperties(contextType)
				.Where(
					p => IsValidWrapperProperty(p, unitProperties))
				.ToList();

			// This overload takes a list and yields PropertyInfos; the private void overload with
			// the same name is the caller.
			result.AddRange(GetEntityWrapperInstancePropertyInfos(wrapperProperties));
			result.AddRange(GetEntityWrapperInstanceReferencePropertyInfos(contextType, wrapperProperties, ignoreReferenceProperties));
		}

		/// <summary>
		/// Yields only properties carrying exactly one DomainElementPropertyAttribute with no
		/// ReferenceType, i.e. plain value properties; properties with zero or several such
		/// attributes are skipped.
		/// </summary>
		private IEnumerable<PropertyInfo> GetEntityWrapperInstancePropertyInfos(IList<PropertyInfo> wrapperProperties)
		{
			foreach (var p in wrapperProperties)
			{
				var attributes = p.GetCustomAttributes(typeof(DomainElementPropertyAttribute), false);
				if (attributes.Length != 1)
				{
					continue;
				}

				// A non-null ReferenceType marks a reference property, which is handled by the
				// reference pass instead.
				if (attributes[0] is DomainElementPropertyAttribute attr && attr.ReferenceType == null)
				{
					yield return p;
				}
			}
		}

		/// <summary>
		/// Yields single-cardinality references as PropertyInfo, collection relationships as
		/// MatchingRelationship, and inverse-attributed properties as PropertyInfo.
		/// </summary>
		private IEnumerable<object> GetEntityWrapperInstanceReferencePropertyInfos(Type entityWrapperType, IList<PropertyInfo> wrapperProperties, bool ignoreReferenceProperties)
		{
			if (!IsWrapper(entityWrapperType))
			{
				yield break;
			}
			// Only properties with exactly one SubsetsAttribute are visited; properties with none
			// or with several are not in this list at all.
			foreach (var kv in GetMembersWithSingleCustomAttribute<PropertyInfo, SubsetsAttribute>(wrapperProperties))
			{
				var propertyInfo = kv.Key;
				var subsetsAttr = kv.Value;

				// Owned-element collections are never offered as relationships here.
				if (subsetsAttr == null || subsetsAttr.IsOwnedElements())
				{
					continue;
				}

				// Properties subsetting ServerElement, ClientElement, ReferencedElement or Owner
				// are yielded as plain PropertyInfo outside joins and dropped entirely inside
				// joins.
				if (IsSingleCardinalitySubsetsReferenceProperty(subsetsAttr))
				{
					//the A_ReferencedElement_ and A_Owner_ extension methods do not make sense in a join hence not available.
					if (!_isJoinQuery)
					{
						yield return propertyInfo;
					}
					continue;
				}

				// Checked after the single-cardinality branch, so in a join with ignored
				// references those were already dropped above.
				if (_isJoinQuery && ignoreReferenceProperties)
				{
					continue;
				}

				var isContextSource = IsContextSource(subsetsAttr);
				if (!isContextSource.HasValue)
				{
					continue;
				}

				// Returns null when the property is not a generic list, read-only collection or
				// enumerable; GetTargetTypesForRelationship then yields an empty target list.
				var contextType = GetContextTypeForRelationship(propertyInfo, subsetsAttr);

				// Whether the context is the source selects ServerElement(s) or ClientElement(s)
				// properties of the relationship type as the targets.
				var targetType = GetTargetTypesForRelationship(contextType, isContextSource.Value);
				var localizationKey = propertyInfo.ToLocalizationKey();

				yield return new MatchingRelationship(propertyInfo.Name, MemberInfoHelper.IsReadOnlyProperty(propertyInfo), isContextSource.Value, localizationKey, targetType, contextType, null);
			}
			// Second pass: a property with exactly one InverseDomainElementPropertyAttribute that
			// names both a ReferenceType and a non-empty SubTypeName is yielded as its
			// PropertyInfo.
			foreach (var inverseKv in GetMembersWithSingleCustomAttribute<PropertyInfo, InverseDomainElementPropertyAttribute>(wrapperProperties))
			{
				if (inverseKv.Value?.ReferenceType != null && !string.IsNullOrEmpty(inverseKv.Value.SubTypeName))
				{
					yield return inverseKv.Key;
				}
			}
		}

		/// <summary>
		/// A wrapper property is kept only if it passes all three checks, in order: name not
		/// blacklisted, MemberInfoHelper.HasNoAccessRestriction returns false, and not a
		/// unit-related property.
		/// </summary>
		private bool IsValidWrapperProperty(PropertyInfo propertyInfo, HashSet<string> unitProperties)
		{
			if (BuiltInPropertyNameBlacklist.Contains(propertyInfo.Name))
			{
				return false;
			}
			// Any property for which HasNoAccessRestriction returns true is excluded, the same
			// rule IsQueryableProperty applies.
			if (MemberInfoHelper.HasNoAccessRestriction(propertyInfo))
			{
				return false;
			}
			if (unitProperties.Contains(propertyInfo.Name))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the stereotype's own property types first, then those inherited from parent
		/// stereotypes that are not shadowed by name; an empty list for a null stereotype.
		/// </summary>
		private IEnumerable<IPropertyType> GetUserDefinedProperties(IElement elementContext, IStereoType contextStereoType, bool ignoreReferenceProperties)
		{
			var properties = new List<IPropertyType>();

			if (contextStereoType == null)
			{
				return properties;
			}

			// Own property types are not de-duplicated against each other; only the name blacklist
			// and the type-kind rule in CanAddPropertyType apply.
			foreach (var propertyType in contextStereoType.GetPropertyTypes(elementContext))
			{
				if (BlacklistPropertyTypeProperties.Contains(propertyType.Name) || !CanAddPropertyType(propertyType.Type, ignoreReferenceProperties))
				{
					continue;
				}
				properties.Add(propertyType);
			}

			// For parent stereotypes the first property type with a given name wins, so a
			// stereotype's own definition hides a parent's one with the same name, and an earlier
			// parent hides a later one.
			foreach (var propertyType in contextStereoType.GetParentStereoTypes(_session).SelectMany(stereo => stereo.GetContextPropertyTypes(elementContext)))
			{
				//SEL-6632 only add one instance of each property type if available on multiple stereotypes because value is always stored on express class
				if (BlacklistPropertyTypeProperties.Contains(propertyType.Name) || properties.Any(pt => pt.Name == propertyType.Name) || !CanAddPropertyType(propertyType.Type, ignoreReferenceProperties))
				{
					continue;
				}
				properties.Add(propertyType);
			}

			return properties;
		}
		#endregion

		#region Query Relationships

		/// <summary>
		/// Decides whether a property can be queried. With allowNavigationProperties true only the
		/// access restriction is checked; otherwise lifecycle or wrapper references, collections of
		/// them, and lifecycle-type properties without a mapped column are rejected.
		/// </summary>
		protected bool IsQueryableProperty(ISessionFactory sessionFactory, Type type, PropertyInfo propertyInfo, bool allowNavigationProperties)
		{
			if (MemberInfoHelper.HasNoAccessRestriction(propertyInfo))
			{
				return false;
			}

			//all collections, references are not allowed for join sources
			if (allowNavigationProperties)
				return true;

			//No navigation property
			if (IsLifecycle(propertyInfo.PropertyType) || IsWrapper(propertyInfo.PropertyType))
			{
				return false;
			}

			// Generic enumerables must have exactly one type argument that is neither lifecycle
			// nor wrapper; for example a two-argument dictionary type is rejected. Non-generic
			// enumerables such as string pass this check.
			if (propertyInfo.PropertyType.IsDerivedTypeOf<IEnumerable>() && propertyInfo.PropertyType.IsGenericType)
			{
				var genericArguments = propertyInfo.PropertyType.GetGenericArguments();
				if (genericArguments.Length != 1 || IsLifecycle(genericArguments[0]) || IsWrapper(genericArguments[0]))
				{
					return false;
				}
			}
			// For lifecycle types the property must map to at least one non-empty NHibernate
			// column; a missing persister or a failing lookup yields an empty array, whose
			// FirstOrDefault is null, so the property is rejected.
			if (IsLifecycle(type))
			{
				var classMetadata = sessionFactory.GetClassMetadata(type) as AbstractEntityPersister;
				if (string.IsNullOrEmpty(TryGetPropertyColumnNames(classMetadata, propertyInfo.Name).FirstOrDefault()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns an empty array instead of throwing, both when there is no entity persister for
		/// the type and when the column lookup fails.
		/// </summary>
		private string[] TryGetPropertyColumnNames(AbstractEntityPersister abstractEntityPersister, string propertyName)
		{
			if (abstractEntityPersister == null)
			{
				return new string[0];
			}
			// Any exception from GetPropertyColumnNames is swallowed and treated as "no columns".
			try
			{
				return abstractEntityPersister.GetPropertyColumnNames(propertyName);
			}
			catch
			{
				//This will happen for example if a subtype is missing in the database.
				return new string[0];
			}
		}

		/// <summary>
		/// Returns the first target type found, or null when the relationship type is null or has
		/// no matching target element properties.
		/// </summary>
		private Type GetTargetTypeForRelationship(Type relationshipType, bool contextIsSource)
		{
			if (relationshipType == null)
				return null;

			var targetTypes = GetTargetTypesForRelationship(relationshipType, contextIsSource);
			return targetTypes.Count > 0 ? targetTypes[0] : null;
		}

		/// <summary>
		/// Maps each ServerElement(s) or ClientElement(s) property of the relationship type,
		/// depending on contextIsSource, to its target type; an empty list for a null relationship
		/// type.
		/// </summary>
		private IList<Type> GetTargetTypesForRelationship(Type relationshipType, bool contextIsSource)
		{
			IList<Type> targetTypes = new List<Type>();

			if (relationshipType == null)
				return targetTypes;

			var targetElementPropertyInfos = GetRelationshipTargetElementProperties(relationshipType, contextIsSource);
			foreach (var info in targetElementPropertyInfos)
			{
				targetTypes.Add(info.GetTargetType());
			}

			return targetTypes;
		}

		/// <summary>
		/// Yields semantic-relationship extension methods as MatchingRelationship and
		/// inverse-attributed ones as MethodInfo, then recurses up the type chain so extensions
		/// registered for base or entity types are included too.
		/// </summary>
		private IEnumerable<object> GetEntityWrapperExtensionInfos(Type type, bool ignoreReferenceProperties)
		{
			if (!IsElementOrWrapper(type))
			{
				yield break;
			}

			if (_isJoinQuery && ignoreReferenceProperties)
			{
				yield break;
			}

			// Extensions are matched by the type's full name; a type with no registered entry
			// yields an empty list instead of null.
			var extensionMethods = EntityService.GetKnownEntityWrapperExtensions().FirstOrDefault(kv => kv.Key == type.FullName).Value
								   ?? new List<MethodInfo>();

			foreach (var methodInfo in extensionMethods)
			{
				// Extension methods without ExtensionMethodWrapperTypeAttribute or not flagged as
				// semantic relationships are skipped.
				var wrapperAttr = ExtensionMethodWrapperTypeAttribute.GetFromType(methodInfo);
				if (wrapperAttr == null || !wrapperAttr.IsSemanticRship)
				{
					continue;
				}
				var subsetAttr = SubsetsAttribute.GetFromType(methodInfo);
				// A candidate must have a SubsetsAttribute, return a generic list whose element
				// type equals the wrapper attribute's EntityWrapperType, have a name outside the
				// join blacklist, and not subset owned or diagram elements.
				if (subsetAttr == null || !methodInfo.ReturnType.IsGenericList() || BuiltInJoinNameBlacklist.Contains(methodInfo.Name) || wrapperAttr.EntityWrapperType != methodInfo.ReturnType.GetGenericArguments().First() || subsetAttr.IsOwnedElements() || subsetAttr.IsDiagramElements())
				{
					continue;
				}
				var isContextSource = IsContextSource(subsetAttr);
				if (!isContextSource.HasValue)
				{
					continue;
				}

				var contextType = wrapperAttr.EntityWrapperType;
				var targetType = GetTargetTypeForRelationship(contextType, isContextSource.Value);
				var localizationKey = methodInfo.ToLocalizationKey();

				yield return new MatchingRelationship(GetShortenedExtensionMethodName(methodInfo.Name), MemberInfoHelper.IsReadOnlyProperty(methodInfo), isContextSource.Value, localizationKey, targetType, null, contextType, null);
			}

			// The same extension list is walked again so that inverse-attributed methods follow
			// all relationship entries for this level.
			foreach (var methodInfo in extensionMethods)
			{
				var inverseAttr = GetFirstCustomAttribute<InverseDomainElementPropertyAttribute>(methodInfo);
				if (inverseAttr?.ReferenceType != null && !string.IsNullOrEmpty(inverseAttr.SubTypeName))
				{
					yield return methodInfo;
				}
			}

			// Chooses the next type to scan: a wrapper moves to the entity type named in its
			// DomainEntityWrapperAttribute, other types move to their BaseType.
			Type nextBase = null;
			if (IsWrapper(type))
			{
				var attr = DomainEntityWrapperAttribute.GetFromType(type);
				if (attr != null)
				{
					nextBase = attr.EntityType;
				}
			}
			else if (type == typeof(AbstractDomainEntityWrapper))
			{
				// AbstractDomainEntityWrapper continues with IElement so element-level extensions
				// are also collected.
				nextBase = typeof(IElement);
			}
			else
			{
				// For an interface BaseType is null, so the recursion ends below; it also ends
				// when the next type fails IsElementOrWrapper at the top of the call.
				nextBase = type.BaseType;
			}
			if (nextBase == null)
			{
				yield break;
			}
			// Results of the recursive call are re-yielded, so the method stays lazy across the
			// whole chain.
			foreach (var test in GetEntityWrapperExtensionInfos(nextBase, ignoreReferenceProperties))
			{
				yield return test;
			}
		}

		/// <summary>
		/// Strips a leading "Get": "GetServers" becomes "Servers", while "Get" itself (length 3)
		/// and names not starting with "Get" are returned unchanged.
		/// </summary>
		private string GetShortenedExtensionMethodName(string methodName)
		{
			if (methodName.Length <= 3 || !methodName.StartsWith("Get"))
			{
				return methodName;
			}
			return methodName.Substring(3);
		}

		/// <summary>
		/// Each relationship stereotype for which the context stereotype can be source becomes a
		/// MatchingRelationship with isSource true and the server-side localization key.
		/// </summary>
		private IEnumerable<MatchingRelationship> GetArtifactRelationshipsAsSource(IStereoType contextStereoType, IElement elementContext)
		{
			const string localizationKey = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement|ServerArtifactRelationships";
			return contextStereoType.GetArtifactRelationshipsAsSource(_session, elementContext).Select(relationStereoType => InitMatchingRelationshipForArtifact(relationStereoType, localizationKey, isSource: true));
		}

		private IEnumerable<MatchingRelationship> GetArtifactRelationshipsAsTarget(IStereoType contextStereoType, IElement elementContext)
		{
			const string localizationKey = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement|ClientArtifactRelationships";
			return contextStereoType.GetArtifactRelationshipsAsTarget(_session, elementContext).Select(relationStereoType => InitMatchingRelationshipForArtifact(relationStereoType, localizationKey, isSource: false));
		}

		/// <summary>
		/// Builds a read-only-false MatchingRelationship whose target is the opposite end of the
		/// relationship stereotype and whose relation type is the element type of the relationship
		/// stereotype itself.
		/// </summary>
		private static MatchingRelationship InitMatchingRelationshipForArtifact(IStereoType artifactRelationshipStereoType, string localizationKey, bool isSource)
		{
			var artifactRelationshipElementType = TypeHelper.GetElementType(artifactRelationshipStereoType.GetObjectifType());
			// As source the other end is the target stereotype; as target it is the source
			// stereotype.
			var relationWrapperStereotype = isSource ? artifactRelationshipStereoType.RshipTargetStereotype : artifactRelationshipStereoType.RshipSourceStereoType;
			var relationWrapperType = TypeHelper.GetElementType(relationWrapperStereotype.GetObjectifType());
			return new MatchingRelationship(artifactRelationshipStereoType.Name, false, isSource, localizationKey, relationWrapperType, relationWrapperStereotype, artifactRelationshipElementType, artifactRelationshipStereoType);
		}

		/// <summary>
		/// For a wrapper, the scan switches to its entity type, but only when that type is
		/// IDomainElement, IDomainDependency or IAbstractDiagram; any other wrapper contributes no
		/// built-in properties.
		/// </summary>
		private void GetBuiltInPropertyInfos(List<object> result, Type type, bool ignoreReferenceProperties)
		{
			if (IsWrapper(type))
			{
				var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);
				if (!IsWrapperEntityTypeValid(domainEntityWrapperAttribute.EntityType, out _, out _))
				{
					return;
				}

				type = domainEntityWrapperAttribute.EntityType;
			}

			// Unit-related and hidden built-in properties are removed here, before both the scalar
			// and the reference pass below.
			var unitProperties = GetRelatedUnitAttributeProperties(type);

			var typeInformation = GetInstanceProperties(type)
				.Where(p => IsValidBuiltInProperty(p, unitProperties)).ToList();

			// Scalars go first, then references and relationships, both appended to the caller's
			// list.
			result.AddRange(GetBuiltInPropertyInfos(type, typeInformation));
			result.AddRange(GetBuiltInPropertyReferencesInfos(type, typeInformation, ignoreReferenceProperties));
		}

		/// <summary>
		/// Yields non-blacklisted properties that pass IsQueryableProperty with navigation
		/// disallowed, i.e. scalar, column-mapped properties.
		/// </summary>
		IEnumerable<PropertyInfo> GetBuiltInPropertyInfos(Type type, IList<PropertyInfo> properties)
		{
			foreach (var propertyInfo in properties)
			{
				// On interface types GetProperties returns only members declared on that interface
				// itself, not those of inherited interfaces, so each entity type contributes just
				// its own declarations.
				if (!BuiltInPropertyNameBlacklist.Contains(propertyInfo.Name) && IsQueryableProperty(_nhSession.SessionFactory, type, propertyInfo, false))
				{
					yield return propertyInfo;
				}
			}
		}

		/// <summary>
		/// Turns built-in reference properties into results: single-cardinality references as
		/// PropertyInfo, subsets-based collections as MatchingRelationship with a target list, and
		/// legacy relationship collections as MatchingRelationship with one target type.
		/// </summary>
		IEnumerable<object> GetBuiltInPropertyReferencesInfos(Type type, IList<PropertyInfo> properties, bool ignoreReferenceProperties)
		{
			if (IsWrapper(type))
			{
				var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(type);
				if (!IsWrapperEntityTypeValid(domainEntityWrapperAttribute.EntityType, out _, out _))
				{
					yield break;
				}

				type = domainEntityWrapperAttribute.EntityType;
			}

			// Re-reads all public instance properties of the (possibly unwrapped) type, so the
			// unit and hidden-property filters of the caller do not apply to this pass.
			var typeInformation = GetInstanceProperties(type);

			foreach (var propertyInfo in typeInformation)
			{
				if (BuiltInJoinNameBlacklist.Contains(propertyInfo.Name))
				{
					continue;
				}

				// With navigation allowed, this only rejects properties for which
				// HasNoAccessRestriction returns true.
				if (!IsQueryableProperty(_nhSession.SessionFactory, type, propertyInfo, true))
				{
					continue;
				}

				// Properties without a SubsetsAttribute are kept only if they are generic with one
				// type argument deriving from ILifecycle, i.e. collections of entities.
				var subsetsAttr = GetFirstCustomAttribute<SubsetsAttribute>(propertyInfo);
				if (subsetsAttr == null)
				{
					if (!propertyInfo.PropertyType.IsGenericType)
					{
						continue;
					}

					var genericArguments = propertyInfo.PropertyType.GetGenericArguments();
					if (genericArguments.Length != 1 || !genericArguments[0].IsDerivedTypeOf<ILifecycle>())
					{
						continue;
					}
				}

				bool? isContextSource = null;
				Type targetType = null;
				Type relationWrapperType = null;

				// Non-null only when the property type is a generic collection; used below to tell
				// owned-element collections from owned-element single values.
				var isCollectionSubsetsRelation = propertyInfo.PropertyType.TryGetGenericCollectionType(out Type subsetsAttributeRelationTypeItems)
					? subsetsAttributeRelationTypeItems
					: null;

				// Subsets-based, non-owned properties are fully resolved inside this branch; every
				// path in it ends with continue or a yield followed by continue.
				if (subsetsAttr != null && !subsetsAttr.IsOwnedElements())
				{
					// For SingleCardinality sets attributes of type ReferencedElement and Owner the outputs will not be available as extension methods. (For single direction)
					//    This distinguishes them from the relationship wrappers like Association relationship wrapper that in addition have A_* and A_B* methods
					if (IsSingleCardinalitySubsetsReferenceProperty(subsetsAttr))
					{
						// The A_ReferencedElement_ and A_Owner_ extension methods do not make sense in a join hence not available.
						if (_isJoinQuery || propertyInfo.Name == "ArtifactParent")
						{
							continue;
						}
						yield return propertyInfo;
						continue;
					}

					// In a join with ignored references, subsets collections are dropped after
					// single-cardinality ones were already handled.
					if (_isJoinQuery && ignoreReferenceProperties)
					{
						continue;
					}

					isContextSource = IsContextSource(subsetsAttr);
					if (!isContextSource.HasValue)
					{
						continue;
					}

					// Narrows the relationship element type using the attribute's SubTypeName; may
					// be null for non-collection properties.
					relationWrapperType = GetContextTypeForRelationship(propertyInfo, subsetsAttr);

					var targetTypes = GetTargetTypesForRelationship(relationWrapperType, isContextSource.Value);

					yield return new MatchingRelationship(propertyInfo.Name, MemberInfoHelper.IsReadOnlyProperty(propertyInfo), isContextSource.Value, propertyInfo.ToLocalizationKey(), targetTypes, relationWrapperType, null);
					continue;
				}
				else if (subsetsAttr != null && subsetsAttr.IsOwnedElements() && isCollectionSubsetsRelation == null)
				{
					// Owned elements are always declared as List<> properties.
					continue;
				}
				else
				{
					//the return type is an element or artifact class
					relationWrapperType = propertyInfo.PropertyType.GetGenericArguments().Single();

					// Join queries that ignore references drop every legacy or owned-collection
					// relationship here.
					if (relationWrapperType != null && _isJoinQuery && ignoreReferenceProperties)
					{
						continue;
					}

					// Resolves the two end properties of the legacy relationship type as seen from
					// this type; if either is missing the property is skipped.
					TypeHelper.GetLegacyRelationshipContext(relationWrapperType, type, out PropertyInfo contextSidePropertyInfo, out PropertyInfo otherSidePropertyInfo);
					if (contextSidePropertyInfo == null || otherSidePropertyInfo == null)
					{
						continue;
					}

					// Both ends accept this type (a self-relationship): the direction comes from
					// the legacy source/target checks, then from Owner subsets on either end, and
					// the target type is this type itself.
					if (type.IsAssignableFrom(contextSidePropertyInfo.PropertyType) && type.IsAssignableFrom(otherSidePropertyInfo.PropertyType))
					{
						if (TypeHelper.IsLegacyRelationshipPropertySource(relationWrapperType, propertyInfo))
						{
							// Association
							isContextSource = true;
						}
						else if (TypeHelper.IsLegacyRelationshipPropertyTarget(relationWrapperType, propertyInfo))
						{
							// Association
							isContextSource = false;
						}
						// If neither legacy check decided, an Owner subsets on the context side or
						// an owned-elements property makes the context the source; Owner on the
						// other side makes it the target; otherwise the property is skipped below.
						if (!isContextSource.HasValue)
						{
							if (SubsetsAttribute.GetFromType(contextSidePropertyInfo)?.IsOwner() == true ||(subsetsAttr != null && subsetsAttr.IsOwnedElements()))
							{
								isContextSource = true;
							}
							else if (SubsetsAttribute.GetFromType(otherSidePropertyInfo)?.IsOwner() == true)
							{
								isContextSource = false;
							}
						}
						targetType = type;
					}
					else if (type.IsAssignableFrom(otherSidePropertyInfo.PropertyType))
					{
						// Only the other end accepts this type, so the context is the source and
						// the target is the context-side end's type.
						isContextSource = true;
						//navigation property to other contextType not available, use relationship wrapper type
						targetType = contextSidePropertyInfo.PropertyType;
					}
					else if (type.IsAssignableFrom(contextSidePropertyInfo.PropertyType))
					{
						// Only the context-side end accepts this type, so the context is the
						// target and the target is the other end's type.
						isContextSource = false;
						//navigation property to other contextType not available, use relationship wrapper type
						targetType = otherSidePropertyInfo.PropertyType;
					}
				}

				// Properties whose direction could not be decided, including those where neither
				// end accepts this type, are not offered.
				if (!isContextSource.HasValue)
				{
					continue;
				}

				var localizationKey = propertyInfo.ToLocalizationKey();
				yield return new MatchingRelationship(propertyInfo.Name, MemberInfoHelper.IsReadOnlyProperty(propertyInfo), isContextSource.Value, localizationKey, targetType, null, relationWrapperType, null);
			}
		}

		/// <summary>
		/// Built-in properties are dropped when they are unit-related or listed in
		/// HiddenBuiltInProperties; the name blacklist is applied later only to scalars.
		/// </summary>
		private bool IsValidBuiltInProperty(PropertyInfo propertyInfo, HashSet<string> unitProperties)
		{
			if (unitProperties.Contains(propertyInfo.Name))
			{
				return false;
			}

			if (HiddenBuiltInProperties.Contains(propertyInfo.Name))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Forwards the attribute's SubTypeName to the string overload.
		/// </summary>
		private Type GetContextTypeForRelationship(PropertyInfo propertyInfo, SubsetsAttribute subsetsAttr)
		{
			return GetContextTypeForRelationship(propertyInfo, subsetsAttr.SubTypeName);
		}

		/// <summary>
		/// Returns the element type to filter a relationship collection by: null for non-collection
		/// properties, otherwise the more specific of the collection's element type and the type
		/// named by subtypeName.
		/// </summary>
		private Type GetContextTypeForRelationship(PropertyInfo propertyInfo, string subtypeName)
		{
			//element collection
			if (!propertyInfo.PropertyType.IsGenericList() &&
				!propertyInfo.PropertyType.IsGenericReadOnlyCollection() &&
				!propertyInfo.PropertyType.IsGenericEnumerable())
			{
				return null;
			}

			// Only the first generic argument is used as the collection's element type.
			var listType = propertyInfo.PropertyType.GetGenericArguments().First();
			var subTypeElementType = TypeHelper.GetElementType(subtypeName);

			//relationtype can be interface of which the property is defined (coreidentifiable) is assignable from the listtype (containing ona  lot of child subtypes), so return that list type to filter the collection
			if (subTypeElementType == null)
			{
				return listType;
			}
			// If the named subtype is a base of the element type, the element type is already
			// narrower and is returned; with element type X and subtype Y where Y is not a base of
			// X, Y is returned.
			if (subTypeElementType.IsAssignableFrom(listType))
			{
				return listType;
			}
			return subTypeElementType;
		}

		/// <summary>
		/// Scalar, unit, XHTML and link property kinds are always allowed; element reference kinds
		/// only when references are not ignored; any other kind is rejected.
		/// </summary>
		private bool CanAddPropertyType(PropertyTypeType propertyTypeType, bool ignoreReferenceProperties)
		{
			switch (propertyTypeType)
			{
				case PropertyTypeType.PTT_BOOLEANPROPERTY:
				case PropertyTypeType.PTT_DATETIMEPROPERTY:
				case PropertyTypeType.PTT_ENUMPROPERTY:
				case PropertyTypeType.PTT_NUMERICPROPERTY:
				case PropertyTypeType.PTT_DOUBLEPROPERTY:
				case PropertyTypeType.PTT_STRINGPROPERTY:
				case PropertyTypeType.PTT_MULTITEXTPROPERTY:
				case PropertyTypeType.Unit:
				case PropertyTypeType.UnitList:
				case PropertyTypeType.PTT_XHTMLPROPERTY:
				case PropertyTypeType.PTT_LINKPROPERTY:
					return true;
				case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
				case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
					return !ignoreReferenceProperties;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the cached set for the type's full name when present; otherwise builds it from
		/// RelatedUnitAttribute, stores it and returns the same instance, so callers share one set
		/// per type name.
		/// </summary>
		private HashSet<string> GetRelatedUnitAttributeProperties(Type type)
		{
			var memberTypeName = type.FullName;
			if (TypeFullNameToRelatedUnitProperties.TryGetValue(memberTypeName, out var result))
			{
				return result;
			}

			result = new HashSet<string>();

			foreach (var hiddenUnitPropertyName in RelatedUnitAttribute.GetUnitPropertiesFromType(type))
			{
				result.Add(hiddenUnitPropertyName);
			}

			// Add rather than the indexer: the key was just found missing, so this only throws if
			// the same key is inserted concurrently.
			TypeFullNameToRelatedUnitProperties.Add(memberTypeName, result);

			return result;
		}

		/// <summary>
		/// Looks only at attributes declared on the member itself (inherit false) and returns the
		/// first one, or null when none is present.
		/// </summary>
		protected TAttributeType GetFirstCustomAttribute<TAttributeType>(MemberInfo member) where TAttributeType : Attribute
		{
			return member.GetCustomAttributes(typeof(TAttributeType), false).FirstOrDefault() as TAttributeType;
		}

		/// <summary>
		/// Returns the list of TMemberType members which have a single instance of custom atttribute TAttributeType. If more than one instance of the custom attribute is present or if the custom attribute type does not exist the custom attrbiute is set to NULL
		/// </summary>
		/// <typeparam name="TMemberType"></typeparam>
		/// <typeparam name="TAttributeType"></typeparam>
		/// <param name="members"></param>
		/// <returns></returns>
		private IList<KeyValuePair<TMemberType, TAttributeType>> GetMembersWithSingleCustomAttribute<TMemberType, TAttributeType>(IEnumerable<TMemberType> members)
			where TMemberType : MemberInfo
			where TAttributeType : Attribute
		{
			// Members with zero or more than one attribute of the requested type are left out of
			// the result entirely rather than paired with null.
			var memberWithAttribute = new List<KeyValuePair<TMemberType, TAttributeType>>();
			foreach (var member in members)
			{
				var attributes = member.GetCustomAttributes(typeof(TAttributeType), false);
				if (attributes.Length == 1)
				{
					memberWithAttribute.Add(new KeyValuePair<TMemberType, TAttributeType>(member, attributes[0] as TAttributeType));
				}
			}
			return memberWithAttribute;
		}

		/// <summary>
		/// True for subsets of the four single-valued ends ServerElement, ClientElement,
		/// ReferencedElement and Owner; these are offered as plain properties, never as
		/// relationships.
		/// </summary>
		private bool IsSingleCardinalitySubsetsReferenceProperty(SubsetsAttribute subsetsAttribute)
		{
			switch (subsetsAttribute.PropertyName)
			{
				case "ServerElement":
				case "ClientElement":
				case "ReferencedElement":
				case "Owner":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Public instance properties only; static and non-public ones are never considered
		/// anywhere in this collector.
		/// </summary>
		protected PropertyInfo[] GetInstanceProperties(Type contextType)
		{
			var instanceProperties = contextType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			return instanceProperties;
		}

		/// <summary>
		/// Return True if the current entity (Wrapper or Express) is source for the relationship Domain, False if is the Target, Null if neither
		/// </summary>
		/// <param name="subsetsAttr"></param>
		/// <returns></returns>
		private bool? IsContextSource(SubsetsAttribute subsetsAttr)
		{
			// Servers and OwnedElements mean the context is the source, Clients means it is the
			// target, and any other subsets name yields null, which callers treat as "skip this
			// member".
			switch (subsetsAttr.PropertyName)
			{
				case "Servers":
				case "OwnedElements":
					return true;
				case "Clients":
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Scans the relationship type's public properties that have a subsets attribute and keeps
		/// the ends on the far side of the context: server ends when the context is source, client
		/// ends when it is target.
		/// </summary>
		protected IList<TargetElementPropertyInfo> GetRelationshipTargetElementProperties(Type relationshipType, bool contextRelationshipIsSource)
		{
			IList<TargetElementPropertyInfo> targetElementInfo = new List<TargetElementPropertyInfo>();
			foreach (var propertyInfo in relationshipType.GetProperties())
			{
				if (!(propertyInfo.TryGetSubsetsAttribute(out var subsetsAttribute)))
					continue;

				// Each end is kept only when its declared property type is an element or wrapper
				// type; other subsets names are ignored.
				switch (subsetsAttribute.PropertyName)
				{
					case "ServerElements":
					case "ServerElement":
						if (contextRelationshipIsSource &&
							(IsElementOrWrapper(propertyInfo.PropertyType)))
						{
							targetElementInfo.Add(new TargetElementPropertyInfo(propertyInfo, subsetsAttribute));
						}

						break;
					case "ClientElements":
					case "ClientElement":
						if (!contextRelationshipIsSource &&
							(IsElementOrWrapper(propertyInfo.PropertyType)))
						{
							targetElementInfo.Add(new TargetElementPropertyInfo(propertyInfo, subsetsAttribute));
						}

						break;
				}
			}

			return targetElementInfo;
		}

		/// <summary>
		/// True for types deriving from IElement or from IDomainEntityWrapper.
		/// </summary>
		protected bool IsElementOrWrapper(Type typeToCheck)
		{
			return typeToCheck.IsDerivedTypeOf<IElement>() || IsWrapper(typeToCheck);
		}

		protected bool IsLifecycle(Type typeToCheck)
		{
			return typeToCheck.IsDerivedTypeOf<ILifecycle>();
		}

		/// <summary>
		/// Wrapper detection is based only on deriving from IDomainEntityWrapper.
		/// </summary>
		protected bool IsWrapper(Type typeToCheck)
		{
			return typeToCheck.IsDerivedTypeOf<IDomainEntityWrapper>();
		}

		/// <summary>
		/// Accepts exactly three entity types for a wrapper: IDomainElement, IDomainDependency and
		/// IAbstractDiagram; the out flags report which of the latter two matched, and both stay
		/// false for IDomainElement or a null type.
		/// </summary>
		protected bool IsWrapperEntityTypeValid(Type wrapperEntityType, out bool isDependency, out bool isDiagram)
		{
			isDependency = false;
			isDiagram = false;
			if (wrapperEntityType == null)
			{
				return false;
			}

			// Returns before the flags are evaluated, so both stay false for IDomainElement.
			if (wrapperEntityType == typeof(IDomainElement))
			{
				return true;
			}

			isDependency = wrapperEntityType == typeof(IDomainDependency);
			if (isDependency)
			{
				return true;
			}

			isDiagram = wrapperEntityType == typeof(IAbstractDiagram);
			return isDiagram;
		}
		#endregion


	}
}
