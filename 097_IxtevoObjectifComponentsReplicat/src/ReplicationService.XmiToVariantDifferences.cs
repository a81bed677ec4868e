using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
	public partial class ReplicationService : IModelService
	{
		/// <summary>
		/// Finds the conflicts between the current entity and the input file.
		/// </summary>
		/// <param name="session">The rich client session information.</param>
		/// <param name="contextProject">The project that the user selected. For merged entities this is the variant.</param>
		/// <param name="originalEntity">The original entity of the original project (optional).</param>
		/// <param name="variantEntity">The variant entity to compare (optional).</param>
		/// <param name="exportFilePath">The input file to import.</param>
		/// <param name="isVariantInProject">
	    /// True, if the variant is an entity of the project, false if it is an entity of the variant manager.
		/// </param>
		/// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
		/// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToVariant(RiaSession session, Project contextProject, IElement originalEntity, IElement variantEntity, string exportFilePath, bool isVariantInProject, bool generateCuid)
		{
            // Returns null without touching the file, so the export file is not deleted on this
            // path.
            if (originalEntity == null)
                return null;

			// Written on every call, so a revision point id from an earlier call in the same
			// session does not stay. Null marks that no revision was selected.
			session.SetExtendedSessionData("SourceTemplateRevisionPointId", null); //no specific element revision was selected
            session.SetExtendedSessionData("SourceTemplateUuid", originalEntity.Uuid);

			// originalEntity.Owner must be set, or this throws before the file is opened.
			return ShowDifferencesFromXmiToVariant(session, contextProject,  originalEntity.Uuid, originalEntity.Owner.Uuid, variantEntity, exportFilePath, isVariantInProject, generateCuid);
		}

		/// <summary>
		/// Finds the conflicts between the current entity and the input file.
		/// </summary>
		/// <param name="session">The rich client session information.</param>
		/// <param name="contextOrganization">The organization that the user selected. For merged entities this is the variant.</param>
		/// <param name="originalEntity">The original entity of the original organization (optional).</param>
		/// <param name="variantEntity">The variant entity to compare (optional).</param>
		/// <param name="exportFilePath">The input file to import.</param>
		/// <param name="isVariantInProject">
	    /// True, if the variant is an entity of the organization, false if it is an entity of the variant manager.
		/// </param>
		/// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
		/// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToVariant(RiaSession session, Organization contextOrganization, IElement originalEntity, IElement variantEntity, string exportFilePath, bool isVariantInProject, bool generateCuid)
		{
		    // Returns null without touching the file, so the export file is not deleted on this
		    // path.
		    if (originalEntity == null)
		        return null;

            session.SetExtendedSessionData("SourceTemplateRevisionPointId", null); //no specific element revision was selected
            session.SetExtendedSessionData("SourceTemplateUuid", originalEntity.Uuid);

            // originalEntity.Owner must be set, or this throws before the file is opened.
            return ShowDifferencesFromXmiToVariant(session, contextOrganization, originalEntity.Uuid, originalEntity.Owner.Uuid, variantEntity, exportFilePath, isVariantInProject, generateCuid);
		}

		/// <summary>
		/// Finds the conflicts between the current revision of an element and the input file.
		/// </summary>
		/// <param name="session">The rich client session information.</param>
		/// <param name="contextProject">The project that the user selected. For merged entities this is the variant.</param>
		/// <param name="originalEntityRevision">The original element revision of the original project (optional).</param>
		/// <param name="variantEntity">The variant entity to compare (optional).</param>
		/// <param name="exportFilePath">The input file to import.</param>
		/// <param name="isVariantInProject">
		/// True, if the variant is an entity of the project, false if it is an entity of the variant manager.
		/// </param>
		/// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
		/// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToVariant(RiaSession session, Project contextProject, IElementRevision originalEntityRevision, IElement variantEntity, string exportFilePath, bool isVariantInProject, bool generateCuid)
		{
		    // Returns null without touching the file, so the export file is not deleted on this
		    // path.
		    if (originalEntityRevision == null)
		        return null;

			// Unlike the element overloads, this stores the revision point of the chosen revision
			// together with its Uuid.
			session.SetExtendedSessionData("SourceTemplateRevisionPointId", originalEntityRevision.IElementRevisionPointId);
            session.SetExtendedSessionData("SourceTemplateUuid", originalEntityRevision.Uuid);


			// The revision's Owner must be set here.
			return ShowDifferencesFromXmiToVariant(session, contextProject, originalEntityRevision.Uuid, originalEntityRevision.Owner.Uuid, variantEntity, exportFilePath, isVariantInProject, generateCuid);
		}

		/// <summary>
		/// Finds the conflicts between the current version of an element and the input file.
		/// </summary>
		/// <param name="session">The Rich Client session information.</param>
		/// <param name="contextProject">The project the user selected. When compare with revision, the project id is null.</param>
		/// <param name="originalEntityUuid">The original entity of the original project (optional).</param>
		/// <param name="originalEntityOwnerUuid">Owner of the original entity (optional).</param>
		/// <param name="variantEntity">The variant entity to compare (optional).</param>
		/// <param name="exportFilePath">The input file to import.</param>
		/// <param name="isVariantInProject">
	    /// True, if the variant is an entity of the project, false if it is an entity of the variant manager.
		/// </param>
		/// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
		/// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToVariant(RiaSession session, Project contextProject, Guid originalEntityUuid, Guid originalEntityOwnerUuid, IElement variantEntity, string exportFilePath, bool isVariantInProject, bool generateCuid)
        {
            ConflictBrowserViewData result = null;
            var skipFileDeletion = false;

            // The file is decrypted while it is read. The using block disposes the stream even if
            // the comparison throws.
            using (var stream = new ExportImportEncryptedStream(exportFilePath, ExportImportEncryptedStream.TransformType.Decryption))
            {
                try
                {
                    var exportImport = new EntitiesExportImport();
                    // contextProject is dereferenced here, so it must not be null.
                    var topId = contextProject.GetTopmostOrganization().Id;
                    // Only the owner of the original is searched for in the import.
                    var ownerUuids = new List<Guid> { originalEntityOwnerUuid };
					// The map holds one pair from the original Uuid to the variant, which may be
					// null.
					var originalToVariant = InitOriginalToVariantMap(originalEntityUuid, variantEntity);
                    var conflicts = exportImport.FindDifferenceFromXmiToVariant(stream, topId, contextProject, session, ownerUuids, originalToVariant, isVariantInProject, generateCuid);
                    result = InitConflictBrowserViewData(session, exportImport, conflicts, exportFilePath, ref skipFileDeletion);
                }
                finally
                {
                    stream.Close();
                }
            }

            // InitConflictBrowserViewData can set skipFileDeletion through its ref parameter to
            // keep the export file. Otherwise the file is deleted once the decrypting stream is
            // closed, and only when no exception was thrown, because an exception leaves the
            // method before this point.
            if (!skipFileDeletion)
            {
                File.Delete(exportFilePath);
            }

            return result;
        }

		/// <summary>
		/// Finds the conflicts between the current version of an element and the input file.
		/// </summary>
		/// <param name="session">The Rich Client session information.</param>
		/// <param name="contextOrganization">The organization the user selected. When compare with revision, the organization id is null.</param>
		/// <param name="originalEntityUuid">The original entity of the original project (optional).</param>
		/// <param name="originalEntityOwnerUuid">Owner of the original entity (optional).</param>
		/// <param name="variantEntity">The variant entity to compare (optional).</param>
		/// <param name="exportFilePath">The input file to import.</param>
		/// <param name="isVariantInProject">
	    /// True, if the variant is an entity of the project, false if it is an entity of the variant manager.
		/// </param>
		/// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
		/// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToVariant(RiaSession session, Organization contextOrganization, Guid originalEntityUuid, Guid originalEntityOwnerUuid, IElement variantEntity, string exportFilePath, bool isVariantInProject, bool generateCuid)
        {
            ConflictBrowserViewData result = null;
            var skipFileDeletion = false;

            // The file is decrypted while it is read. The using block disposes the stream even if
            // the comparison throws.
            using (var stream = new ExportImportEncryptedStream(exportFilePath, ExportImportEncryptedStream.TransformType.Decryption))
            {
                try
                {
                    var exportImport = new EntitiesExportImport();
                    // contextOrganization is dereferenced here, so it must not be null.
                    var topId = contextOrganization.GetTopmostOrganization().Id;
                    var ownerUuids = new List<Guid> { originalEntityOwnerUuid };
                    var originalToVariant = InitOriginalToVariantMap(originalEntityUuid, variantEntity);
                    var conflicts = exportImport.FindDifferenceFromXmiToVariant(stream, topId, contextOrganization, session, ownerUuids, originalToVariant, isVariantInProject, generateCuid);
                    result = InitConflictBrowserViewData(session, exportImport, conflicts, exportFilePath, ref skipFileDeletion);
                }
                finally
                {
                    stream.Close();
                }
            }

            // Deletion follows the same rule as in the project overload.
            if (!skipFileDeletion)
            {
                File.Delete(exportFilePath);
            }

            return result;
        }

		/// <summary>
		/// The wrapper is unwrapped before the type test. Any mismatch or null throws, so this
		/// never returns default(T).
		/// </summary>
		public T GetEntity<T>(object contextEntity) where T : IElement
		{
			var entity = default(T);
			if (contextEntity is AbstractDomainEntityWrapper)
			{
				entity = (contextEntity as AbstractDomainEntityWrapper).GetInstance() is T instance ? instance : default(T);
			}
			else
			{
				entity = contextEntity is T typedEntity ? typedEntity : default(T);
			}

			if (entity == null)
			{
				throw new ArgumentException("Context entity is not valid.", "contextEntity");
			}

			return entity;
		}

        private static T GetVariantEntity<T>(RiaSession session, IEnumerable<ViewData> inputViewDatas) where T : IElement
        {
            // Exactly one view data is allowed. Count() walks the sequence and First() walks it
            // again, so a lazy sequence is read twice.
            if (inputViewDatas.Count() != 1)
            {
                throw new ArgumentException("Expected only one input view data.", "inputViewDatas");
            }

            var variantEntity = GetEntity<T>(session, inputViewDatas.First().EntityId);
            if (variantEntity == null)
            {
                throw new ArgumentException("Input view datas don't contain variant entity.", "inputViewDatas");
            }

            return variantEntity;
        }

        private static void CheckIfTargetEntityIsVariant(IElement originalEntity, IElement variantCandidate)
        {
            // An element is a variant of another only when its Ouid equals the other's Uuid.
            if (!originalEntity.Uuid.Equals(variantCandidate.Ouid))
                throw new Exception($"_MESSAGE_|ReplicationService_MergeToVariant_SelectedElementNotVariant|{originalEntity.Name}");
        }

        /* Check if the new parent package already contains a variant of the original for the variant or vice versa
         * Cases to Check if Package already contains the variant
         * 1. Parent Contains Variant == for each child uuid == original.OUID
         * 2. The ParentContains Original of the variant == for each child.OUID == variants.Uuid
         * 3. The Parent Is the Original Owner that we now might actually paste INTO the variant. Does it contain the variant itself?
         * 4. The Parent Is the Original Owner that we now might actually paste INTO the variant. Does it contain the Original of the variant?
         */
        private static void CheckIfNewParentContainsVariant(IElement originalForVariant, IElement originalOwner, IElement newParent)
        {
            // Cases 1 and 2: the new parent is a variant of the original owner. It must not
            // already hold a child whose Ouid is the original's Uuid, or whose Uuid is the
            // original's Ouid.
            if (originalOwner.Uuid.Equals(newParent.Ouid))
            {
                if (newParent.OwnedElements.Any(child => originalForVariant.Uuid.Equals(child.Ouid)))
                {
                    throw new Exception($"{newParent.Name} already contains variant of {originalForVariant.Name}");
                }

                if (newParent.OwnedElements.Any(child => originalForVariant.Ouid.Equals(child.Uuid)))
                {
                    throw new Exception($"{newParent.Name} already contains variant of {originalForVariant.Name}");
                }
            }

            //Copy from variant to original owner. But maybe the owner already has a copy of the variant.
            if (originalOwner.Ouid.Equals(newParent.Uuid))
            {
                
                // Cases 3 and 4: the new parent is the original of the owner, so the same two
                // child checks are applied in the other direction.
                if (newParent.OwnedElements.Any(child => originalForVariant.Uuid.Equals(child.Ouid)))
                {
                    throw new Exception($"{newParent.Name} already contains variant of {originalForVariant.Name} (case 3)");
                }
                if (newParent.OwnedElements.Any(child => originalForVariant.Ouid.Equals(child.Uuid)))
                {
                    throw new Exception($"{newParent.Name} already contains variant of {originalForVariant.Name}");
                }
            }
        }

        /// <summary>
        /// Gets the original entity of passed variant.
        /// </summary>
        /// <param name="session">Application session.</param>
        /// <param name="variantEntity">Variant entity to get it's original.</param>
        /// <param name="projectHierarchicalOwnerId">Project hierarchical owner id i.e. ROOT_ORGANIZATION%. If variant is from VM its null.</param>
        /// <returns>Original element of variant.</returns>
        private static IElement GetOriginalEntityForVariant(RiaSession session, IElement variantEntity, string projectHierarchicalOwnerId)
        {
            // download current op session from server session
            var nhibernateSession = session.GetNHibernateSession();

            // A trailing % turns the Like into a prefix match, so "ROOT_ORGANIZATION" becomes
            // "ROOT_ORGANIZATION%" and matches every element below that owner path. A null owner
            // id gives just "%", so the hierarchy does not narrow the search.
            var searchCriteria = string.Format("{0}%", projectHierarchicalOwnerId);

            var originalEntities = nhibernateSession.CreateCriteria<IElement>()
                .Add(Restrictions.Eq("Uuid", variantEntity.Ouid))
                .Add(Restrictions.Like("HierarchicalOwnerId", searchCriteria))
                .List<IElement>();

            // The variant's Ouid must resolve to exactly one element. Zero and several matches
            // each raise their own message.
            if (originalEntities.Count == 0)
            {
                throw new Exception($"_MESSAGE_|ReplicationService_Exceptions_ElementIsNotVariant|{variantEntity.Name}");
            }
            if (originalEntities.Count != 1)
            {
                // can not happen but create a human readable form if it happens
                throw new Exception($"_MESSAGE_|ReplicationService_Exceptions_ElementHasMoreThanOneOriginal|{variantEntity.Name}");
            }

            return originalEntities.First();
        }

        private static Project GetProjectTemplate(RiaSession session, Project project)
        {
            var nhibernateSession = session.GetNHibernateSession();
            var projects = nhibernateSession.CreateCriteria<Project>()
                .Add(Restrictions.Eq("Uuid", project.Ouid))
                .List<Project>();

            // The project's Ouid must match exactly one project. None means there is no template,
            // and more than one is reported as an error.
            if (projects.Count == 0)
            {
                throw new Exception($"_MESSAGE_|ReplicationService_Exceptions_NoTemplate|{project.Name}");
            }
            if (projects.Count > 1)
            {
                // can not happen but create a human readable form if it happens
                throw new Exception($"Project '{project.Name}' has more than one original entity.");
            }

            var projectTemplate = projects.FirstOrDefault();
            // The element found through Ouid must itself be a template. Any other ProjectKind is
            // rejected by name.
            if (projectTemplate.ProjectKind != ProjectKind.TemplateProject)
            {
                throw new Exception($"_MESSAGE_|ReplicationService_Exceptions_NotTemplate|{projectTemplate.Name}");
            }

            return projectTemplate;
        }

        private static Organization GetOrganizationTemplate(RiaSession session, Organization organization)
        {
            var nhibernateSession = session.GetNHibernateSession();
            var orgas = nhibernateSession.CreateCriteria<Organization>()
                .Add(Restrictions.Eq("Uuid", organization.Ouid))
                .List<Organization>();

            if (orgas.Count == 0)
            {
                throw new Exception("_MESSAGE_|ReplicationService_Exceptions_NoTemplate|" + organization.Name);
            }
            if (orgas.Count > 1)
            {
                // can not happen but create a human readable form if it happens
                throw new Exception("Organization '" + organization.Name + "' has more than one original entity.");
            }

            var orgaTemplate = orgas.FirstOrDefault();
            // Same rule as for projects: the Ouid target must have OrganizationKind.Template.
            if (orgaTemplate.OrganizationKind != OrganizationKind.TemplateOrganization)
            {
                throw new Exception("_MESSAGE_|ReplicationService_Exceptions_NotTemplate|" + orgaTemplate.Name);
            }

            return orgaTemplate;
        }


        /// <summary>
        /// Finds the conflicts between the current entity and the original entity.
        /// </summary>
        /// <param name="session">The rich client session information.</param>
        /// <param name="contextProject">The project that the user selected.</param>
        /// <param name="variantEntity">The variant entity to compare (optional).</param>
        /// <param name="originalEntity">The original entity to compare (optional).</param>
        /// <param name="exportFilePath">The input file to import.</param>
        /// <param name="generateCuid">True, if the cuid should be generated for Elements.</param>
        /// <returns>The conflict browser view data that contains the conflict information or null if no conflicts exists.</returns>
		public ViewData ShowDifferencesFromXmiToOriginal(
            RiaSession session,
            Project contextProject,
            IElement variantEntity,
            IElement originalEntity,
            string exportFilePath,
            bool generateCuid)
        {
            ConflictBrowserViewData result = null;
            var skipFileDeletion = false;

            // The file is decrypted while it is read. The using block disposes the stream even if
            // the comparison throws.
            using (var stream = new ExportImportEncryptedStream(exportFilePath, ExportImportEncryptedStream.TransformType.Decryption))
            {
                try
                {
                    var exportImport = new EntitiesExportImport();
                    var topId = contextProject.GetTopmostOrganization().Id;
					// The variant's owner is used here, since this compares in the other
					// direction. variantEntity and its Owner must not be null.
					var ownerUuids = new List<Guid> { variantEntity.Owner.Uuid };

                    // Create an original to variant map containing only the necessary mapping.
                    var originalToVariant = InitOriginalToVariantMap(variantEntity.Uuid, originalEntity);

				    var conflicts = exportImport.FindDifferenceFromXmiToOriginal(stream, topId, contextProject, false, session, ownerUuids, originalToVariant, true, generateCuid);
					
                    result = InitConflictBrowserViewData(session, exportImport, conflicts, exportFilePath, ref skipFileDeletion);
                }
                finally
                {
                    stream.Close();
                }
            }

            // Deletion follows the same rule as in the variant comparisons.
            if (!skipFileDeletion)
            {
                File.Delete(exportFilePath);
            }

            return result;
        }

		private static void SaveOrganizationToStream(
			RiaSession session,
			ExportOrganizationDialogData inputViewData,
			Organization organization,
			ReplicationPointViewData replicationPointData,
			CreateRevisionExtendedSessionData sessionData,
			bool revisionsEnabled,
			Stream fileStream)
		{
			var exportImport = new EntitiesExportImport();
			object topId = null;

            topId = organization.GetTopmostOrganization().Id;

            // Access is checked before any replication point is created or any data is written.
            // Sandbox organizations are passed as a separate case.
            ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfOrganizationToExport(
				session,
				organization,
				organization.OrganizationKind == OrganizationKind.Sandbox);

			// Only a full export writes to fileStream. Otherwise the stream is left empty and no
			// replication point is created.
			if (inputViewData.IsFullExport)
			{
				if (revisionsEnabled)
				{
					// The replication point is created before the export runs, and only when
					// revisions are enabled.
					ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationPointService", "CreateReplicationPoint", organization, new List<ViewData> { replicationPointData }, new Filter[0]);
				}

				// -1 is passed when there is no session data or it holds no revision point id.
				exportImport.ExportOrganizationAsXmi(session, organization.Id, topId, fileStream, revisionsEnabled, sessionData?.RevisionPointId ?? -1);
			}
		}

		/// <summary>
		/// Pre-Save Action when a variant is committes into the org/project.
		/// The entity is moved into its eventual new parent package, and
		/// a new package name was assigned, the name and technical name are set
		/// as the boundary entity will contain two instances of the package
		/// and the upcoming Id-based solution of the correct semantic/technical name might fail
		/// as NH mightnot be able to distinguish between the entities
		/// since the Id has not yet been linked to the object via an NH or REST call.
		/// </summary>
		private static void VariantEntityPreSaveAction(object entity, string newName)
        {
	        // Anything that is not an IElement is left untouched.
	        if (!(entity is IElement variant))
		        return;

	        // The IPackage check must come first, because packages also need their technical name
	        // kept unique.
	        if (variant is IPackage)
		        SetPackageNewNameAndTechnicalName(variant as IPackage, newName);
	        else if (variant is IDomainElement)
		        SetDomainEntityName(variant as IDomainElement, newName);
			else
				SetEntityName(variant, newName);
        }

        private static void SetPackageNewNameAndTechnicalName(IPackage newBoundaryEntity, string newName)
        {
			var entityTypeName = newBoundaryEntity.GetType().FullName;
	        // Only siblings of the same runtime type are compared, and the package itself is
	        // excluded by Id. Owner must be set, or this throws.
	        GetUniqueNameAndTechnicalName(newBoundaryEntity.Owner.OwnedElements
		        .Where(child => child.GetType().FullName == entityTypeName && child.Id != newBoundaryEntity.Id)
		        .Select(child => new KeyValuePair<string, string>(child.Name, (child as IPackage).TechnicalName))
		        .ToList(),
		        newName,
		        out var semanticPackageName,
		        out var technicalPackageName);

	        newBoundaryEntity.Name = semanticPackageName;
	        newBoundaryEntity.TechnicalName = technicalPackageName;
        }

        private static void SetDomainEntityName(IDomainElement newBoundaryEntity, string newNameCandidate)
        {
	        var domainEntitySubTypeName = newBoundaryEntity.SubtypeName;
	        // Domain elements are compared by SubtypeName within the owner's DomainElements, so
	        // names may repeat across subtypes.
	        var usedNames = newBoundaryEntity.Owner.DomainElements
		        .Where(child => child.SubtypeName == domainEntitySubTypeName && child.Id != newBoundaryEntity.Id)
		        .Select(child => child.Name)
		        .ToList();

	        newBoundaryEntity.Name = GetUniqueName(usedNames, newNameCandidate);
        }

        /// <summary>
        /// The candidate is taken unchanged only when it matches no sibling's semantic name and no
        /// sibling's technical name. Both out values always receive the same string.
        /// </summary>
        private static void GetUniqueNameAndTechnicalName(IList<KeyValuePair<string, string>> semanticAndTechnicalNames,
	        string newNameCandidate, out string newSemanticName, out string newTechnicalName)
        {
	        if (!semanticAndTechnicalNames.Any(kvp => kvp.Key == newNameCandidate || kvp.Value == newNameCandidate))
	        {
		        newSemanticName = newNameCandidate;
		        newTechnicalName = newNameCandidate;
				return;
	        }

	        // This starts at 1 but is increased before first use, so the first tried name is "X
	        // (2)". The loop continues only while a sibling has exactly that semantic and
	        // technical name as a pair.
	        long suffix = 1;
			do
	        {
		        suffix++;
		        newSemanticName = $"{newNameCandidate} ({suffix})";
		        newTechnicalName = $"{newNameCandidate} ({suffix})";
	        } while (semanticAndTechnicalNames.Contains(new KeyValuePair<string, string>(newSemanticName, newTechnicalName)));
        }

        private static void SetEntityName(IElement newBoundaryEntity, string newNameCandidate)
        {
			var entityTypeName = newBoundaryEntity.GetType().FullName;
	        // Siblings are matched by exact runtime type name, and the entity itself is excluded
	        // by Id so that it does not collide with its own name.
	        var usedNames = newBoundaryEntity.Owner.OwnedElements
		        .Where(child => child.GetType().FullName == entityTypeName && child.Id != newBoundaryEntity.Id)
		        .Select(child => child.Name)
		        .ToList();

	        newBoundaryEntity.Name = GetUniqueName(usedNames, newNameCandidate);
        }

        /// <summary>
        /// Numbering starts at 2 because the unsuffixed name counts as the first. With "Model" and
        /// "Model (2)" taken, "Model" becomes "Model (3)". A free candidate is returned unchanged.
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
			var currentName = newNameCandidate;

			if (!existingNames.Contains(currentName))
				return currentName;

			// long keeps the counter from overflowing, however many numbered siblings exist.
			long suffix = 2;
			currentName = $"{newNameCandidate} ({suffix})";
			while (existingNames.Contains(currentName))
	        {
		        suffix++;
		        currentName = $"{newNameCandidate} ({suffix})";
	        }

	        return currentName;
        }
    }
}
