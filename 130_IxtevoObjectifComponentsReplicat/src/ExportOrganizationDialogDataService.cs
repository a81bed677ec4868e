/*
 * Fills the export dialog's view data for an organization. It loads the organization's filtered
 * child organizations and projects and reads the user's export rights for it. When neither SXMI
 * nor XMI export is allowed, it calls ThrowMissingRightsException with both flags. Otherwise it
 * builds nested view-data collections through the view-data factory. Without an organization, only
 * the owner id is taken from the parent. Saving persists the organization without copying fields,
 * and creating one attaches it to an organization, to an element, or to the entity a wrapper
 * holds.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class ExportOrganizationDialogDataService : EntityViewDataServiceBase<ExportOrganizationDialogData, Organization>
	{
		/// <summary>
		/// The combined flag set is only passed to the missing-rights call; each single flag below
		/// is tested on its own.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT = ExportImportRights.SxmiExport | ExportImportRights.XmiExport;
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT = ExportImportRights.XmiExport;

		protected override void CopyFromEntity(RiaSession session, ExportOrganizationDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			IEnumerable<Organization> childOrganizations = new List<Organization>();
			if (sourceEntity != null)
			{
				// GetItems applies the filters under the collection's property name; with no
				// source organization both lists stay empty.
				childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, nameof(Organization.ChildOrganizations), filter);
			}

			IEnumerable<Project> projects = new List<Project>();
			if (sourceEntity != null)
			{
				projects = GetItems(session, sourceEntity.Projects, nameof(sourceEntity.Projects), filter);
			}

			IEnumerable<object> entitiesToExport = new List<object>();
			
			if (sourceEntity != null)
			{
				// Rights
				var rights = ExportImportRightsHelper.GetContextRights(session, sourceEntity);
				// If no context rights are found, both flags keep whatever values the view data
				// already holds, and the check below decides on those.
				if (rights != null)
				{
					// Each flag is tested separately, so rights holding only SxmiExport give
					// HasSxmiExportRights true and HasXmiExportRights false, and the dialog still
					// loads.
					resultViewData.HasSxmiExportRights = ExportImportRightsHelper.IncludesValue(rights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
					resultViewData.HasXmiExportRights = ExportImportRightsHelper.IncludesValue(rights.Value, NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT);
				}

				// The user does not have the necessary Export/Import rights
				if (!resultViewData.HasSxmiExportRights && !resultViewData.HasXmiExportRights)
				{
					ExportImportRightsHelper.ThrowMissingRightsException(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT);
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched by entity id only at depth 1 and are passed to
				// both child collections; at any other depth null is passed.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);

					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<ExportOrganizationDialogOrganizationViewData>(session, childOrganizations, depth, filter, grandChildCounts);
				resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<ExportOrganizationDialogProjectViewData>(session, projects, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no organization, the owner id comes from the parent entity, if one is
				// given.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			resultViewData.EntitiesToExport = ViewDataServiceFactory.QueryViewDataCollection<ExportEntityViewData>(session, entitiesToExport, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, Organization targetEntity, ExportOrganizationDialogData sourceViewData)
		{
			// No view-data fields are copied back; only the organization is saved.
			session.SaveOrUpdate(targetEntity);
		}

		protected override Organization CreateEntity(RiaSession session, object parentEntity)
		{
			Organization entity = null;

			// A parent Organization becomes ParentOrganization, an IElement receives the new
			// organization as an owned element, and a wrapper is unwrapped and handled again; any
			// other parent, including null, yields null.
			if (parentEntity is Organization)
			{
				var organization = (Organization)parentEntity;
				entity = new Organization();
				entity.ParentOrganization = organization;
			}
			else if (parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				entity = new Organization();
				element.AddItemToOwnedElements(entity);
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
	}
}
