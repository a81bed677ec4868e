/*
 * Rebalances relative availability after a merge import, so that users and groups whose
 * memberships were inserted or updated do not stay above a total of 1.0. The gate needs a defined
 * merge context, rejects entity and external entity imports, and for variant imports runs only
 * when the variant is not in a project. Execution loads the changed memberships, takes the
 * distinct member users and member groups among them, and passes each one's memberships to
 * EnsureTotalRelativeAvailabilityIsValid. That method keeps the imported values and shares what is
 * left of 1.0 evenly among the memberships the import did not change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Enumerations = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.PostImportServices
{
    public class PostImportProjectGroupMemberUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (importContextBase.Configuration.MergeContext == Enumerations.VariantMergeContext.Undefined)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Entities:
                case ImportType.ExternalEntities:
                    return false;

                case ImportType.ProjectVariant:
                case ImportType.SystemVariant:
                    return !importContextBase.Configuration.IsVariantInProject;

                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<RiaFramework.RiaViewData.EntityId> insertedEntities,
            IEnumerable<RiaFramework.RiaViewData.EntityId> updatedEntities,
            IEnumerable<RiaFramework.RiaViewData.EntityId> deletedEntities)
        {
            // Entities are picked by comparing the type id with the full type name; ids that no
            // longer load give null and are dropped.
            var insertedOrUpdatedProjectGroupMembers = insertedEntities
                .Concat(updatedEntities)
                .Where(id => id.EntityTypeId == typeof(ProjectGroupMember).FullName)
                .ToList()
                .Select(id => EntityService.QueryEntity<ProjectGroupMember>(session, id))
                .Where(m => m != null)
                .ToList();

            // Distinct so a user or group with several changed memberships is rebalanced only
            // once.
            var insertedOrUpdatedMemberProjectUsers = insertedOrUpdatedProjectGroupMembers.Select(m => m.MemberProjectUser).Where(pu => pu != null).Distinct();
            var insertedOrUpdatedMemberProjectGroups = insertedOrUpdatedProjectGroupMembers.Select(m => m.MemberProjectGroup).Where(pg => pg != null).Distinct();

            foreach (var projectUser in insertedOrUpdatedMemberProjectUsers)
            {
                EnsureTotalRelativeAvailabilityIsValid(projectUser.MemberOfGroup,
                    insertedOrUpdatedProjectGroupMembers.Where(m => m.MemberProjectUser == projectUser));
            }

            foreach (var projectGroup in insertedOrUpdatedMemberProjectGroups)
            {
                EnsureTotalRelativeAvailabilityIsValid(projectGroup.MemberOfGroup,
                    insertedOrUpdatedProjectGroupMembers.Where(m => m.MemberProjectGroup == projectGroup));
            }
        }

        private void EnsureTotalRelativeAvailabilityIsValid(
            System.Collections.ObjectModel.ReadOnlyCollection<ProjectGroupMember> groupMembershipsOfUserOrGroup,
            IEnumerable<ProjectGroupMember> insertedOrUpdatedGroupMembers)
        {
            // A total at or below 1.0 leaves every membership as it is.
            if (groupMembershipsOfUserOrGroup.Sum(m => m.RelativeAvailability) <= 1.0)
            {
                return;
            }

            var unmodifiedGroupMemberships = groupMembershipsOfUserOrGroup
                .Where(m => !insertedOrUpdatedGroupMembers.Contains(m)).ToList();

            // Imported values keep priority; the rest is clamped at zero, so imported memberships
            // totalling 0.6 leave 0.4, while a total of 1.2 leaves 0 and the result stays above
            // 1.0.
            var shareableRelativeAvailability = Math.Max(0.0,
                1.0 - insertedOrUpdatedGroupMembers.Sum(m => m.RelativeAvailability));

            // For example, 0.4 shared by two memberships gives 0.2 each, and 1.0 shared by three
            // gives 0.33 each after rounding, so the total is 0.99. With no unchanged memberships
            // the loop does nothing.
            unmodifiedGroupMemberships.ForEach(m => m.RelativeAvailability =
                Math.Round(shareableRelativeAvailability / unmodifiedGroupMemberships.Count, 2, MidpointRounding.ToEven));
        }
    }
}
