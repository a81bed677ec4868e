/*
 * Holds the state of one derive import, shared by the synchronizers that receive it. It keeps the
 * source items collected for import and maps source ids to the target ids or stereotypes created
 * or matched for them. It also memoizes access-right checks. Source items are keyed by their id,
 * relationships by relationship id, and a repeated Add replaces the earlier item. Each element or
 * stereotype right is queried once and the answer is reused for the rest of the cache's life. A
 * rights change made during the import is therefore not seen.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal class DeriveRequirementsImportCache
    {
        readonly Dictionary<Int64, DeriveRequirementsRelationshipInfo> _sourceTestCaseVerifyRships = new Dictionary<Int64, DeriveRequirementsRelationshipInfo>();
        readonly Dictionary<Int64, DeriveRequirementsRelationshipInfo> _sourceRequirementAttachRships = new Dictionary<Int64, DeriveRequirementsRelationshipInfo>();
        readonly Dictionary<Int64, DeriveRequirementsRelationshipInfo> _sourceTestCaseAttachRships = new Dictionary<Int64, DeriveRequirementsRelationshipInfo>();

        readonly Dictionary<Int64, Requirement> _sourceRequirementById = new Dictionary<Int64, Requirement>();
        readonly Dictionary<Int64, FileProduct> _sourceFileProductById = new Dictionary<Int64, FileProduct>();
        readonly Dictionary<Int64, IDomainElement> _sourceTestCaseById = new Dictionary<Int64, IDomainElement>();

        /// <summary>
        /// Filled as target items are created or matched. Later steps use them to resolve
        /// references, and TryGet returns false for a source id that was never mapped.
        /// </summary>
        readonly Dictionary<Int64, Int64> _targetRequirementBySourceRequirementId = new Dictionary<Int64, Int64>();
        readonly Dictionary<Int64, Int64> _targetTestCaseBySourceTestCaseId = new Dictionary<Int64, Int64>();
        readonly Dictionary<Int64, Int64> _targetFileProductBySourceFileProductId = new Dictionary<Int64, Int64>();
        readonly Dictionary<Int64, Int64> _targetPackageBySourcePackageId = new Dictionary<Int64, Int64>();
        readonly Dictionary<Int64, Int64> _targetDirectoryBySourceDirectoryId = new Dictionary<Int64, Int64>();
        readonly Dictionary<Int64, IStereoType> _targetStereotypeBySourceStereoTypeId = new Dictionary<Int64, IStereoType>();

        /// <summary>
        /// A null value records that no entity id was found for the element, so later checks fail
        /// at once without querying again.
        /// </summary>
        readonly Dictionary<Int64, EntityId> _entityIdByElementId = new Dictionary<Int64, EntityId>();
        /// <summary>
        /// One dictionary per right kind, because one stereotype can pass Create yet fail Write.
        /// Keys are stereotype ids only, so the project passed on the first check of a stereotype
        /// decides the cached answer for later calls with any project.
        /// </summary>
        readonly Dictionary<Int64, AccessKindInfo> _createRightByStereoTypeId = new Dictionary<Int64, AccessKindInfo>();
        readonly Dictionary<Int64, AccessKindInfo> _writeRightByStereoTypeId = new Dictionary<Int64, AccessKindInfo>();
        readonly Dictionary<Int64, AccessKindInfo> _readRightByStereoTypeId = new Dictionary<Int64, AccessKindInfo>();

        /// <summary>
        /// Pairs the cached yes/no answer with the access kind reported at the time, so cached
        /// failures can still fill the exception.
        /// </summary>
        private class AccessKindInfo
        {
            public AccessKindInfo(Boolean hasRight, AccessKind currentAccessKind)
            {
                HasRight = hasRight;
                CurrentAccessKind = currentAccessKind;
            }

            public Boolean HasRight { get; }
            public AccessKind CurrentAccessKind { get; }
        }

        /// <summary>
        /// A second item with the same id replaces the first.
        /// </summary>
        public void AddSourceRequirement(Requirement item)
        {
            _sourceRequirementById[item.Id] = item;
        }
        public Requirement GetSourceRequirement(Int64 id)
        {
            return _sourceRequirementById.TryGetValue(id, out var a) ? a : null;
        }
        /// <summary>
        /// ToList gives a new list, so callers can change it without touching the cache; dictionary
        /// enumeration order is not guaranteed.
        /// </summary>
        public IList<Requirement> GetSourceRequirements()
        {
            return _sourceRequirementById.Values.ToList();
        }

        public void AddTargetDirectoryId(Int64 sourceId, Int64 targetId)
        {
            _targetDirectoryBySourceDirectoryId[sourceId] = targetId;
        }
        public void AddTargetStereoTypeBySourceStereoTypeId(Int64 sourceId, IStereoType targetStereoType)
        {
            _targetStereotypeBySourceStereoTypeId[sourceId] = targetStereoType;
        }
        /// <summary>
        /// On a miss it returns false with targetId set to 0.
        /// </summary>
        public Boolean TryGetTargetDirectoryId(Int64 sourceId, out Int64 targetId) => _targetDirectoryBySourceDirectoryId.TryGetValue(sourceId, out targetId);

        public void AddTargetFileProductId(Int64 sourceId, Int64 targetId)
        {
            _targetFileProductBySourceFileProductId[sourceId] = targetId;
        }
        public Boolean TryGetTargetFileProductId(Int64 sourceId, out Int64 targetId) => _targetFileProductBySourceFileProductId.TryGetValue(sourceId, out targetId);

        public void AddTargetPackageId(Int64 sourceId, Int64 targetId)
        {
            _targetPackageBySourcePackageId[sourceId] = targetId;
        }
        public Boolean TryGetTargetPackageId(Int64 sourceId, out Int64 targetId) => _targetPackageBySourcePackageId.TryGetValue(sourceId, out targetId);

        public void AddTargetRequirementId(Int64 sourceId, Int64 targetId)
        {
            _targetRequirementBySourceRequirementId[sourceId] = targetId;
        }
        public Boolean TryGetTargetRequirementId(Int64 sourceId, out Int64 targetId) => _targetRequirementBySourceRequirementId.TryGetValue(sourceId, out targetId);
        public Boolean TryGetTargetStereoTypeBySourceStereoTypeId(Int64 sourceId, out IStereoType target) => _targetStereotypeBySourceStereoTypeId.TryGetValue(sourceId, out target);

        public void AddTargetTestCaseId(Int64 sourceId, Int64 targetId)
        {
            _targetTestCaseBySourceTestCaseId[sourceId] = targetId;
        }
        public Boolean TryGetTargetTestCaseId(Int64 sourceId, out Int64 targetId) => _targetTestCaseBySourceTestCaseId.TryGetValue(sourceId, out targetId);

        public void AddSourceFileProduct(FileProduct item)
        {
            _sourceFileProductById[item.Id] = item;
        }
        public FileProduct GetSourceFileProduct(Int64 id)
        {
            return _sourceFileProductById.TryGetValue(id, out var a) ? a : null;
        }
        public IList<FileProduct> GetSourceFileProducts()
        {
            return _sourceFileProductById.Values.ToList();
        }

        public void AddSourceTestCase(IDomainElement item)
        {
            _sourceTestCaseById[item.Id] = item;
        }
        public IDomainElement GetSourceTestCase(Int64 id)
        {
            return _sourceTestCaseById.TryGetValue(id, out var a) ? a : null;
        }
        public IList<IDomainElement> GetSourceTestCases()
        {
            return _sourceTestCaseById.Values.ToList();
        }

        /// <summary>
        /// Keyed by relationship id, so adding the same relationship twice keeps only the latest
        /// info.
        /// </summary>
        public void AddSourceTestCaseVerifyRships(DeriveRequirementsRelationshipInfo item)
        {
            _sourceTestCaseVerifyRships[item.RelationshipId] = item;
        }
        public IList<DeriveRequirementsRelationshipInfo> GetSourceTestCaseVerifyRships()
        {
            return _sourceTestCaseVerifyRships.Values.ToList();
        }

        public void AddSourceRequirementAttachRships(DeriveRequirementsRelationshipInfo item)
        {
            _sourceRequirementAttachRships[item.RelationshipId] = item;
        }
        public IList<DeriveRequirementsRelationshipInfo> GetSourceRequirementAttachRships()
        {
            return _sourceRequirementAttachRships.Values.ToList();
        }

        public void AddSourceTestCaseAttachRships(DeriveRequirementsRelationshipInfo item)
        {
            _sourceTestCaseAttachRships[item.RelationshipId] = item;
        }
        public IList<DeriveRequirementsRelationshipInfo> GetSourceTestCaseAttachRships()
        {
            return _sourceTestCaseAttachRships.Values.ToList();
        }

        public Boolean HasElementCreateRights(RiaSession session, IElement element, out AccessKind currentAccessKind)
        {
            return HasElementAccessKind(session, element, AccessKind.Create, out currentAccessKind);
        }

        public Boolean HasElementReadRights(RiaSession session, IElement element, out AccessKind currentAccessKind)
        {
            return HasElementAccessKind(session, element, AccessKind.Read, out currentAccessKind);
        }

        public Boolean HasElementWriteRights(RiaSession session, IElement element, out AccessKind currentAccessKind)
        {
            return HasElementAccessKind(session, element, AccessKind.Write, out currentAccessKind);
        }

        /// <summary>
        /// Answers from the cached entity id when the element was seen before. Otherwise it asks
        /// EntityService once and caches the answer, null included. For example, element 42 whose
        /// entity id reports Write yields currentAccessKind Write, and the result is HasAccessKind
        /// for the required kind.
        /// </summary>
        public Boolean HasElementAccessKind(RiaSession session, IElement element, AccessKind requiredAccessKind, out AccessKind currentAccessKind)
        {
            // Read is what callers see as the current kind whenever no entity id exists.
            currentAccessKind = AccessKind.Read;
            if (_entityIdByElementId.TryGetValue(element.Id, out EntityId entityId))
            {
                if (entityId == null)
                {
                    return false;
                }
                currentAccessKind = entityId.ElementAccessKind;
                return entityId.HasAccessKind(requiredAccessKind, false);
            }

            entityId = EntityService.GetEntityId(session, element);
            _entityIdByElementId[element.Id] = entityId;

            if (entityId == null)
            {
                return false;
            }
            currentAccessKind = entityId.ElementAccessKind;
            return entityId.HasAccessKind(requiredAccessKind, false);
        }

        public Boolean HasStereoTypeCreateRight(RiaSession session, Project creationContext, IStereoType contextStereoType, out AccessKind currentAccessKind)
        {
            return HasStereoTypeRight(session, creationContext, contextStereoType, AccessKind.Create, _createRightByStereoTypeId, out currentAccessKind);
        }
        public Boolean HasStereoTypeWriteRight(RiaSession session, Project creationContext, IStereoType contextStereoType, out AccessKind currentAccessKind)
        {
            return HasStereoTypeRight(session, creationContext, contextStereoType, AccessKind.Write, _writeRightByStereoTypeId, out currentAccessKind);
        }
        public Boolean HasStereoTypeReadRight(RiaSession session, Project creationContext, IStereoType contextStereoType, out AccessKind currentAccessKind)
        {
            return HasStereoTypeRight(session, creationContext, contextStereoType, AccessKind.Read, _readRightByStereoTypeId, out currentAccessKind);
        }


        /// <summary>
        /// Looks in the dictionary for the requested right kind first. On a miss it asks the
        /// project for the stereotype right and stores both the answer and the reported current
        /// kind.
        /// </summary>
        private Boolean HasStereoTypeRight(RiaSession session, Project creationContext, IStereoType contextStereoType, AccessKind requiredRight, Dictionary<Int64, AccessKindInfo> rightByStereoTypeId, out AccessKind currentAccessKind)
        {
            currentAccessKind = AccessKind.Read;
            if (rightByStereoTypeId.TryGetValue(contextStereoType.Id, out AccessKindInfo accessKindInfo))
            {
                currentAccessKind = accessKindInfo.CurrentAccessKind;
                return accessKindInfo.HasRight;
            }

            var result = creationContext.HasStereoTypeAccessKind(session, contextStereoType, requiredRight, out AccessKind currentAccessKindAccessKind);

            currentAccessKind = currentAccessKindAccessKind;
            rightByStereoTypeId[contextStereoType.Id] = new AccessKindInfo(result, currentAccessKind);

            return result;
        }
    }
}
