/*
 * Checks that the element's hierarchy has no elements outside an allowed set of ids. Param has the
 * form "Stereotype?id|id|...". Invoke builds a raw SQL COUNT over elements whose hierarchical
 * owner id starts with the element's own. The count is narrowed to the stereotype or its
 * sub-stereotypes unless the name is empty or "*". It also excludes the listed ids, which are
 * bound as a parameter list. The predicate holds when the count is zero. The stereotype id lookup
 * is cached per session and project, like in the hierarchy-stereotype predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the hierarchy of the element, limited to the stereotype named before '?',
	/// contains no elements other than the '|'-separated ids following it.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class ElementChildrenContainsAllIdsIn : PredicateBase<IElement>
	{
		/// <summary>
		/// Separate session-data key, so this dictionary does not share entries with the other
		/// predicates' caches.
		/// </summary>
		private static readonly string ElementChildrenContainsAllIdsInPredicateCacheKey = "ElementChildrenContainsAllIdsInePredicateCache";

		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			if (element == null) throw new ArgumentNullException(nameof(element));

			if (string.IsNullOrEmpty(param)) return true;
			
			// "Diagram?12|34" yields the name "Diagram", and removing the name plus the '?' leaves
			// "12|34".
			var stereoTypeName = param.Split('?')[0];
			param = param.Remove(0, stereoTypeName.Length + 1);
			
			// Blank segments are dropped, so "Diagram?" or "Diagram?|" leaves no ids to exclude.
			var notToFindElements = param.Split('|').Where(s=>!string.IsNullOrWhiteSpace(s));

			string query = string.Empty;

			// An empty name ("?12") or "*" drops the stereotype join and counts every element in
			// the hierarchy.
			if (string.IsNullOrEmpty(stereoTypeName) || stereoTypeName == "*")
			{
				query = "SELECT Count(1) FROM IElement ";
				query += string.Format("WHERE HierarchicalOwnerId like '{0}%' ", element.HierarchicalOwnerId);

				// The placeholder is added only when there are ids; the binding step below applies
				// the same condition, so the two must stay in step.
				if (notToFindElements.Any())
					query += "AND IElementId not In (:notToFindElements)";

				query += ";";
			}
			else
			{
				var project = session.GetProjectOrDefault();
				
				if(!TryGetStereoTypeHierarchicalSuperStereoTypeIdFromCache(session, project, stereoTypeName, out var stereoType))
				{
					// The result is cached even when it is null, so the lookup is not repeated
					// within the session.
					stereoType = project.GetStereoTypeHierarchicalIdByName(session, stereoTypeName);
					AddStereoTypeHierarchicalSuperStereoTypeIdToCache(session, project, stereoTypeName, stereoType);
				}

				query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
				query += string.Format("WHERE HierarchicalOwnerId like '{0}%' ", element.HierarchicalOwnerId);
				// A null id formats as an empty string, which turns this filter into LIKE '%'.
				query += string.Format("AND HierarchicalSuperStereotypeId like '{0}%' ", stereoType);

				if (notToFindElements.Any())
					query += "AND IElementId not In (:notToFindElements)";

				query += ";";
			}


			var sessionQuery = session.GetNHibernateSession().CreateSQLQuery(query);
			// The ids are bound as a list parameter, not written into the SQL text.
			if (notToFindElements.Any())
				sessionQuery.SetParameterList("notToFindElements", notToFindElements.ToList());
			// Zero means every element in the hierarchy, filtered by stereotype, is among the
			// listed ids; with no ids listed, the hierarchy must hold no such element at all.
			var hasDiagram = sessionQuery.UniqueResult<int>() == 0;
			return hasDiagram;
		}

		private bool TryGetStereoTypeHierarchicalSuperStereoTypeIdFromCache(RiaSession session, Project project, string stereoTypeName, out string stereoTypeHierarchicalId)
		{
			return GetStereoTypeHierarchicalSuperStereoTypeIdCache(session).TryGetValue(GetKey(project, stereoTypeName), out stereoTypeHierarchicalId);
		}

		private void AddStereoTypeHierarchicalSuperStereoTypeIdToCache(RiaSession session, Project project, string stereoTypeName, string stereoTypeHierarchicalId)
		{
			GetStereoTypeHierarchicalSuperStereoTypeIdCache(session).Add(GetKey(project, stereoTypeName), stereoTypeHierarchicalId);
		}

		private string GetKey(Project project, string stereoTypeName)
		{
			var projectId = project == null ? 0 : project.Id;
			return $"{projectId}_{stereoTypeName}";
		}

		private IDictionary<string, string> GetStereoTypeHierarchicalSuperStereoTypeIdCache(RiaSession session)
		{
			if (!session.TryGetExtendedSessionData<IDictionary<string, string>>(ElementChildrenContainsAllIdsInPredicateCacheKey, out var cache))
			{
				cache = new Dictionary<string, string>();
				session.SetExtendedSessionData(ElementChildrenContainsAllIdsInPredicateCacheKey, cache);
			}

			return cache;
		}
	}
}
