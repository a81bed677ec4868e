/*
 * Finds the elements whose formula properties may change after another element is saved, updated,
 * moved or deleted, and recalculates, activates or resets those properties. Recalculation runs
 * through CalculateFormulaPropertiesForElements. For each live element with calculation enabled,
 * it evaluates every formula property type of the element's stereotype and stores a long result in
 * an IProperty, creating one if missing. Implementations come from FormulaPropertyTypeFactory, by
 * the full type name found in a property type's XML configuration, and are initialised with that
 * XML. Scope is chosen by prefix matching on HierarchicalOwnerId; for an organization context,
 * elements beneath its sub-organizations and projects are excluded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices
{
	/// <summary>
	/// Service for handling/observing formula property changes of elements. 
	/// </summary>
	public static class FormulaPropertyService
	{
		/// <summary>
		/// Gets all affected elements based on element that is moved.
		/// </summary>
		public static IEnumerable<IElement> GetAffectedElementsOnElementMoved(RiaSession session, IElement contextElement, IElement previousOwner)
		{
			// The element and the owner it left are both treated as affected; a null previous
			// owner stays in the list, and CalculateFormulaPropertiesForElements later skips null
			// entries.
			var elements = new List<IElement> { contextElement, previousOwner };
			return GetAffectedElements(session, elements);
		}

		/// <summary>
		/// Gets the affected elements based on element that is deleted.
		/// </summary>
		public static IEnumerable<IElement> GetAffectedElementsOnElementDeleted(RiaSession session, IElement contextElement)
		{
			var elements = new List<IElement> { contextElement };
			if (contextElement.Owner != null)
			{
				elements.Add(contextElement.Owner);
			}
			// Any of these relationships that are depends relationships are expanded to their
			// client and server elements in GetAffectedElements.
			elements.AddRange(contextElement.ServerArtifactRelationships);
			return GetAffectedElements(session, elements);
		}

		/// <summary>
		/// Gets the affected elements based on element that is updated.
		/// </summary>
		public static IEnumerable<IElement> GetAffectedElementsOnElementUpdated(RiaSession session, IElement contextElement)
		{
			var elements = new List<IElement> { contextElement };
			elements.AddRange(contextElement.ServerArtifactRelationships);
			return GetAffectedElements(session, elements);
		}

		/// <summary>
		/// Gets the affected elements based on element that is saved.
		/// </summary>
		public static IEnumerable<IElement> GetAffectedElementsOnElementSaved(RiaSession session, IElement contextElement)
		{
			var elements = new List<IElement> { contextElement };
			return GetAffectedElements(session, elements);
		}

		/// <summary>
		/// Returns the input elements plus the non-null client and server ends of each depends
		/// relationship among them, with duplicates removed. Expansion goes one level only, so
		/// added elements are not expanded again. Example: input A and R, where R links client C to
		/// server A, yields A, R and C, because Distinct drops the second A.
		/// </summary>
		private static IEnumerable<IElement> GetAffectedElements(RiaSession session, IEnumerable<IElement> elements)
		{
			var affectedElements = elements.ToList();
			foreach (var element in elements)
			{
				if (element is IDependsRelationship dependsRelationship)
				{
					// Currently all depends relations are included because:
					// - Change on client element may impact server element. Client -> Server needs to be included
					// - Change on server element may impact a client element in a different product perspective instance. Server -> Client needs to be included
					if (dependsRelationship.ClientElement != null)
					{
						affectedElements.Add(dependsRelationship.ClientElement);
					}
					if (dependsRelationship.ServerElement != null)
					{
						affectedElements.Add(dependsRelationship.ServerElement);
					}
				}
			}

			// Filter affected elements to avoid double element
			return affectedElements.Distinct().ToList();
		}

		/// <summary>
		/// When a configuration string is given, the type name read from its XML overrides the name
		/// passed in. An unknown name throws. The name that was used is written onto a non-null
		/// result, so the caller sees which implementation answered.
		/// </summary>
		public static FormulaConfigurationContentViewData QueryFormulaConfiguration(RiaSession session, IElement elementContext, string formulaPropertyTypeFullName, string formulaConfiguration)
		{
			var resultFormulaPropertyTypeFullName = formulaPropertyTypeFullName;
			XElement formulaConfigurationXml = null;
			if (!String.IsNullOrWhiteSpace(formulaConfiguration))
			{
				formulaConfigurationXml = FormulaPropertyConfigurationService.ReadFormulaConfigurationFromXml(formulaConfiguration, out resultFormulaPropertyTypeFullName);
			}

			if (!FormulaPropertyTypeFactory.TryGetFormulaPropertyType(resultFormulaPropertyTypeFullName, out var formulaPropertyType))
			{
				throw new Exception($"Formula PropertyType {resultFormulaPropertyTypeFullName} could not be found");
			}

			// With no configuration string, Init receives null XML.
			formulaPropertyType.Init(formulaConfigurationXml);

			var result = formulaPropertyType.QueryConfiguration(session, elementContext);
			if (result != null)
			{
				result.FormulaPropertyTypeFullName = resultFormulaPropertyTypeFullName;
			}
			return result;
		}

		public static void ActivateAndCalculateFormulaProperties(RiaSession session, IElement contextProjectOrOrganization, IStereoType stereoType)
		{
			// Only elements whose calculation is currently disabled are selected; they are
			// switched on and then calculated, while elements already enabled are left alone.
			var affectedElements = GetRecursiveElementsOfStereoType(session, contextProjectOrOrganization, stereoType, false);
			foreach (var element in affectedElements.OrderBy(elem => elem.Id))
			{
				element.CalculatedPropertiesEnabled = true;
			}
			CalculateFormulaPropertiesForElements(session, affectedElements);
		}

		public static void DeactivateAndResetFormulaProperties(RiaSession session, IElement contextProjectOrOrganization, IStereoType stereoType)
		{
			// The reverse of activation: selects enabled elements, disables each one and removes
			// its stored formula properties.
			var affectedElements = GetRecursiveElementsOfStereoType(session, contextProjectOrOrganization, stereoType, true);

			foreach (var element in affectedElements.OrderBy(elem => elem.Id))
			{
				element.CalculatedPropertiesEnabled = false;
				ResetFormulaProperties(session, element);
			}
		}

		/// <summary>
		/// Criteria for elements whose stereotype is the given one or any of its sub-stereotypes,
		/// whose CalculatedPropertiesEnabled equals the argument, and whose HierarchicalOwnerId
		/// starts with the context's HierarchicalOwnerId.
		/// </summary>
		private static IList<IElement> GetRecursiveElementsOfStereoType(RiaSession session, IElement contextProjectOrOrganization, IStereoType stereoType, bool calculatedPropertiesEnabled)
		{
			IList<IStereoType> containedStereoTypes = stereoType.GetStereoTypeWithAllSubStereoTypes(session, contextProjectOrOrganization);
			var criteria = session.GetNHibernateSession().CreateCriteria(typeof(IElement));

			criteria.Add(Restrictions.In("StereoType", containedStereoTypes.ToArray()));
			criteria.Add(Restrictions.Eq("CalculatedPropertiesEnabled", calculatedPropertiesEnabled));
			criteria.Add(Restrictions.Like("HierarchicalOwnerId", contextProjectOrOrganization.HierarchicalOwnerId + "%"));

			// For an organization, one exclusion per direct child organization and per project
			// removes elements lying beneath them, leaving only the organization's own level.
			if (contextProjectOrOrganization is Organization org)
			{
				foreach (var subOrg in org.ChildOrganizations)
				{
					criteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", subOrg.HierarchicalOwnerId + "%")));
				}

				foreach (var subProject in org.Projects)
				{
					criteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", subProject.HierarchicalOwnerId + "%")));
				}
			}

			return criteria.List<IElement>();
		}

		/// <summary>
		/// Recalculates every enabled element whose stereotype's HierarchicalSuperStereotypeId
		/// starts with that of the property type's parent stereotype, so sub-stereotypes are
		/// included, limited to the context's owner hierarchy.
		/// </summary>
		public static void CalculateFormulaProperties(RiaSession session, IElement elementContext, IPropertyType propertyType)
		{
			var hql = new System.Text.StringBuilder();
			hql.AppendLine(" SELECT e FROM IElement e ");
			hql.AppendLine(" INNER JOIN e.StereoType AS st");
			hql.AppendLine(" WHERE ");
			hql.AppendLine(" e.CalculatedPropertiesEnabled = 'true' ");
			hql.AppendLine(" AND ");
			hql.AppendLine("st.HierarchicalSuperStereotypeId Like :hierarchicalSuperStereotypeId");
			hql.AppendLine(" AND ");

			var hierarchicalOwnerIdCondition = "e.HierarchicalOwnerId Like :hierarchicalOwnerId";

			// Same exclusion as in GetRecursiveElementsOfStereoType, but as one correlated NOT
			// EXISTS over every project or organization the context directly owns, instead of one
			// condition per child.
			if (elementContext is Organization)
			{
				//Get elements that are not in hierarchy of project or organization owner of element context
				var hierarchicalOwnerIdNotInSubConditionCondition = $"not exists (select 1 from IElement context where context.EntityTypeName in ('Project', 'Organization')\t\t\t and context.Owner = {elementContext.Id} and e.HierarchicalOwnerId Like context.HierarchicalOwnerId + '%')";

				hierarchicalOwnerIdCondition =
					$"({hierarchicalOwnerIdCondition}) and ({hierarchicalOwnerIdNotInSubConditionCondition})";
			}

			hql.AppendLine(hierarchicalOwnerIdCondition);

			IList<IElement> affectedElements = session
				.GetNHibernateSession().CreateQuery(hql.ToString())
				.SetString("hierarchicalSuperStereotypeId", propertyType.Parent.HierarchicalSuperStereotypeId + "%")
				.SetString("hierarchicalOwnerId", elementContext.HierarchicalOwnerId + "%")
				.List<IElement>();

			CalculateFormulaPropertiesForElements(session, affectedElements);
		}

		/// <summary>
		/// Removes every property whose type is a formula property type; ToList takes a snapshot
		/// first so removal does not disturb the enumeration.
		/// </summary>
		public static void ResetFormulaProperties(RiaSession session, IElement contextElement)
		{
			foreach (var property in contextElement.AllProperties.Where(p => p.PropertyType.Type.IsFormulaPropertyTypeType()).ToList())
			{
				property.Remove();
			}
		}

		public static void CalculateFormulaPropertiesForElementsAndParents(RiaSession session, IEnumerable<IElement> contextElements)
		{
			// Parents may be deleted, so reload alle elements from database to avoid unnecessary failure 
			// NHibernate is unfortunately not able to filter on Ids with many collection entries.

			// Don't call session.Reload, otherwise get strange error on delete elements. 

			if (contextElements == null || !contextElements.Any())
			{
				return;
			}

			var elementsToRecalculate = new List<IElement>();

			// Rather than the passed elements, this recalculates the enabled elements whose ids
			// appear in their HierarchicalOwnerId chains, each reloaded by id and skipped if
			// missing or deleted.
			var ids = GetIdsOfElementsToRecalculate(session, contextElements);

			foreach (var id in ids)
			{
				var reloadedElement = EntityService.QueryEntity<IElement>(session, id);
				if (reloadedElement == null || reloadedElement.IsEntityDeleted)
				{
					continue;
				}

				elementsToRecalculate.Add(reloadedElement);
			}

			if (elementsToRecalculate.Any())
			{
				CalculateFormulaPropertiesForElements(session, elementsToRecalculate);
			}
		}

		public static void CalculateFormulaPropertiesForElements(RiaSession session, IEnumerable<IElement> contextElements)
		{
			if (contextElements == null || !contextElements.Any())
			{
				return;
			}

			// Shared across the whole batch, so each property type's configuration XML is parsed
			// and its implementation built once, not once per element.
			var cachedFormulaPropertyTypes = new Dictionary<IPropertyType, IFormulaPropertyType>();

			foreach (var element in contextElements)
			{
				if (element == null || element.IsEntityDeleted)
				{
					continue;
				}

				CalculateFormulaPropertiesForElement(session, element, cachedFormulaPropertyTypes);
			}
		}

		/// <summary>
		/// Collects the distinct ids from each element's comma-separated HierarchicalOwnerId, then
		/// asks the database which of them belong to elements with calculation enabled. Ids are
		/// sent in chunks of at most 500. Example: with 1200 ids and currentPos 1000, range is
		/// min(1499, 1199) = 1199, so GetRange takes the last 200.
		/// </summary>
		private static List<long> GetIdsOfElementsToRecalculate(RiaSession session, IEnumerable<IElement> contextElements)
		{
			var ids = new List<long>();

			var hierarchicalOwnerIds = new HashSet<string>();
			foreach (var element in contextElements)
			{
				if (string.IsNullOrEmpty(element.HierarchicalOwnerId))
				{
					continue;
				}
				// RemoveEmptyEntries drops blanks left by leading, trailing or doubled commas, and
				// the HashSet merges ancestors shared by several elements.
				var ownerIds = element.HierarchicalOwnerId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				hierarchicalOwnerIds.UnionWith(ownerIds);
			}
			if (!hierarchicalOwnerIds.Any())
			{
				return ids;
			}

			var hierarchicalOwnerIdList = hierarchicalOwnerIds.ToList();

			const int maxParamCount = 500;
			int currentPos = 0;
			while (hierarchicalOwnerIdList.Count > currentPos)
			{
				var range = Math.Min(currentPos + maxParamCount - 1, hierarchicalOwnerIdList.Count - 1);
				var sectionWithMaxParamCount = hierarchicalOwnerIdList.GetRange(currentPos, range - currentPos + 1);
				currentPos = range + 1;

				var sql = "SELECT IElementId FROM IElement WHERE CalculatedPropertiesEnabled != 0 And IElementId In (:ids)";
				var query = session.GetNHibernateSession().CreateSQLQuery(sql);
				query.SetParameterList("ids", sectionWithMaxParamCount);
				ids.AddRange(query.List<long>());
			}
			return ids;
		}

		private static void CalculateFormulaPropertiesForElement(RiaSession session, IElement element, Dictionary<IPropertyType, IFormulaPropertyType> cachedFormulaPropertyTypes)
		{
			// Elements with calculation disabled keep whatever property values they already have.
			if (!element.CalculatedPropertiesEnabled)
			{
				return;
			}

			// Property types are taken from the stereotype as seen in the element's own context,
			// keeping only formula ones.
			var formulaPropertyTypes = element.StereoType
				.GetPropertyTypes(element.GetElementContext())
				.Where(pt => pt.Type == PropertyTypeType.PTT_FORMULAPROPERTY);

			foreach (var propertyType in formulaPropertyTypes)
			{
				CalculateFormulaProperty(session, element, propertyType, cachedFormulaPropertyTypes);
			}
		}

		private static void CalculateFormulaProperty(RiaSession session, IElement element, IPropertyType propertyType, Dictionary<IPropertyType, IFormulaPropertyType> cachedFormulaPropertyTypes)
		{
			// A property type without a formula configuration is cached as null, and this call
			// then skips it.
			var formulaPropertyType = GetFormulaPropertyType(propertyType, cachedFormulaPropertyTypes);
			if (formulaPropertyType == null)
			{
				return;
			}
			// Only a long result is stored; any other value, including null, sets ValueAsLong to
			// null.
			var calculatedValue = formulaPropertyType.CalculateValue(session, element);

			var property = element.AllProperties.FirstOrDefault(p => p.PropertyType == propertyType);
			if (property == null)
			{
				property = new IProperty
				{
					PropertyType = propertyType,
					Parent = element
				};
				// A newly created property is registered with the session before its value is
				// assigned.
				session.SaveOrUpdate(property);
			}
			property.ValueAsLong = calculatedValue is long formulaValue ? formulaValue : null;
		}

		private static IFormulaPropertyType GetFormulaPropertyType(IPropertyType propertyType, Dictionary<IPropertyType, IFormulaPropertyType> cachedFormulaPropertyTypes)
		{
			
			// A cached null is returned as well, so a property type that yields no implementation
			// is not read again within the batch.
			if (cachedFormulaPropertyTypes.TryGetValue(propertyType, out var cachedPropertyType))
			{
				return cachedPropertyType;
			}

			IFormulaPropertyType formulaPropertyType = null;
			if (!string.IsNullOrWhiteSpace(propertyType.FormulaConfiguration))
			{
				var formulaConfigurationXml = FormulaPropertyConfigurationService.ReadFormulaConfigurationFromXml(propertyType.FormulaConfiguration, out var formulaPropertyTypeFullName);

				// A configuration that names no type also leads to a cached null, while a name
				// unknown to the factory throws.
				if (!string.IsNullOrWhiteSpace(formulaPropertyTypeFullName))
				{
					if (!FormulaPropertyTypeFactory.TryGetFormulaPropertyType(formulaPropertyTypeFullName, out formulaPropertyType))
					{
						throw new Exception($"Formula PropertyType {formulaPropertyTypeFullName} could not be found");
					}

					formulaPropertyType.Init(formulaConfigurationXml);
				}
			}
			cachedFormulaPropertyTypes.Add(propertyType, formulaPropertyType);
			return formulaPropertyType;
		}
	}
}
