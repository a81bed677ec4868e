/*
 * Builds the view data for one stereotype. CopyFromEntity fills a SystemStereoTypeViewData from an
 * IStereoType: its name, flags, owner, hierarchy and object type, plus its sub-stereotypes for the
 * session's context as a nested collection. ArtefactHasIdentifierField resolves the stereotype's
 * object type name to a known type and checks it by reflection for an Identifier property. With no
 * stereotype, only the owner is taken from the parent entity, and the sub-stereotype collection is
 * built from an empty sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class SystemStereoTypeViewDataService : EntityViewDataServiceBase<SystemStereoTypeViewData, IStereoType>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          SystemStereoTypeViewData resultViewData,
          object parentEntity,
          IStereoType sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter,
          ChildCounts childCounts)
        {
            // These are the defaults when sourceEntity is null: an empty sequence and a count of
            // 0, so SubStereoTypes below is still assigned, just empty.
            IEnumerable<IStereoType> values = new List<IStereoType>().AsEnumerable<IStereoType>();
            long? count = 0L;
            if (sourceEntity != null)
            {
                // Only sub-stereotypes valid in the session's current context are taken, and count
                // is computed by enumerating this same sequence.
                values = sourceEntity.GetSubStereoTypesForContext(session, session.GetContext());
                count = values.Count<IStereoType>();
                resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
                resultViewData.TypeHasIdentifier = ArtefactHasIdentifierField(sourceEntity);
                string objectifType = sourceEntity.GetObjectifType();
                // The object type string is compared exactly with each full type name, so a
                // stereotype of any other object type leaves both flags false.
                resultViewData.IsArtifact = objectifType == typeof(Artifact).FullName;
                resultViewData.IsArtifactRelationship = objectifType == typeof(ArtifactRelationship).FullName;
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.BuildIn = sourceEntity.BuildIn;
                resultViewData.Abstract = sourceEntity.Abstract;
                resultViewData.ContextKind = sourceEntity.ContextKind;
                // An organization parent wins over a project parent, and if neither is set
                // OwnerEntityId is not assigned here.
                if (sourceEntity.ParentAsOrganization != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                else if (sourceEntity.ParentAsProject != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // At depth 0 the collection is lazy and gets the precomputed count, while deeper
            // levels pass depth and filter on instead and ignore count.
            if (depth == 0)
            {
                resultViewData.SubStereoTypes = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemStereoTypeViewData>(session, count, values);
            }
            else
            {
                resultViewData.SubStereoTypes = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemStereoTypeViewData>(session, values, depth, filter);
            }
        }

        /// <summary>
        /// Returns false for a null stereotype, an empty object type name or a name EntityService
        /// cannot resolve, and otherwise true only if the resolved type has a public instance
        /// property named Identifier.
        /// </summary>
        internal static bool ArtefactHasIdentifierField(IStereoType stereoType)
        {
            if (stereoType == null)
            {
                return false;
            }
            var objectifType = stereoType.GetObjectifType();
            if (string.IsNullOrEmpty(objectifType))
            {
                return false;
            }
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out Type knownType))
            {
                return false;
            }
            return knownType.GetProperty("Identifier", BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod | BindingFlags.GetProperty) != null;
        }
    }
}
