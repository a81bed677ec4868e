/*
 * Converts a requirement reference to and from its dialog view data, including tab position
 * settings, the linked requirement's id and name, and generic element data. CopyFromEntity reads
 * these from an existing reference, or prepares empty element data under a parent. CopyToEntity
 * can rename the linked requirement along with its references, saves the settings, copies name and
 * note, then relinks, renames or rejects the requirement according to how the ids compare.
 * CreateEntity places a new reference under a package or an element, and unwraps domain wrappers
 * first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    public class RequirementReferenceDialogDataService : EntityViewDataServiceBase<RequirementReferenceDialogData, RequirementReference> {
        #region Protected members

        protected override void CopyFromEntity(RiaSession session, RequirementReferenceDialogData resultViewData, object parentEntity, RequirementReference sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) {
            var childDepth = Math.Max(0, depth - 1);
            object result = null;
            var databaseUser = session.GetDatabaseUser();
            // Tab positions are looked up per database user and keyed by the dialog's runtime
            // type. CopyToEntity uses the same key when it saves them.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null) {
                if (depth == 1) {
                    var entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId1);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.Requirement != null) {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                    resultViewData.RequirementName = sourceEntity.Requirement.Instance.Name;
                }

                // Element data is read from the reference's underlying instance at the full depth,
                // not at childDepth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ParentPackage != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (result != null) {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, result, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementReference targetEntity, RequirementReferenceDialogData sourceViewData) {
            // If renaming is requested and the requirement's name differs, the old name is kept,
            // RequirementName becomes the new Name, and the references are updated. The
            // matching-id branch below then writes that new name onto the requirement itself.
            if (sourceViewData.UpdateRequirementName && (targetEntity.Requirement.Name != sourceViewData.Name)) {
                var oldName = sourceViewData.RequirementName;
                sourceViewData.RequirementName = sourceViewData.Name;
                targetEntity.Requirement.UpdateRequirementReferenceNames(session, oldName, sourceViewData.RequirementName);
            }

            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            // This is null when no requirement is attached, and it is compared with the dialog's
            // id below.
            var curReqId = targetEntity.Requirement == null ? null : EntityService.GetEntityId(session, targetEntity.Requirement);

            // A null dialog id detaches the requirement, and an id for another requirement loads
            // that one. An id equal by == writes RequirementName to the current requirement and
            // saves it. An id that matches only when the version is ignored throws a
            // version-conflict exception.
            if (sourceViewData.RequirementId == null) {
                targetEntity.Requirement = null;
            }
            else if (!sourceViewData.RequirementId.EqualsIgnoreVersion(curReqId)) {
                targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
            }
            else if (curReqId == sourceViewData.RequirementId) {
                targetEntity.Requirement.Instance.Name = sourceViewData.RequirementName;
                session.SaveOrUpdate(targetEntity.Requirement);
            }
            else {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Element fields are applied to the underlying instance only when the dialog carries
            // them.
            if (sourceViewData.Element != null) {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override RequirementReference CreateEntity(RiaSession session, object parentEntity) {
            RequirementReference result = null;
            // Package is tested first, so a parent that is both a package and an element becomes
            // the reference's package.
            if (parentEntity is IPackage parentPackage) {
                result = new RequirementReference(session);
                result.ParentPackage = parentPackage;
            }
            else if (parentEntity is IElement parentElement) {
                result = new RequirementReference(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
    }
}
