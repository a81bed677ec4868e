using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	/// <summary>
	/// Static utility class for extensions to Organizations
	/// </summary>
	public static class OrganizationExtension
	{
		/// <summary>
		///Gets the top most <see cref="Organization"/> the parameter <see cref="Organization"/> resides in.
		/// If the parameter has no parent <see cref="Organization"/> itself will be returned.
		/// If the passed <see cref="Organization"/> is NULL <see cref="Organization"/> NULL is returned
		/// </summary>
		/// <param name="entity">The <see cref="Organization"/> that a parent will be found for</param>
		/// <returns>The top most <see cref="Organization"/> that entity resides in</returns>
		public static Organization GetTopmostOrganization(this Organization entity)
		{
			if (entity == null) { return null; }

			var parentOrganization = entity;

			// Follows ParentOrganization until it reaches null. An organization without a parent
			// is returned unchanged.
			while (parentOrganization.ParentOrganization != null)
			{
				parentOrganization = parentOrganization.ParentOrganization;
			}

			return parentOrganization;
		}

		/// <summary>
		/// The topmost <see cref="Organization"/> of a project or organization context; NULL for
		/// any other element or NULL.
		/// </summary>
		public static Organization GetTopmostOrganizationOrDefault(this IElement context)
		{
			if (context is Project project) { return project.GetTopmostOrganization(); }

			return (context as Organization).GetTopmostOrganization();
		}

		/// <summary>
		/// List the current <see cref="Organization"/> and its owning organizations in a string. 
		/// </summary>
		/// <param name="entity"> Contects of the given <see cref="Organization"/> will be listed in string. </param>
		/// <param name="seperator"> How the value names are seperated from each other </param>
		/// <param name="addSeperatorToEnd">Should the seperator be added at the end of string that could be used for name</param>
		/// <returns> The names of this <see cref="Organization"/> and its owners that are also an <see cref="Organization"/>, from the top most downwards, in a string </returns>
		public static string GetOrganizationHierarchy(this Organization entity, string seperator, bool addSeperatorToEnd)
		{
			if (entity == null) { return string.Empty; }

			var valueList = new List<string>();
			// Walks upward through Owner and stops at the first owner that is not an Organization.
			// This yields the names bottom-up, so the list is reversed before joining.
			for (var iElement = entity; iElement != null; iElement = iElement.Owner as Organization)
			{
				if (string.IsNullOrEmpty(iElement.Name))
				{
					// An unnamed organization keeps its place in the path as " - ", so the number
					// of separators always equals the depth. For example, a top organization "A"
					// with an unnamed child and a grandchild "C", using "/", gives "A/ - /C".
					valueList.Add(" - ");
					continue;
				}
				valueList.Add(iElement.Name);
			}

			// The loop always adds the non-null entity, so the list is never empty at this point.
			if (valueList.Count == 0) { return string.Empty; }
			valueList.Reverse();

			var mergedString = string.Join(seperator, valueList);

			// With addSeperatorToEnd set, "A/B" becomes "A/B/", ready to have a further name
			// appended.
			return addSeperatorToEnd ? mergedString + seperator : mergedString;
		}

		/// <summary>
		/// Tries to get a profile with the specified name from the given organization
		/// </summary>
		/// <param name="organization"></param>
		/// <param name="name"></param>
		/// <returns>the profile with the given name, if it exists, otherwise null</returns>
		public static Profile TryGetProfileByName(this Organization organization, string name)
		{
			if (string.IsNullOrEmpty(name)) { return null; }
			// Ordinal, case-sensitive comparison. A profile whose Name is null throws here rather
			// than being skipped.
			return organization.Profiles.FirstOrDefault(profile => profile.Name.Equals(name));
		}

		/// <summary>
		/// Gets the id of the passed organization as well the ids of all
		/// projects the organization and its child organizations contain (recursive).
		/// </summary>
		/// <param name="organization">The organization for which to retrieve the ids</param>
		/// <returns>An enumerator for the id of the organization as well the ids of all
		/// projects and child organizations the organization contains (recursive)</returns>
		public static IEnumerable<long> GetOrganizationAndProjectIds(this Organization organization)
		{
			yield return organization.Id;

			foreach (var project in organization.Projects)
			{
				yield return project.Id;
			}

			// Recurses depth first. Each level yields its own id, then its projects, then each
			// child's subtree in turn. The sequence is lazy, so the collections are read only
			// while the caller enumerates.
			foreach (var id in organization.ChildOrganizations.SelectMany(co => co.GetOrganizationAndProjectIds()))
			{
				yield return id;
			}
		}

		/// <summary>
		/// Gets the id of the passed organization as well the ids of all
		/// organizations and projects the organization contains (recursive).
		/// </summary>
		/// <param name="organization">The organization for which to retrieve the ids</param>
		/// <returns>A list for the id of the organization as well the ids of all
		/// organizations and projects the organization contains (recursive)</returns>
		public static IList<long> GetOrganizationAndProjectIds(this Organization organization, RiaSession session)
		{
			return organization.GetOrganizationAndProjectIds(session.GetNHibernateSession());
		}

		public static IList<long> GetOrganizationAndProjectIds(this Organization organization, ISession session)
		{
			// Prefix match on the stored hierarchical owner path: the appended "%" also matches
			// the organization's own row, so its id comes back along with every organization and
			// project beneath it. Unlike the recursive overload, this runs a single query and
			// needs no loaded child collections.
			return session.CreateSQLQuery("SELECT IElementID FROM IElement WHERE EntityTypeName IN ('Organization', 'Project') AND HierarchicalOwnerID LIKE :ownerPattern")
				.SetParameter("ownerPattern", organization.HierarchicalOwnerId + "%")
				.List<long>();
		}

		/// <summary>
		/// Gets the ids of organizations that are children of the given parent organization.
		/// </summary>
		/// <param name="organization">The parent organization</param>
		/// <param name="session"></param>
		/// <returns>The ids of all organizations that are children of the parent organization.</returns>
		public static IList<long> GetChildOrganizationIds(this Organization organization, ISession session)
		{
			if (organization == null)
			{
				return new List<long>();
			}

			return session.CreateSQLQuery(
				"SELECT [OrganizationID] FROM [Organization] JOIN [IElement] ON [IElementID] = [OrganizationID] WHERE [HierarchicalOwnerId] LIKE :ownerPattern")
				.SetParameter("ownerPattern", organization.HierarchicalOwnerId + "_%")
				.List<long>();
		}

		/// <summary>
		/// Gets all IPropertyTypes within a given organization, ie. the organzation in whose profiles the IPropertyTypes are placed
		/// </summary>
		/// <param name="contextOrganization">The organization to find IPropertyTypes in</param>
		/// <param name="session"></param>
		/// <returns>All IPropertyTypes in contextOrganization</returns>
		public static IList<IPropertyType> GetOrganizationPropertyTypes(this Organization contextOrganization, RiaSession session)
		{
			var criteria = session.GetNHibernateSession().CreateCriteria<IPropertyType>();
			criteria.Add(Restrictions.Eq("ContextOrganization", contextOrganization));

			// Criteria results may be NHibernate proxies, so each one is unproxied before being
			// returned.
			return criteria.List<IPropertyType>().Select(elem => EntityService.UnproxyEntity<IPropertyType>(session, elem)).ToList();
		}

		/// <summary>
		/// Gets the <see cref="IStereoType"/> of the given <see cref="Type"/>
		/// </summary>
		/// <param name="organization">The organization that has the stereotype</param>
		/// <param name="session"></param>
		/// <param name="entityType">The type that the <see cref="IStereoType"/> belongs to</param>
		/// <returns>The <see cref="IStereoType"/> of the passed type</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IStereoType GetStereoTypeByType(this Organization organization, RiaSession session, Type entityType)
		{
			var stereoTypeName = string.Empty;
			// A stereotype mapped directly from the type's full name takes precedence over the
			// name table below. The table is only consulted when that lookup fails.
			if(IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, entityType.FullName, out var stereoType))
			{
				return stereoType;
			}

			if (entityType == typeof(IPackage)) { stereoTypeName = "Package"; }
			else if (entityType == typeof(IClass)) { stereoTypeName = "Class"; }
			else if (entityType == typeof(IUseCase)) { stereoTypeName = "UseCase"; }
			else if (entityType == typeof(IActor)) { stereoTypeName = "Actor"; }
			else if (entityType == typeof(IAttribute)) { stereoTypeName = "Attribute"; }
			else if (entityType == typeof(IClassProperty)) { stereoTypeName = "Property"; }
			else if (entityType == typeof(IMethod)) { stereoTypeName = "Method"; }
			else if (entityType == typeof(ICommunicatesRelationship)) { stereoTypeName = "CommunicatesRelationship"; }
			else if (entityType == typeof(IExtendsRelationship)) { stereoTypeName = "ExtendsRelationship"; }
			else if (entityType == typeof(IUsesRelationship)) { stereoTypeName = "UsesRelationship"; }
			else if (entityType == typeof(IActorGeneralization)) { stereoTypeName = "ActorGeneralization"; }
			else if (entityType == typeof(IUseCaseGeneralization)) { stereoTypeName = "UseCaseGeneralization"; }
			else if (entityType == typeof(IAbstractDiagram)) { stereoTypeName = "AbstractDiagram"; }
			else if (entityType == typeof(IDomainElement)) { stereoTypeName = "DomainElement"; }
			else if (entityType == typeof(IDomainDependency)) { stereoTypeName = "DomainDependency"; }
			else if (entityType == typeof(IAssociation)) { stereoTypeName = "Association"; }
			else if (entityType == typeof(IAggregation)) { stereoTypeName = "Aggregation"; }
			else if (entityType == typeof(IClassEvent)) { stereoTypeName = "Event"; }
			else if (entityType == typeof(IDelegate)) { stereoTypeName = "Delegate"; }
			else if (entityType == typeof(IEnumeration)) { stereoTypeName = "Enumeration"; }
			else if (entityType == typeof(IUninterpretedTextField)) { stereoTypeName = "TextField"; }
			else if (entityType == typeof(IDependsRelationship)) { stereoTypeName = "DependsRelationship"; }
			else { stereoTypeName = entityType.Name; }

			// Throws ArgumentException when no stereotype with the derived name is found, so
			// callers cannot tell an unknown type from a missing stereotype.
			return organization.GetStereoTypeByName(session, stereoTypeName);
		}

		/// <summary>
		/// Gets the <see cref="IStereoType"/> with the given name
		/// </summary>
		/// <param name="organization">The organization that has the stereotype</param>
		/// <param name="session"></param>
		/// <param name="name">The name of the stereotype</param>
		/// <returns>The <see cref="IStereoType"/> belonging to the passed <see cref="Organization"/> and given name</returns>
		/// <exception cref="ArgumentNullException">If session is null or name is null or empty</exception>
		/// <exception cref="ArgumentException">If there is no IStereoType in the given organization's Profiles with the given name</exception>
		public static IStereoType GetStereoTypeByName(this Organization organization, RiaSession session, string name)
		{
			// The name is checked before the session, so when both are invalid the exception names
			// "name".
			if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
			if (session == null) { throw new ArgumentNullException("session"); }

			var stereoType =
				session.GetNHibernateSession().CreateCriteria(typeof(IStereoType))
					.Add(Restrictions.Eq("Name", name))
					.List<IStereoType>().FirstOrDefault(foundStereo => foundStereo.ContextKind == StereoTypeContextKind.Global || foundStereo.ParentAsOrganization == organization);

			if (stereoType == null) throw new ArgumentException(string.Format("StereoType {0} does not exist.", name));

			return stereoType;
		}

		/// <summary>
		/// Gets the <see cref="IStereoType"/> with the given name
		/// </summary>
		/// <param name="organization">The organization that has the stereotype</param>
		/// <param name="session"></param>
		/// <param name="name">The name of the stereotype</param>
		/// <param name="stereoType">The <see cref="IStereoType"/> belonging to the passed <see cref="Organization"/> and given name, or null</param>
		/// <returns>True if the <see cref="IStereoType"/> was found, otherwise false</returns>
		public static bool TryGetStereoTypeByName(this Organization organization, RiaSession session, string name, out IStereoType stereoType)
		{
			stereoType = null;
			if (!string.IsNullOrEmpty(name))
			{
				// Any exception from the lookup, including a missing session or a missing
				// stereotype, is swallowed and reported as false.
				try
				{
					stereoType = organization.GetStereoTypeByName(session, name);
				}
				catch
				{
					// ignored
				}
			}
			return stereoType != null;
		}
	}
}
