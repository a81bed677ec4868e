/*
 * Builds the view data for a dialog that imports project components from cloud storage, and
 * creates or saves the Project behind that dialog. CopyFromEntity checks export/import rights
 * first. It then requests grand-child counts at the first expand depth and fills the owner id from
 * the project's owner or from the parent. Last, it asks the factory to turn a component list into
 * view data. That list is created empty here, so the dialog's component collection is always built
 * from no items. CopyToEntity only persists the project. CreateEntity attaches a new Project to an
 * organization or element parent, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class ImportProjectComponentsFromCloudStorageDialogDataService : EntityViewDataServiceBase<ImportProjectComponentsFromCloudStorageDialogData, Project>
	{
		/// <summary>
		/// These are the rights needed before this dialog's data may be read.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_PROCESS_COMPONENTS = ExportImportRights.ImportProcessComponentsFromCatalog;

		protected override void CopyFromEntity(RiaSession session, ImportProjectComponentsFromCloudStorageDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<object> availableProjectComponentsFromCloudStorage = new List<object>();

			// This runs before the null check, so the rights are verified even when no project is
			// given.
			ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_PROCESS_COMPONENTS);

			if(sourceEntity != null)
			{
				// Grand-child counts are requested only at the first expand depth and only for an
				// existing project.
				if(depth == AppConstants.RIA_EXPAND_DEPTH_1)
				{
					EntityId sourceEntityId = session.GetEntityId(sourceEntity);
					GetGrandChildCounts(session, sourceEntityId);
				}

				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}
			else if(parentEntity != null)
			{
				// With no project, the parent entity itself becomes the owner.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

			// This runs in every branch; depth and filter are passed on unchanged.
			resultViewData.AvailableProjectComponentsFromCloudStorage = ViewDataServiceFactory.QueryViewDataCollection<AvailableProjectComponentFromCloudStorageViewData>(session, availableProjectComponentsFromCloudStorage, depth, filter);
		}
		/// <summary>
		/// Saves the project as it stands; no field of sourceViewData is copied onto it.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Project targetEntity, ImportProjectComponentsFromCloudStorageDialogData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Returns null when the parent matches none of the three cases. A null parent fails both
		/// is-checks and reaches parentEntity.GetType(), which throws NullReferenceException.
		/// </summary>
		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project resultEntity = null;

			// Organization is tested first, so a parent that is both an Organization and an
			// IElement takes the ParentOrganization path.
			if(parentEntity is Organization)
			{
				Organization parentOrganizationEntity = (Organization)parentEntity;
				resultEntity = new Project();
				resultEntity.ParentOrganization = parentOrganizationEntity;
			}
			else if(parentEntity is IElement)
			{
				IElement parentEntityAsElement = (IElement)parentEntity;
				resultEntity = new Project();
				parentEntityAsElement.AddItemToOwnedElements(resultEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Recurses on the wrapped instance. A wrapper around an Organization yields a
				// project under that organization, and nested wrappers are unwrapped one level per
				// call.
				resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return resultEntity;
		}
	}
}
