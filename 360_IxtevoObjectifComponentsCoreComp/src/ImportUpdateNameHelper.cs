using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.RiaFramework.RiaServices;
using static Ixtevo.RiaFramework.RiaServices.EntityService;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	/// <summary>
	/// Provides name update helper methods for use during entity import 
	/// (import of placeholders, uums) or replication.
	/// </summary>
	public static class ImportUpdateNameHelper
	{
		#region Placeholder Helpers

		/// <summary>
		/// These constants are regular expressions, not literal text: "\\$" matches a literal
		/// dollar sign and the braces match literally. With RegexOptions.IgnoreCase,
		/// "{$ProjectName}" is matched as well as "{$projectName}".
		/// </summary>
		public const string ProjectNamePlaceholder = "{(\\$projectName)}";
		public const string ProjectIdPlaceholder = "{(\\$projectID)}";
		public const string OrganizationNamePlaceholder = "{(\\$organizationName)}";
		public const string OrganizationIdPlaceholder = "{(\\$organizationID)}";
		public const string UserNamePlaceholder = "{(\\$userName)}";
		public const string ShortDatePlaceholder = "{(\\$shortDate)}";

		/// <summary>
		/// Pairs a placeholder's replacement text with the hierarchical ids of the created
		/// organizations or projects where it may be resolved.
		/// </summary>
		private class PlaceholderToContextHidMap
		{
			public PlaceholderToContextHidMap(string replacementName, IList<string> contextHids)
			{
				ReplacementName = replacementName;
				ContextHids = contextHids;
			}

			public string ReplacementName { get; private set; }
			public IList<string> ContextHids { get; private set; }
		}

		/// <summary>
		/// This method checks if the organization or project contains placeholders which have to be resolved with available context.
		/// If placeholders are found which are not in active context the placeholders will remain unresolved 
		/// </summary>
		/// <param name="session"></param>
		/// <param name="organization"></param>
		/// <param name="settings"></param>
		public static void ApplyOrganizationPlaceholderName(RiaSession session, Organization organization, CreateOrgOrProjectImportSettings settings)
		{
			if (organization == null)
			{
				return;
			}

			IList<EntityId> insertedEntityIds = new List<EntityId>();
			IList<EntityId> updatedEntityIds = new List<EntityId>();
			IList<EntityId> deletedEntityIds = new List<EntityId>();

			// The session is flushed first so that GetModifiedEntityIds also reports the entities
			// inserted by the import.
			session.Flush();
			EntityService.GetModifiedEntityIds(session, insertedEntityIds, updatedEntityIds, deletedEntityIds);

			// this should contain all pattern entities, because they dont get a placeholder replacement (official handling)

			var patterns = GetEntities<Pattern>(session, insertedEntityIds);
			// Placeholders are resolved per created organization or project. Their hierarchical
			// ids limit each resolution to its own subtree.
			var createdOrganizations = GetEntities<Organization>(session, insertedEntityIds);
			var createdProjects = GetEntities<Project>(session, insertedEntityIds);
			List<string> organizationOrProjectHids = createdOrganizations.Select(o => o.HierarchicalOwnerId).Union(createdProjects.Select(o => o.HierarchicalOwnerId)).ToList();
			// all physical entities inside the org or project
			var placeholderElements = GetPlaceholderElements(session, insertedEntityIds, patterns);

			var orgOrProjectPlaceholders = GetOrgOrProjectPlaceholders(settings, createdOrganizations, createdProjects);

			// When settings is null, no import placeholders are collected. Only the built-in
			// organization and project placeholders are resolved then.
			ApplyOrganizationsPlaceholderNames(session, organization, placeholderElements, orgOrProjectPlaceholders, organizationOrProjectHids, settings?.CreateAsTemplate ?? false);
		}

		public static void ApplyProjectPlaceholderName(RiaSession session, Project project, CreateOrgOrProjectImportSettings settings)
		{
			if (project == null)
			{
				return;
			}

			IList<EntityId> insertedEntityIds = new List<EntityId>();
			IList<EntityId> updatedEntityIds = new List<EntityId>();
			IList<EntityId> deletedEntityIds = new List<EntityId>();

			session.Flush();
			EntityService.GetModifiedEntityIds(session, insertedEntityIds, updatedEntityIds, deletedEntityIds);

			// this should contain all pattern entities, because they dont get a placeholder replacement (official handling)
			var patterns = GetEntities<Pattern>(session, insertedEntityIds);

			// A project import has a single context, so every placeholder from the settings
			// applies to every element without filtering by hierarchy.
			var placeholders = GetPlaceholders(settings);

			foreach (var item in GetPlaceholderElements(session, insertedEntityIds, patterns))
			{
				ApplyPlaceholderNames(project, placeholders, item, item.Name, settings?.CreateAsTemplate ?? false);
			}
		}

		/// <summary>
		/// Resolves org and project placeholders. Org placeholders have context of parent org and all its child projects with all of its child elements.
		/// To resolve the project placeholders with context of child project and its child elements information is stored in the createdProjects list.
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="createdOrganizations"></param>
		/// <param name="createdProjects"></param>
		/// <returns></returns>
		private static IDictionary<string, PlaceholderToContextHidMap> GetOrgOrProjectPlaceholders(CreateOrgOrProjectImportSettings settings, IList<Organization> createdOrganizations, IList<Project> createdProjects)
		{
			IDictionary<string, PlaceholderToContextHidMap> placeholders = new Dictionary<string, PlaceholderToContextHidMap>();

			if (settings == null)
			{
				return placeholders;
			}

			foreach (var importPlaceholder in settings.Placeholders)
			{
				// An import placeholder is kept only if at least one of its listed context
				// organizations or projects was actually created in this import.
				var contextOrganizationHids = MapTemplateUuidToCreatedElementsHid(importPlaceholder.Value, createdOrganizations.ToList<IElement>());
				var contextProjectHids = MapTemplateUuidToCreatedElementsHid(importPlaceholder.Value, createdProjects.ToList<IElement>());

				if (contextOrganizationHids.Any() || contextProjectHids.Any())
				{
					var placeholderReplacement = CreatePlaceholderReplacement(importPlaceholder, settings.CreateAsTemplate);
					// The settings keys are unique, so the wrapped keys "{key}" are unique too and
					// Add does not hit a duplicate.
					placeholders.Add(placeholderReplacement.Item1, new PlaceholderToContextHidMap(placeholderReplacement.Item2, contextOrganizationHids.Union(contextProjectHids).ToList()));
				};
			}

			return placeholders;
		}

		/// <summary>
		/// Maps template uuids in the high level import placeholder to all organization or project hids that have the stored.
		/// </summary>
		/// <param name="importPlaceholder"></param>
		/// <param name="createdElements"></param>
		/// <returns></returns>
		private static IList<string> MapTemplateUuidToCreatedElementsHid(CreateOrgOrProjectPlaceholderSetting importPlaceholder, IList<IElement> createdElements)
		{
			IList<string> createdOrganizationOrProjectHierarchicalIds = new List<string>();

			// A placeholder with no context list resolves nowhere, so it yields no hids.
			if (importPlaceholder == null || importPlaceholder.ContextProjectsOrOrganizations == null)
			{
				return createdOrganizationOrProjectHierarchicalIds;
			}

			foreach (var createdElement in createdElements)
			{
				if (importPlaceholder.ContextProjectsOrOrganizations.Contains(createdElement.Ouid))
				{
					createdOrganizationOrProjectHierarchicalIds.Add(createdElement.HierarchicalOwnerId);
				}
			}

			return createdOrganizationOrProjectHierarchicalIds;
		}

		/// <summary>
		/// Resolves organization and project placeholders with element contexts. Basically resolves org placeholders first 
		/// before compiling all placeholders for the created project.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="organization"></param>
		/// <param name="placeholderElements"></param>
		/// <param name="placeholders"></param>
		/// <param name="organizationOrProjectHids"></param>
		/// <param name="createAsTemplate"></param>
		private static void ApplyOrganizationsPlaceholderNames(RiaSession session, Organization organization, IList<IElement> placeholderElements, IDictionary<string, PlaceholderToContextHidMap> placeholders, IList<string> organizationOrProjectHids, bool createAsTemplate)
		{
			// This organization's own elements are handled first, then child organizations, then
			// projects. Every resolved element is removed from the shared list, so the method
			// stops early once the list is empty.
			ApplyOrganizationPlaceholderNames(session, organization, placeholderElements, placeholders, organizationOrProjectHids, createAsTemplate);

			// only continue if there are elements left to resolve
			if (!placeholderElements.Any())
			{
				return;
			}

			foreach (var childOrganization in organization.ChildOrganizations)
			{
				ApplyOrganizationsPlaceholderNames(session, childOrganization, placeholderElements, placeholders, organizationOrProjectHids, createAsTemplate);

				if (!placeholderElements.Any())
				{
					return;
				}
			}

			foreach (var childProject in organization.Projects)
			{
				ApplyProjectPlaceholderNames(session, childProject, placeholderElements, placeholders, createAsTemplate);

				if (!placeholderElements.Any())
				{
					return;
				}
			}
		}

		/// <summary>
		/// Resolves organization placeholders.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="organization"></param>
		/// <param name="placeholderElements"></param>
		/// <param name="placeholders"></param>
		/// <param name="organizationOrProjectHids"></param>
		/// <param name="createAsTemplate"></param>
		private static void ApplyOrganizationPlaceholderNames(RiaSession session, Organization organization, IList<IElement> placeholderElements, IDictionary<string, PlaceholderToContextHidMap> placeholders, IList<string> organizationOrProjectHids, bool createAsTemplate)
		{
			// org context runs over all new created orgs and projects,
			// so we need to make sure that we only resolve elements of this organization and not those of created child organizations or projects
			var orgOrProjectContextPlaceholders = GetProjectOrOrgPlaceholders(organization.HierarchicalOwnerId, placeholders);
			// These are the hids of created organizations or projects strictly below this one.
			// Elements under them are left for their own, narrower context.
			var placeholderIntanceOrgOrProjectHids = organizationOrProjectHids.Where(i => i.StartsWith(organization.HierarchicalOwnerId) && i != organization.HierarchicalOwnerId).ToList();

			// resolve the org placeholder only for the current created org, scope is still the full org and project hierachy
			foreach (var item in placeholderElements.Where(i => i.HierarchicalOwnerId.StartsWith(organization.HierarchicalOwnerId)).ToList())
			{
				// elements inside created child organizations or projects are resolved later in their own context
				if (!placeholderIntanceOrgOrProjectHids.Any(pi => item.HierarchicalOwnerId.StartsWith(pi)))
				{
					// The element is removed from the shared list before renaming, so no later
					// context resolves it a second time.
					placeholderElements.Remove(item);
					ApplyPlaceholderNames(organization, orgOrProjectContextPlaceholders, item, item.Name, createAsTemplate);
				}
			}
		}

		/// <summary>
		/// Resolves project placeholders.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="project"></param>
		/// <param name="placeholderElements"></param>
		/// <param name="placeholders"></param>
		/// <param name="createAsTemplate"></param>
		private static void ApplyProjectPlaceholderNames(RiaSession session, Project project, IList<IElement> placeholderElements, IDictionary<string, PlaceholderToContextHidMap> placeholders, bool createAsTemplate)
		{
			var orgOrProjectContextPlaceholders = GetProjectOrOrgPlaceholders(project.HierarchicalOwnerId, placeholders);

			// A project takes every element still left under its hid, because nothing deeper was
			// created as a separate context.
			foreach (var item in placeholderElements.Where(i => i.HierarchicalOwnerId.StartsWith(project.HierarchicalOwnerId)).ToList())
			{
				placeholderElements.Remove(item);
				ApplyPlaceholderNames(project, orgOrProjectContextPlaceholders, item, item.Name, createAsTemplate);
			}
		}

		/// <summary>
		/// Gets all placeholders where the parents last hierachical ID (org or project) is part of the item hierarchical id.
		/// This insures that at import time only high level placeholders are resolved, that are in order with the organization 
		/// hierarchy. The organization hierarchy is the most generous contexts for resolving high-level placeholders
		/// </summary>
		/// <param name="contextHid"></param>
		/// <param name="placeholders"></param>
		/// <returns></returns>
		private static IDictionary<string, string> GetProjectOrOrgPlaceholders(string contextHid, IDictionary<string, PlaceholderToContextHidMap> placeholders)
		{
			IDictionary<string, string> orgOrProjectPlaceholders = new Dictionary<string, string>();

			// A placeholder applies when this context hid starts with one of its context hids.
			// That means the context is the placeholder's organization or project, or lies beneath
			// it. For example, context "A.B" matches placeholder context "A".
			foreach (var placeholder in placeholders.Where(placeholder => placeholder.Value.ContextHids.Any(contextHid.StartsWith)))
			{
				orgOrProjectPlaceholders.Add(placeholder.Key, placeholder.Value.ReplacementName);
			}

			return orgOrProjectPlaceholders;
		}

		private static IDictionary<string, string> GetPlaceholders(CreateOrgOrProjectImportSettings settings)
		{
			IDictionary<string, string> placeholders = new Dictionary<string, string>();

			if (settings?.Placeholders == null)
			{
				return placeholders;
			}

			foreach (var item in settings.Placeholders)
			{
				var placeholderReplacement = CreatePlaceholderReplacement(item, settings.CreateAsTemplate);
				placeholders.Add(placeholderReplacement.Item1, placeholderReplacement.Item2);
			}

			return placeholders;
		}

		/// <summary>
		/// Gets all entities of the generic type for specific entity type.
		/// </summary>
		/// <typeparam name="TEntityType"></typeparam>
		/// <param name="session"></param>
		/// <param name="insertedEntityIds"></param>
		/// <returns></returns>
		private static IList<TEntityType> GetEntities<TEntityType>(RiaSession session, IList<EntityId> insertedEntityIds) where TEntityType : IElement
		{
			IList<TEntityType> patterns = new List<TEntityType>();

			// Only an exact type name match counts, so instances of subtypes are not returned
			// here.
			foreach (var id in insertedEntityIds.Where(id => id.EntityTypeId == typeof(TEntityType).FullName).ToList())
			{
				TEntityType pattern = EntityService.QueryEntity<TEntityType>(session, id);

				if (pattern == null)
				{
					continue;
				}

				patterns.Add(pattern);
			}

			return patterns;
		}

		/// <summary>
		/// Gets all elements that can potentially be replaced by placeholders. Elements in patterns are not considered for placeholder replacement (official behaviour).
		/// </summary>
		/// <param name="session"></param>
		/// <param name="insertedEntityIds"></param>
		/// <returns></returns>
		private static IList<IElement> GetPlaceholderElements(RiaSession session, IList<EntityId> insertedEntityIds, IList<Pattern> patterns)
		{
			IList<IElement> placeholderElements = new List<IElement>();

			// Here the super type id is matched, so every element kind is a candidate.
			foreach (var id in insertedEntityIds.Where(id => id.EntitySuperTypeId == typeof(IElement).FullName).ToList())
			{
				IElement element = EntityService.QueryEntity<IElement>(session, id);

				if (element == null)
				{
					continue;
				}

				// Names without "{" cannot hold a placeholder and are skipped cheaply before the
				// pattern check.
				if (!element.Name.Contains("{"))
				{
					continue;
				}

				if (IsInPattern(element, patterns))
				{
					continue;
				}

				placeholderElements.Add(element);
			}

			return placeholderElements;
		}

		/// <summary>
		/// Applies the passed placholders to a new boundary entity name. Also enforces non-placeholder technical name constraints for classes and packages.
		/// </summary>
		/// <param name="placeholderNames"></param>
		/// <param name="entity"></param>
		public static void ApplyPlaceholderNames(IElement orgOrProject, IDictionary<string, string> placeholderNames, object entity, string newName, bool createAsTemplate)
		{
			// Anything that is not an IElement is left untouched.
			if (!(entity is IElement newBoundaryEntity))
			{
				return;
			}

			// The following kinds take the given name as is. They get no placeholder resolution
			// and no uniqueness suffix. A blank name becomes the empty string.
			if (newBoundaryEntity is QueryProperty)
			{
				newBoundaryEntity.Name = newName;
				return;
			}

			if (newBoundaryEntity is CustomizedViewTypeComposition || newBoundaryEntity is CustomizedViewTypeExtension)
			{
				newBoundaryEntity.Name = string.IsNullOrWhiteSpace(newName) ? string.Empty : newName;
				return;
			}

			if (newBoundaryEntity is IDomainDependency dependency
				&& dependency.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				newBoundaryEntity.Name = string.IsNullOrWhiteSpace(newName) ? string.Empty : newName;
				return;
			}

			if (newBoundaryEntity is CustomizedViewType && !(newBoundaryEntity.Owner is IPackage))
			{
				newBoundaryEntity.Name = string.IsNullOrWhiteSpace(newName) ? string.Empty : newName;
				return;
			}

			// Import placeholders are applied first, then the project placeholders, then the
			// organization placeholders.
			var newNameUpdated = ApplyPlaceholderNames(orgOrProject, placeholderNames, newName, createAsTemplate);

			// Each branch enforces name uniqueness only among siblings of the same kind.
			if (newBoundaryEntity is IPackage package)
			{
				SetPackageNewNameAndTechnicalName(package, newNameUpdated);
			}
			else if (newBoundaryEntity is IClass iclass)
			{
				SetClassNewNameAndTechnicalName(iclass, newNameUpdated);
			}
			else if (newBoundaryEntity is FileProduct fileProduct)
			{
				// FileProduct is a file product. The name is taken as part of the file path
				var notAllowedCharsReplacedName = ReplaceNotAllowedPathCharacters(newNameUpdated);
				SetFileProductNewNameAndTechnicalName(fileProduct, notAllowedCharsReplacedName);
			}
			else if (newBoundaryEntity is DirectoryProduct directoryProduct)
			{
				// DirectoryProduct is a directory product. The name is taken as part of the directory path
				var notAllowedCharsReplacedName = ReplaceNotAllowedPathCharacters(newNameUpdated);
				SetDirectoryProductNewNameAndTechnicalName(directoryProduct, notAllowedCharsReplacedName);
			}
			else if (newBoundaryEntity is Document || newBoundaryEntity is DocumentTemplate)
			{
				// Docs have a filepath within the name, so we need to prevent wrong file paths by replacing illegal path chars
				var notAllowedCharsReplacedName = ReplaceNotAllowedPathCharacters(newNameUpdated);
				SetEntityName(newBoundaryEntity, notAllowedCharsReplacedName);
			}
			else if (newBoundaryEntity is IDomainElement domainElement)
			{
				SetDomainEntityName(domainElement, newNameUpdated);
			}
			else
			{
				SetEntityName(newBoundaryEntity, newNameUpdated);
			}
		}

		private static string ApplyPlaceholderNames(IElement orgOrProject, IDictionary<string, string> placeholderNames, string originalName, bool createAsTemplate)
		{
			string newName = ApplyPlaceholderNames(placeholderNames, originalName);

			// In an organization context only the organization placeholders exist. Project
			// placeholders stay in the text.
			if (orgOrProject is Organization org)
			{
				return ReplaceOrganizationPlaceholders(org, newName, createAsTemplate);
			}

			// because it´s searched for the template uuid in every situation, {$projectId} and {$projectName} would stay placeholders when created in forms.
			// therefore createAsTemplate flag ist set to false. These Placeholders (only valid if within a project) can only exist for replication in a project
			// or if a project was placed as unassigned project in an organization
			if (createAsTemplate)
			{
				return newName;
			}

			if (!(orgOrProject is Project project))
			{
				return newName;
			}

			var organization = project.ParentOrganization;

			// Project placeholders are replaced before the organization placeholders of the parent
			// organization. A missing short name becomes the empty string.
			newName = Regex.Replace(newName, ProjectNamePlaceholder, project.Name, RegexOptions.IgnoreCase);
			newName = Regex.Replace(newName, ProjectIdPlaceholder, string.IsNullOrEmpty(project.ShortName) ? string.Empty : project.ShortName, RegexOptions.IgnoreCase);

			return ReplaceOrganizationPlaceholders(organization, newName, createAsTemplate);
		}

		private static string ReplaceOrganizationPlaceholders(Organization contextOrganization, string inputNameWithPlaceholders, bool createAsTemplate)
		{
			if (createAsTemplate)
			{
				return inputNameWithPlaceholders;
			}

			string newName = inputNameWithPlaceholders;

			// Without an organization, for example a project with no parent organization, the
			// organization placeholders stay unresolved.
			if (contextOrganization == null)
			{
				return newName;
			}

			newName = Regex.Replace(newName, OrganizationNamePlaceholder, contextOrganization.Name, RegexOptions.IgnoreCase);
			newName = Regex.Replace(newName, OrganizationIdPlaceholder, string.IsNullOrEmpty(contextOrganization.ShortName) ? string.Empty : contextOrganization.ShortName, RegexOptions.IgnoreCase);
			return newName;
		}

		private static string ApplyPlaceholderNames(IDictionary<string, string> placeholderNames, string originalName)
		{
			string newName = originalName;

			// first replace with case sensitivity
			foreach (var item in placeholderNames)
			{
				// This first pass replaces exact-case keys only.
				if (newName.Contains(item.Key))
				{
					newName = newName.Replace(item.Key, item.Value);
				}
			}

			// The second pass runs only when a "{" survives. It treats each key as a regex pattern
			// so that keys written in other casing still match.
			if (!newName.Contains("{"))
			{
				return newName;
			}

			// only when there are still placeholders with lower case characters within the name
			// we use regex ignore case etc
			foreach (var item in placeholderNames)
			{
				newName = Regex.Replace(newName, item.Key, item.Value, RegexOptions.IgnoreCase);
			}

			return newName;
		}

		public static readonly char[] NotAllowedFileChars = Path.GetInvalidFileNameChars();

		private static string ReplaceNotAllowedPathCharacters(string inputString)
		{
			// Every character that is invalid in a file name becomes '_'. For example "a/b:c"
			// becomes "a_b_c".
			return NotAllowedFileChars.Aggregate(inputString, (current, notAllowedChar) => current.Replace(notAllowedChar, '_'));
		}

		private static void SetDirectoryProductNewNameAndTechnicalName(DirectoryProduct newBoundaryEntity, string newName)
		{
			// Directory and file products have no separate technical name. Name is passed as both
			// parts and the technical result is discarded.
			GetUniqueNameAndTechnicalName(
				newBoundaryEntity.Owner.OwnedElements.OfType<DirectoryProduct>()
					.Where(c => c.Id != newBoundaryEntity.Id)
					.Select(child => new KeyValuePair<string, string>(child.Name, child.Name))
					.ToList(),
				newName,
				false,
				out string newSemanticName,
				out string newTechnicalName);
			newBoundaryEntity.Name = newSemanticName;
		}

		private static void SetFileProductNewNameAndTechnicalName(FileProduct newBoundaryEntity, string newName)
		{
			GetUniqueNameAndTechnicalName(
				newBoundaryEntity.Owner.OwnedElements.OfType<FileProduct>()
					.Where(c => c.Id != newBoundaryEntity.Id)
					.Select(child => new KeyValuePair<string, string>(child.Name, child.Name))
					.ToList(),
				newName,
				false,
				out string newSemanticName,
				out string newTechnicalName);
			newBoundaryEntity.Name = newSemanticName;
		}

		/// <summary>
		/// Ensures Class.Name and Class.TechnicalName are unique within Owner.OwnedElements and also replaces blanks in Class.TechnicalName
		/// </summary>
		/// <param name="newBoundaryEntity"></param>
		public static void SetClassNewNameAndTechnicalName(this IClass newBoundaryEntity, string newName)
		{
			// Classes use the technical name constraints. Packages do not, although both check
			// technical name clashes.
			GetUniqueNameAndTechnicalName(
				newBoundaryEntity.Owner.OwnedElements.OfType<IClass>()
					.Where(c => c.Id != newBoundaryEntity.Id)
					.Select(child => new KeyValuePair<string, string>(child.Name, child.TechnicalName))
					.ToList(),
				newName,
				true,
				out string newSemanticName,
				out string newTechnicalName);
			newBoundaryEntity.Name = newSemanticName;
			newBoundaryEntity.TechnicalName = newTechnicalName;
		}

		/// <summary>
		/// Ensures Package.Name and Package.TechnicalName are unique within Owner.OwnedElements.
		/// </summary>
		/// <param name="newBoundaryEntity"></param>
		public static void SetPackageNewNameAndTechnicalName(this IPackage newBoundaryEntity, string newName)
		{
			GetUniqueNameAndTechnicalName(
				newBoundaryEntity.Owner.OwnedElements.OfType<IPackage>()
					.Where(c => c.Id != newBoundaryEntity.Id)
					.Select(child => new KeyValuePair<string, string>(child.Name, child.TechnicalName))
					.ToList(),
				newName,
				false,
				out string newSemanticName,
				out string newTechnicalName);
			newBoundaryEntity.Name = newSemanticName;
			newBoundaryEntity.TechnicalName = newTechnicalName;
		}

		public static void GetUniqueNameAndTechnicalName(IList<KeyValuePair<string, string>> semanticAndTechnicalNames, string newNameCandidate, bool forceTechnicalNameConstraints, out string newSemanticName, out string newTechnicalName)
		{
			// only apply technical name constraints for packages and classes
			string tempTechnicalName = forceTechnicalNameConstraints ? GetConstrainedTechnicalName(newNameCandidate) : newNameCandidate;

			// A candidate is free only if neither its name nor its technical name clashes with any
			// sibling.
			if (semanticAndTechnicalNames.Any(kvp => kvp.Key == newNameCandidate || kvp.Value == tempTechnicalName) == false)
			{
				newSemanticName = newNameCandidate;
				newTechnicalName = tempTechnicalName;
				return;
			}

			long suffixNumber = 0;

			string tempSemanticName;

			KeyValuePair<string, string> nameAndTechnicalCandidate;

			do
			{
				suffixNumber++;
				// Both names share one suffix. For example, if "Order" is taken, the first try is
				// "Order (1)", with technical name "Order__1_" when constraints are forced.
				tempSemanticName = $"{newNameCandidate} ({suffixNumber})";
				// if we are used in any Technical name context, we need to make sure, that white spaces are replaced
				tempTechnicalName = $"{newNameCandidate} ({suffixNumber})";
				// only apply technical name constraints for packages and classes
				if (forceTechnicalNameConstraints)
				{
					tempTechnicalName = GetConstrainedTechnicalName(tempTechnicalName);
				}

				// combine into a key value pair
				nameAndTechnicalCandidate = new KeyValuePair<string, string>(tempSemanticName, tempTechnicalName);
			}
			while (semanticAndTechnicalNames.Any(kvp => kvp.Key == nameAndTechnicalCandidate.Key || kvp.Value == nameAndTechnicalCandidate.Value));

			newSemanticName = tempSemanticName;
			newTechnicalName = tempTechnicalName;
		}

		public static string GetConstrainedTechnicalName(string technicalName)
		{
			// Spaces and parentheses become underscores. For example "My Class (2)" becomes
			// "My_Class__2_".
			return technicalName
				.Replace(" ", "_")
				.Replace("(", "_")
				.Replace(")", "_");
		}

		/// <summary>
		/// Ensures UniqueName for IElement items in Owner.OwnedElements. Name and TechnicalName interdependency constraints are NOT considered.
		/// </summary>
		/// <param name="newBoundaryEntity"></param>
		public static void SetEntityName(this IElement newBoundaryEntity, string newNameCandidate)
		{
			string entityTypeName = newBoundaryEntity.GetType().FullName;

			// Siblings are compared by exact runtime type, so names only have to be unique within
			// the same concrete type.
			var allNames = newBoundaryEntity.Owner.OwnedElements
				.Where(child => child.GetType().FullName == entityTypeName && child.Id != newBoundaryEntity.Id)
				.Select(child => child.Name)
				.ToList();
			newBoundaryEntity.Name = GetUniqueName(allNames, newNameCandidate);
		}

		/// <summary>
		/// Ensures UniqueName for DomainElement items in Owner.DomainElements. Name and TechnicalName interdependency constraints are NOT considered.
		/// </summary>
		/// <param name="newBoundaryEntity"></param>
		public static void SetDomainEntityName(this IDomainElement newBoundaryEntity, string newNameCandidate)
		{
			string subTypeName = newBoundaryEntity.SubtypeName;

			// Domain elements are compared among the owner's DomainElements of the same subtype
			// name.
			var allNames = newBoundaryEntity.Owner.DomainElements
				.Where(child => child.SubtypeName == subTypeName && child.Id != newBoundaryEntity.Id)
				.Select(child => child.Name)
				.ToList();
			newBoundaryEntity.Name = GetUniqueName(allNames, newNameCandidate);
		}

		public static string GetUniqueName(this IList<string> existingNames, string newNameCandidate)
		{
			string tempName = newNameCandidate;

			if (!existingNames.Contains(tempName))
			{
				return tempName;
			}

			// Suffixes start at 1 and go up to the first free one. For example, if "A" and "A (1)"
			// exist, the result is "A (2)".
			long suffixNumber = 1;
			tempName = $"{newNameCandidate} ({suffixNumber})";
			while (existingNames.Contains(tempName))
			{
				suffixNumber++;
				tempName = $"{newNameCandidate} ({suffixNumber})";
			}

			return tempName;
		}

		private static bool IsInPattern(IElement elementToCheck, IList<Pattern> patterns)
		{
			// A pattern always starts with its own hid, so it would count as inside itself.
			// Patterns are therefore not excluded here; only their contents are.
			if (elementToCheck is Pattern)
			{
				return false;
			}

			return patterns.Any(p => elementToCheck.HierarchicalOwnerId.StartsWith(p.HierarchicalOwnerId));
		}

		private static Tuple<string, string> CreatePlaceholderReplacement(KeyValuePair<string, CreateOrgOrProjectPlaceholderSetting> item, bool createAsTemplate)
		{
			// The settings key is wrapped in braces to form the text that is searched for.
			var key = "{" + item.Key + "}";

			// With no replacement name, a template keeps the placeholder "{key}" so that it can
			// still be resolved later. Otherwise the bare key is used.
			var value = !string.IsNullOrWhiteSpace(item.Value.ReplacementName) ?
				item.Value.ReplacementName :
				(createAsTemplate ? key : item.Key);

			return Tuple.Create(key, value);
		}

		#endregion
	}
}
