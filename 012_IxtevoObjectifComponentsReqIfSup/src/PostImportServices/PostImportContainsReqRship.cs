/*
 * After an import merge, strips the ReqIF identifier and alternative-id properties from imported
 * elements and dependencies of selected types. CanExecutePostSystemMergeOperation gates the step,
 * skipping migrate merges and project-level merge contexts. ExecutePostSystemMergeOperation
 * collects inserted entities, plus updated ones unless the import is a copy or a variant import.
 * It filters them by entity type name and hands each match to DeleteReqIfIdentifier, which loads
 * the wrapper and removes both properties from the underlying instance. Deleted entities are not
 * looked at.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.PostImportServices
{
	public class PostImportContainsReqRship : PostImportServiceBase
	{
		public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
		{
			if (IsMigrateMerge(importContextBase))
			{
				return false;
			}
			return importContextBase.Configuration.MergeContext != VariantMergeContext.Project;
		}

		public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
		{
			ImportType importType = importContextBase.Configuration.ImportType;
			// The unsigned subtraction is true only when the import type's value is 3 or 4, and
			// the configuration must also mark the import as a variant in a project.
			bool isVariantImport = (uint)(importType - 3) <= 1u && importContextBase.Configuration.IsVariantInProject;
			List<string> typeFullNames = new List<string>
			{
				typeof(IDomainDependency).FullName,
				typeof(Requirement).FullName,
				typeof(Specification).FullName,
				typeof(RelationGroup).FullName,
				typeof(SpecHierarchy).FullName
			};
			typeFullNames.AddRange(Constants.ValidIxteVoReqIfRelationshipFullTypeNames);
			List<EntityId> entitiesToCheck = new List<EntityId>(insertedEntities);
			// Copy and variant imports only look at inserted entities; other imports also clear
			// identifiers on updated ones.
			if (!importContextBase.Configuration.IsCopyOperation && !isVariantImport)
			{
				entitiesToCheck.AddRange(updatedEntities);
			}
			foreach (EntityId entityId in entitiesToCheck)
			{
				// Matches the entity's type id against full type names: the base dependency,
				// requirement, specification, relation group and hierarchy types, plus the listed
				// relationship types.
				if (typeFullNames.Contains(entityId.EntityTypeId))
				{
					DeleteReqIfIdentifier(session, entityId, entitiesToCheck);
				}
			}
		}

		private void DeleteReqIfIdentifier(RiaSession session, EntityId entityId, IEnumerable<EntityId> importedEntities)
		{
			// Entities that cannot be loaded as domain wrappers are skipped.
			if (!(EntityService.QueryEntity(session, entityId) is IDomainEntityWrapper domainEntityWrapper))
			{
				return;
			}
			object instance = domainEntityWrapper.GetInstance();
			if (instance is IDomainElement)
			{
				IDomainElement domainElement = (IDomainElement)instance;
				DeleteDomainProperty(domainElement, "ReqIfIdentifier");
				DeleteDomainProperty(domainElement, "ReqIfAlternativeID");
			}
			else if (instance is IDomainDependency)
			{
				IDomainDependency domainDependency = (IDomainDependency)instance;
				DeleteDomainProperty(domainDependency, "ReqIfIdentifier");
				DeleteDomainProperty(domainDependency, "ReqIfAlternativeID");
			}
		}

		private void DeleteDomainProperty(IDomainDependency entity, string propertyName)
		{
			if (entity.DomainDependencyProperties.FirstOrDefault((IDomainDependencyProperty p) => p.PropertyName == propertyName) is IDomainDependencyProperty domainDependencyProperty)
			{
				domainDependencyProperty.Remove();
			}
		}

		private void DeleteDomainProperty(IDomainElement entity, string propertyName)
		{
			if (entity.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == propertyName) is IDomainElementProperty domainElementProperty)
			{
				domainElementProperty.Remove();
			}
		}
	}
}
