/*
 * After an XMI import merge, moves every inserted, updated or deleted containment dependency
 * between requirements into the state named ContainsRelationshipImported.
 * CanExecutePostSystemMergeOperation decides whether the pass runs at all: it does not run for
 * common-package updates, migrate merges or copies. ExecutePostSystemMergeOperation then walks the
 * three id lists as one sequence. It recognises a containment dependency either by its concrete
 * type id or by a generic dependency id whose SubtypeName names ContainsReqRship, and hands each
 * match to StateHandler.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.PostImportServices
{
    /// <summary>
    /// Handles the change of state for dependency <see cref="ContainsReqRship"/> when having been imported.
    /// </summary>
    public class PostImportContainsReqRship
        : PostImportServiceBase
    {
        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.PostImportServiceBase.CanExecutePostSystemMergeOperation"/>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // The checks run in order and the first match returns false; only when neither matches
            // does the copy flag decide, so an ordinary non-copy merge yields true.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.UpdateCommonPackage)
            {
                return false;
            }

            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }

            return !(importContextBase.Configuration.IsCopyOperation);
        }

        /// <see cref="Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.PostImportServiceBase.ExecutePostSystemMergeOperation"/>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Inserted, updated and deleted ids are treated alike, and an id that appears in more
            // than one list is handled once per occurrence.
            foreach (var entityId in insertedEntities.Concat(updatedEntities).Concat(deletedEntities))
            {
                // Ids may carry the concrete type name; both branches load the entity through the
                // IDomainDependency interface so that the same state change applies.
                if (entityId.EntityTypeId == typeof(ContainsReqRship).FullName)
                {
                    var currentRelationship = session.QueryEntity<IDomainDependency>(entityId);
                    // An id that resolves to no entity is skipped instead of failing the pass.
                    if (currentRelationship != null)
                    {
                        StateHandler.ChangeState(session, currentRelationship, "ContainsRelationshipImported");
                    }
                }
                else if (entityId.EntityTypeId == typeof(IDomainDependency).FullName)
                {
                    var currentRelationship = session.QueryEntity<IDomainDependency>(entityId);
                    // Generic dependency ids qualify only when their subtype is the containment
                    // relationship; other dependency kinds keep their state.
                    if (currentRelationship != null && currentRelationship.SubtypeName == typeof(ContainsReqRship).FullName)
                    {
                        StateHandler.ChangeState(session, currentRelationship, "ContainsRelationshipImported");
                    }
                }
            }
        }
    }
}
