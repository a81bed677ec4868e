using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Sort;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// The drag/drop service is a <see cref="IModelService"/> implementation that is specialized for handling drag/drop operations within the
    /// <see cref="Ixtevo.Objectif.Model.Client"/>.
    /// 
    /// This service offers two commands: 'MoveEntity' and 'CopyEntity'
    /// </summary>
    public class DragDropService : IModelService
    {
        /// <summary>
        /// 128 KB buffer shared by the temp XMI file streams for both export and import.
        /// </summary>
        private const int FS_BUFFERSIZE = 131072;

        #region MoveEntity

        /// <summary>
        /// This 'command' moves an entity from one parent to another. Note that the movability of the entity has to be
        /// checked on the client. The service assumes that all entities can be moved into the target parent.
        /// </summary>
        /// <param name="session">The session on which to perform the operation</param>
        /// <param name="contextEntity">The context entity in which the move operation is to be performed. This is the new parent entity of the entities which are to be moved.</param>
        /// <param name="inputViewDatas">The set of <see cref="ViewData"/> instances which describe which entities are to be moved. These entities are the children of the context entity.</param>
        /// <param name="filter">The filter criteria which were active when the move operation was instigated.</param>
        /// <returns>Modified view data.</returns>
        public ViewData MoveEntity(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");
            // This throws ArgumentException, not ArgumentNullException as for contextEntity.
            if (inputViewDatas == null) throw new ArgumentException("inputViewDatas");

            var parentElement = CastEntityAsElement(contextEntity);
            // Each element is read again by id; a deleted one throws before any element is moved.
            var movedElements = inputViewDatas.Select(vd => QueryEntityAsElement(session, vd.EntityId)).ToList();

            MoveEntities(session, parentElement, movedElements);

            return null;
        }


        public static void MoveEntities(RiaSession session, IElement targetElement, IList<IElement> movedElements)
        {
            // Packages with a manual sort kind keep their stored positions; every other owner gets
            // its children repositioned after the move.
            Func<IElement, bool> executePositionCorrection = elementToCheck =>
                                                                 {
                                                                     var package = elementToCheck as IPackage;
                                                                     return package == null ||
                                                                            package.PackageSortKind ==
                                                                            PackageSortKind.Default;
                                                                 };

            // Validation runs before any parent change, so a rejected move leaves every element
            // where it was.
            ValidateSourceEntitiesByCopyOrMoveFromPattern(targetElement, movedElements, true);

            var originalParents = new HashSet<IElement>();
            foreach (var movedElement in movedElements)
            {
                // The old owner must be read before SetParent overwrites it; the set keeps one
                // entry per parent, however many elements came from it.
                originalParents.Add(movedElement.Owner);

                SetParent(session, targetElement, movedElement);
                if (movedElement.ElementPosition != null)
                {
                    // Resetting to -1 marks the position as unset so the later correction gives
                    // the element a fresh place among the target's children.
                    movedElement.ElementPosition.Position = -1;
                }
            }

            if (executePositionCorrection(targetElement))
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, targetElement);
            }

            // Old parents are corrected after the target so the gaps left by the moved elements
            // are closed.
            foreach (var oldParentForPositionCorrection in originalParents.Where(executePositionCorrection))
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, oldParentForPositionCorrection);
            }
        }

        #endregion

        #region ExecuteCommand

        /// <summary>
        /// Executes a command based on the provided info.
        /// </summary>
        /// <param name="operationId">The commandname to be executed.</param>
        /// <param name="session">The session on which to perform the operation</param>
        /// <param name="contextEntity">The context entity in which the move operation is to be performed. This is the new parent entity of the entities which are to be moved.</param>
        /// <param name="inputViewDatas">The set of <see cref="ViewData"/> instances which describe which entities are to be moved. These entities are the children of the context entity.</param>
        /// <param name="filter">The filter criteria which were active when the move operation was instigated.</param>
        /// <returns>The updated viewdata instances which get sent back to the client.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result;

            if (operationId == "MoveEntity")
            {
                result = MoveEntity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyEntity")
            {
                result = CopyEntity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertElementAbove")
            {
                result = InsertElementAbove(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertElementBelow")
            {
                result = InsertElementBelow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LinkEntity")
            {
                result = LinkEntity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetRankAbove")
            {
                result = SetRankAbove(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetRankBelow")
            {
                result = SetRankBelow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetRank")
            {
                result = SetRank(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Operation ids are compared exactly and are case-sensitive.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        #region Set/GetParent

        /// <summary>
        /// Queries the entity with the specified id from the database without using the session cache.
        /// </summary>
        /// <param name="session">Session to query the entity from.</param>
        /// <param name="id">Identifier of entity to be queried.</param>
        /// <returns>Entity with the specified <paramref name="id"/>.</returns>
        private static IElement QueryEntityAsElement(RiaSession session, EntityId id)
        {
            var entity = QueryEntity(session, id);

            return CastEntityAsElement(entity);
        }

        private static Object QueryEntity(RiaSession session, EntityId id)
        {
            var entity = EntityService.QueryEntity(session, id);

            if (entity == null)
            {
                // The id is added to a message key the client can translate; a deleted entity
                // stops the whole operation.
                throw new Exception(string.Format("_MESSAGE_|QueryEntity_EntityDeleted|{0}", id));
            }

            return entity;
        }

        private static IElement CastEntityAsElement(Object entity)
        {
            IElement result;

            // TryCastToIElement may succeed with a null result, so both the success flag and the
            // result are checked.
            if (entity == null || !entity.TryCastToIElement(out result) || result == null)
            {
                throw new Exception("entity is not an IElement or an element wrapper.");
            }

            return result;
        }

        /// <summary>
        /// Sets the parent of the entity to the specified parent. 
        /// </summary>
        /// <param name="session">The association the operation has to run in.</param>
        /// <param name="parentEntity">The new parent entity</param>
        /// <param name="childEntity">The entity for which the parent has to be changed.</param>
        public static void SetParent(RiaSession session, IElement parentEntity, IElement childEntity)
        {
            if (parentEntity == null) throw new ArgumentNullException("parentEntity");
            if (childEntity == null) throw new ArgumentNullException("childEntity");
            var oldOwner = childEntity.Owner;

            string errorKey;

            if (IsValidParent(session, parentEntity, childEntity, true, out errorKey))
            {
                #region perform set parent

                // Any error while reassigning the owner or creating the revision is passed on; the
                // child is then not saved.
                var dependsRelationship = childEntity as IDependsRelationship;
                // A relationship that was its own client element keeps that pattern after the
                // move: the new parent also becomes the client.
                if (dependsRelationship != null && dependsRelationship.Owner == dependsRelationship.ClientElement)
                {
                    dependsRelationship.ClientElement = parentEntity;
                }

                childEntity.Owner = parentEntity;
                childEntity.Touch();
                CreateRevisionService.HandleElementMoved(session, childEntity, oldOwner);

                #endregion
            }
            else
            {
                throw new Exception(errorKey);
            }
            // Saving and refreshing the hierarchy cache happen only after a valid parent check,
            // since an invalid one throws first.
            session.SaveOrUpdate(childEntity);
            // The access-scope cache is tied to the element hierarchy and would be stale after the
            // owner changes.
            Ixtevo.RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.RefreshCache();
        }

        /// <summary>
        /// Checks is the provided element can be used as a parent for the child
        /// </summary>
        /// <param name="session">The active session </param>
        /// <param name="targetParentEntity">The new parent of the element</param>
        /// <param name="childEntity">The element being reparented</param>
        /// <param name="performHierarchyCheck">True if we need to check the element hierarchy for movement validity</param>
        /// <param name="error">if element fails to pass check, this is set to appropriate error key</param>
        /// <returns>True if the element can be used as parent</returns>
        public static bool IsValidParent(RiaSession session, object targetParentEntity, IElement childEntity, bool performHierarchyCheck, out string error)
        {
            IElement parentElement = null;

            IElement parentElementObject = targetParentEntity as IElement;
            if (parentElementObject != null)
            {
                parentElement = parentElementObject;
            }
            else
            {
                var parentWrapper = targetParentEntity as IDomainEntityWrapper;
                if (parentWrapper != null)
                {
                    parentElement = parentWrapper.GetInstance() as IElement;
                }
            }

            // This default key is returned for both an unusable target and a child that cannot
            // take the target as owner.
            error = "_MESSAGE_|DragDropService_Exception_TargetElementIsInvalid";

            //Target element is not an element or a wrapper or child element is null.
            if (parentElement == null || childEntity == null)
            {
                return false;
            }
            error = "_MESSAGE_|DragDropService_Exception_TargetElementIsInvalid";

            //Child element cannot have target element as owner (a package cannot own a class; a class cannot own a requirement; a requirement cannot own a process; a package cannot own a state etc).
            if (!childEntity.CanHaveEntityAsOwner(session, parentElement))
            {
                return false;
            }

            //Child element has descendants that are parents of the target element (circular reference).
            if (performHierarchyCheck && IsParentInChildHierarchy(parentElement, childEntity))
            {
                error = "_MESSAGE_|DragDropService_Exception_ParentIsInChildHierarchy|" + parentElement.Name + "|" + childEntity.Name;
                return false;
            }

            var assignedLanguage = childEntity.GetAssignedLanguage();
            var assignedLanguageParent = parentElement.GetAssignedLanguage();
            //If one element (only one can happen, 2 would create a circular ref) has an assigned language causing its entire subtree to have said assigned language and move operation is valid,
            //then check if the second element's assigned language is the same as the first element's assigned language.
            if (!(String.IsNullOrEmpty(assignedLanguage) || String.IsNullOrEmpty(assignedLanguageParent) || childEntity.GetAssignedLanguage() == parentElement.GetAssignedLanguage()))
            {
                error = "_MESSAGE_|DragDropService_Exception_ParentPackageHasWrongLanguage|" + parentElement.Name + "|" + childEntity.Name;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if the target element is in the hierarchy of the child element (this is not allowed).
        /// </summary>
        /// <param name="parentElement">Element that we want to make the parent.</param>
        /// <param name="childElement">Element that we want to make the child.</param>
        public static bool IsParentInChildHierarchy(IElement parentElement, IElement childElement)
        {
            // The element itself and all of its descendants are compared with the target.
            return childElement.Id == parentElement.Id || childElement.OwnedElements.Any(cur => IsParentInChildHierarchy(parentElement, cur));
        }

        #endregion

        #region LinkEntity

        /// <summary>
        /// Creates dependencies to each of the instances with a class diagram diagram type on the context instance
        /// for those diagram types for which this is required.
        /// </summary>
        /// <param name="session">The session in the context of which to work.</param>
        /// <param name="diagram">The class diagram for which to create the dependency.</param>
        /// <param name="owner">The owner of newly created dependency.</param>
        private void CreateDiagramReference(RiaSession session, IAbstractDiagram diagram, IElement owner)
        {
            DiagramReferenceInfo diagramReferenceInfo;

            // Only diagram types listed in diagramTypeToDiagramReferenceInfo can be linked; any
            // other subtype throws.
            if (!diagramTypeToDiagramReferenceInfo.TryGetValue(diagram.SubtypeName, out diagramReferenceInfo))
            {
                throw new ArgumentException("unknown diagram");
            }
            
            // Linking the same diagram again to the same owner does nothing, so each pair has at
            // most one reference of that type.
            if (owner.Dependencies.OfType<IDomainDependency>().Any(
                dd => dd.SubtypeName == diagramReferenceInfo.TypeName &&
                      dd.ServerElement == diagram))
            {
                return;
            }

            // The reference points from the owner (as owner and client) to the diagram (as
            // server), with an empty name and the matching global stereotype.
            var diagramReference = new IDomainDependency
            {
                StereoType = session.GetGlobalStereoTypeByName(diagramReferenceInfo.StereoTypeName),
                Name = String.Empty,
                ServerElement = diagram,
                SubtypeName = diagramReferenceInfo.TypeName,
                Owner = owner,
                ClientElement = owner
            };

            session.SaveOrUpdate(diagramReference);
        }

        /// <summary>
        /// Maps class diagram types to their required diagram reference information.
        /// </summary>
        private static readonly IDictionary<string, DiagramReferenceInfo> diagramTypeToDiagramReferenceInfo = new Dictionary<string, DiagramReferenceInfo>
            {
                { typeof (BlockDiagram).FullName, new DiagramReferenceInfo("BlockDiagramReference", typeof(BlockDiagramReference).FullName) },
                { typeof (ClassDiagram).FullName, new DiagramReferenceInfo("ClassDiagramReference", typeof(ClassDiagramReference).FullName) },
                { typeof (GoalDiagram).FullName, new DiagramReferenceInfo("GoalDiagramReference", typeof(GoalDiagramReference).FullName) },
                { typeof (InternalBlockDiagram).FullName, new DiagramReferenceInfo("InternalBlockDiagramReference", typeof(InternalBlockDiagramReference).FullName) },
                { typeof (ActivityDiagram).FullName, new DiagramReferenceInfo("ActivityDiagramReference", typeof(ActivityDiagramReference).FullName) },
                { typeof (PackageDiagram).FullName, new DiagramReferenceInfo("PackageDiagramReference", typeof(PackageDiagramReference).FullName) },
                { typeof (RequirementsDiagram).FullName, new DiagramReferenceInfo("RequirementsDiagramReference", typeof(RequirementsDiagramReference).FullName) },
                { typeof (SystemContextDiagram).FullName, new DiagramReferenceInfo("SystemContextDiagramReference", typeof (SystemContextDiagramReference).FullName) },
                { typeof (UseCaseDiagram).FullName, new DiagramReferenceInfo("UseCaseDiagramReference", typeof(UseCaseDiagramReference).FullName) }
            };

        private class DiagramReferenceInfo
        {
            public DiagramReferenceInfo(string stereoTypeName, string typeName)
            {
                StereoTypeName = stereoTypeName;
                TypeName = typeName;
            }

            public string StereoTypeName { get; private set; }

            public string TypeName { get; private set; }
        }
        #endregion

        #region CopyEntity

        /// <summary>
        /// Copies the entities which belong to the incoming ViewData set to the place specified in the 
        /// context element.
        /// </summary>
        /// <param name="session">The session in which context the operation is to be performed.</param>
        /// <param name="contextEntity">The context entity - this is the parent element to which the incoming ViewData instances are to be added.</param>
        /// <param name="inputViewDatas">ViewData instances for which the entities they represent are to be copied.</param>
        /// <param name="filter">The filter criteria which are active in the current client context - these are used to determine where to add the target entity.</param>
        /// <returns>Returns a set of updated ViewData instances</returns>
        public ViewData CopyEntity(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity", "Parameter cannot be null.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas", "Parameter cannot be null.");
            }

            var entitiesToCopy = new List<IElement>();

            foreach (var viewData in inputViewDatas)
            {
                var entityToCopy = EntityService.QueryEntity<IElement>(session, viewData.EntityId);

                if (entityToCopy == null)
                {
                    throw new ArgumentException("Entity to export not found.");
                }

                entitiesToCopy.Add(entityToCopy);
            }

            if (entitiesToCopy.Count > 0)
            {
                CopyEntities(session, contextEntity, entitiesToCopy, null);
            }

            var targetWrapper = contextEntity as IDomainEntityWrapper;
            var targetElement = (targetWrapper != null ? targetWrapper.GetInstance() : contextEntity) as IElement;
            if (targetElement != null)
            {
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, targetElement);
            }

            return null;
        }

        /// <summary>
        /// Copies/ Imports the given entities to the specified session context.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="entitiesToCopy"></param>
        /// <param name="additionalTargetEntitiesWithChildren">Additional target entities with children to handle navigable relationships.
        /// The key is the target root entity (or a wrapper of it) of the other parts in the value pair, which are not below the root in the tree.</param>
        public static void CopyEntities(RiaSession session, object targetEntity, IEnumerable<IElement> entitiesToCopy, Dictionary<object, IEnumerable<IElement>> additionalTargetEntitiesWithChildren)
        {
            CopyEntities(session, targetEntity, entitiesToCopy, additionalTargetEntitiesWithChildren, null);
        }

        /// <summary>
        /// Copies/ Imports the given entities to the specified session context.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="entitiesToCopy"></param>
        /// <param name="additionalTargetEntitiesWithChildren">Additional target entities with children to handle navigable (non contained) relationships.
        ///  The key is the target root entity (or a wrapper of it) of the other parts in the value pair, which are not below the root in the tree.</param>
        /// <param name="entityDuplicationExportInfo">Entity duplication export info.</param>
        public static void CopyEntities(RiaSession session, object targetEntity, IEnumerable<IElement> entitiesToCopy, Dictionary<object, IEnumerable<IElement>> additionalTargetEntitiesWithChildren, EntityDuplicationExportInfo entityDuplicationExportInfo)
        {
            CopyEntities(session, targetEntity, entitiesToCopy, additionalTargetEntitiesWithChildren, true, entityDuplicationExportInfo, (newEntity, targetElementInstance, oldRshp) =>
            {
                // A relationship whose owner was also its client element keeps that pattern in the
                // copy: when the copy lands directly under the target, its client element becomes
                // its new owner.
                if (newEntity.Owner.Equals(targetElementInstance) &&
                    oldRshp.Owner.Equals(oldRshp.ClientElement))
                {
                    newEntity.ClientElement = newEntity.Owner;
                }
            });
        }

        /// <summary>
        /// Copies/ Imports the given entities to the specified session context.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="entitiesToCopy"></param>
        /// <param name="additionalTargetEntitiesWithChildren">Additional target entities with children to handle navigable (non contained) relationships.
        /// The key is the target root entity (or a wrapper of it) of the other parts in the value pair, which are not below the root in the tree.</param>
        /// <param name="preventValidationDuringImport">Indicator that validation should be prevented during import.</param>
        /// <param name="postImportAction">An optional action that gets called with the new and the old entity after the import</param>
        public static void CopyEntities(RiaSession session, object targetEntity, IEnumerable<IElement> entitiesToCopy, Dictionary<object, IEnumerable<IElement>> additionalTargetEntitiesWithChildren, bool preventValidationDuringImport, Action<IDependsRelationship, IElement, IDependsRelationship> postImportAction)
        {
            CopyEntities(session, targetEntity, entitiesToCopy, additionalTargetEntitiesWithChildren, preventValidationDuringImport, null, postImportAction);
        }

        /// <summary>
        /// Copies/ Imports the given entities to the specified session context.
        /// </summary>
        /// <param name="session">Session in the context of which to operate.</param>
        /// <param name="targetEntity">Target entity to copy the given entities to.</param>
        /// <param name="entitiesToCopy">List of entities to be copied (title page is handled separately).</param>
        /// <param name="additionalTargetEntitiesWithChildren">Additional target entities with children to handle navigable (non contained) relationships.
        /// The key is the target root entity (or a wrapper of it) of the other parts in the value pair, which are not below the root in the tree.</param>
        /// <param name="preventValidationDuringImport">Indicator that validation should be prevented during import.</param>
        /// <param name="entityDuplicationExportInfo">Entity duplication export info.</param>
        /// <param name="postImportAction">An optional action that gets called with the new and the old entity after the import.</param>
        public static void CopyEntities(RiaSession session, object targetEntity, IEnumerable<IElement> entitiesToCopy,
            Dictionary<object, IEnumerable<IElement>> additionalTargetEntitiesWithChildren, bool preventValidationDuringImport, EntityDuplicationExportInfo entityDuplicationExportInfo, Action<IDependsRelationship, IElement, IDependsRelationship> postImportAction)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (targetEntity == null)
            {
                throw new ArgumentNullException("targetEntity");
            }

            if (entitiesToCopy == null)
            {
                throw new ArgumentNullException("entitiesToCopy");
            }

            // check context (organization or project)
            var contextEntity = session.GetContextOrDefault<IElement>(null);

            var targetWrapper = targetEntity as IDomainEntityWrapper;
            var targetElementInstance = (targetWrapper != null ? targetWrapper.GetInstance() : targetEntity) as IElement;

            var targetEntityContext = session.GetContextOrDefault(targetElementInstance);
            Organization targetEntityTopmostOrganization = targetEntityContext.GetTopmostOrganizationOrDefault();
            
            var entitiesToCopyList = entitiesToCopy.ToList();

            // All copied entities must share the target's context (project or organization); a
            // single mismatch rejects the whole copy before anything is exported.
            foreach (var entityToCopy in entitiesToCopyList)
            {
                if (session.GetContextOrDefault(entityToCopy) != targetEntityContext)
                {
                    throw new Exception("_MESSAGE_|CopyEntity_DifferentContext_Exception");
                }
            }

            ValidateSourceEntitiesByCopyOrMoveFromPattern(targetElementInstance, entitiesToCopyList, false);

            var patternBoundaryToParentMapping = new Dictionary<string, object>();
            var patternBoundaryToNameMapping = new Dictionary<string, string>();

            var oldOwnerUuids = new List<Guid>();

            var filteredEntitiesToCopy = new List<IElement>();
            filteredEntitiesToCopy.AddRange(entitiesToCopyList);

            // Every selected entity becomes a pattern boundary mapped to the target, keyed by its
            // Uuid string; a duplicate Uuid in the input throws from Dictionary.Add.
            CollectPatternBoundaryEntities(targetEntity, entitiesToCopyList, oldOwnerUuids, patternBoundaryToParentMapping, patternBoundaryToNameMapping);

            if (additionalTargetEntitiesWithChildren != null)
            {
                foreach (var additionalPatternEntity in additionalTargetEntitiesWithChildren)
                {
                    var additionalTargetEntity = additionalPatternEntity.Key;
                    var curEntitiesToCopyList = additionalPatternEntity.Value.ToList();
                    filteredEntitiesToCopy.AddRange(curEntitiesToCopyList);

                    CollectPatternBoundaryEntities(additionalTargetEntity, curEntitiesToCopyList, oldOwnerUuids, patternBoundaryToParentMapping, patternBoundaryToNameMapping);
                }
            }

            // Must run after the boundaries above are collected, because it builds on their
            // hierarchical owner ids to find associated classes outside the copied subtrees.
            CollectNavigableRelationshipBoundaryEntities(session, filteredEntitiesToCopy, oldOwnerUuids, patternBoundaryToParentMapping, patternBoundaryToNameMapping);

            // The copy is a round trip through a temporary XMI file: export the selected entities,
            // then import them again as new entities under the mapped owners.
            var tempXmiFilePath = Path.GetTempFileName();

            try
            {
                //export xmi file
                ExportPatternEntities(session, contextEntity, filteredEntitiesToCopy, tempXmiFilePath, 
                                      entityDuplicationExportInfo);

                var sessionMode = session.Mode;

                // Clearing ValidateEntityBuildState lets the imported entities be saved before
                // they are fully linked; EntityValidator runs once on the whole import after the
                // post-import actions.
                if (preventValidationDuringImport)
                {
                    session.Mode &= ~RiaSessionMode.ValidateEntityBuildState;
                }

                //import xmi file
                var importContext = ImportCreatePatternEntities(session, contextEntity, oldOwnerUuids,
                                                                patternBoundaryToParentMapping,
                                                                patternBoundaryToNameMapping,
                                                                tempXmiFilePath, entityDuplicationExportInfo);

                // Keys are built as "EntityTypeName_Id" to match the XMI ids given to exported
                // relationships, e.g. type Dependency with id 42 gives "Dependency_42".
                var dependencyNewToOldMapping =
                    filteredEntitiesToCopy.OfType<IDependsRelationship>().Select(
                        oldRshp => Tuple.Create(
                            string.Format("{0}_{1}", oldRshp.EntityTypeName, oldRshp.Id), oldRshp));

                IDependsRelationship newRshp;
                foreach (var tuple in dependencyNewToOldMapping)
                {
                    // Relationships that cannot be found in the import context are skipped without
                    // error.
                    if (importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(tuple.Item1, importContext, out newRshp) && postImportAction != null)
                    {
                        postImportAction.Invoke(newRshp, targetElementInstance, tuple.Item2);
                    }
                }

                // The mode is restored before the deferred validation, so that validation runs
                // with the caller's normal mode.
                session.Mode = sessionMode;

                if (preventValidationDuringImport)
                {
                    EntityValidator.Validate(session, importContext, true);
                }
                
            }
            catch (NHibernate.Classic.ValidationFailure)
            {
                throw;
            }
            catch (InsufficientAccessRightsException)
            {
                throw;
            }
            catch
            {
                // Rethrowing here still runs the finally block, which fixes positions, resets the
                // mode and deletes the temp file.
                throw;
            }
            finally
            {
                // Runs even when the catch rethrows, so positions under the target are
                // corrected after a failed or partial import too.
                SortService.EnsureChildrenHavePositionsAndCorrectPositions(session, targetElementInstance, null, false);

                //restore session mode
                session.Mode = targetEntityTopmostOrganization.GenerationOptions.AllowAutoImpact == true ? RiaSessionMode.AllowMetamodelChanges |
                               RiaSessionMode.UpdateXrefId |
                               RiaSessionMode.UpdateInfoArchitect |
                               RiaSessionMode.ValidateEntityBuildState :
                    RiaSessionMode.AllowMetamodelChanges | RiaSessionMode.UpdateXrefId |
                               RiaSessionMode.ValidateEntityBuildState;

                File.Delete(tempXmiFilePath);
            }
        }

        public static void ValidateSourceEntitiesByCopyOrMoveFromPattern(IElement targetElementInstance, IEnumerable<IElement> entitiesToCopy, bool isMovingEntities)
        {
            // A null target skips the pattern checks entirely, for example when the copy target is
            // not an element.
            if (targetElementInstance == null)
            {
                return;
            }

            foreach (var element in entitiesToCopy)
            {
                Pattern patternContext;
                IList<IElement> patternContextElements;

                var isQueryInstance = TryGetQueryInstancePatternContext(element, out patternContext, out patternContextElements);
                // The hierarchical query check runs only when the element is not a query instance,
                // so at most one pattern context is used.
                var isHierarchicalQuery = !isQueryInstance && TryGetHierarchicalQueryPatternContext(element, out patternContext, out patternContextElements);

                if (isQueryInstance || isHierarchicalQuery)
                {
                    if (patternContext != null)
                    {
                        var patternOfTargetElement = targetElementInstance.GetOwningPatternOrSelfAsPattern();
                        // When the target sits in the same pattern as the query, the context
                        // elements remain inside it and no check is needed.
                        if (patternContext != patternOfTargetElement)
                        {
                            foreach (var patternContextElement in patternContextElements.Where(e => e != null))
                            {
                                // A context element inside the query's own pattern, found by
                                // hierarchical id prefix, cannot leave that pattern, so the copy
                                // or move is rejected.
                                if (patternContextElement.HierarchicalOwnerId.StartsWith(patternContext.HierarchicalOwnerId))
                                {
                                    string messageId;
                                    if (isMovingEntities)
                                    {
                                        messageId = isQueryInstance ? "MoveQueryInstanceContextElementException" : "MoveHierarchicalQueryContextElementException";
                                    }
                                    else
                                    {
                                        messageId = isQueryInstance ? "CopyQueryInstanceContextElementException" : "CopyHierarchicalQueryContextElementException";
                                    }

                                    throw new InvalidOperationException(
                                      "_MESSAGE_|" + messageId + "|" + element.Name + "|" + patternContextElement.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static bool TryGetQueryInstancePatternContext(IElement element, out Pattern contextPattern, out IList<IElement> patternContextElements)
        {
            contextPattern = null;
            patternContextElements = null;

            var queryInstance = element as QueryInstance;
            if (queryInstance == null)
            {
                return false;
            }

            contextPattern = queryInstance.GetOwningPattern();
            patternContextElements = queryInstance.ContextElements.Select(ce => ce.Element).ToList();
            return true;
        }

        private static bool TryGetHierarchicalQueryPatternContext(IElement element, out Pattern contextPattern, out IList<IElement> patternContextElements)
        {
            contextPattern = null;
            patternContextElements = null;

            var hierarchicalQuery = element as HierarchicalQuery;
            if (hierarchicalQuery == null)
            {
                return false;
            }

            contextPattern = hierarchicalQuery.GetOwningPattern();
            patternContextElements = hierarchicalQuery.ContextElements.Select(ce => ce.ContextElement).ToList();
            return true;
        }
        
        public static void CollectPatternBoundaryEntities(object curTargetEntity, IEnumerable<IElement> curEntitiesToCopy,
            List<Guid> oldOwnerUuids, IDictionary<string, object> patternBoundaryToParentMapping, IDictionary<string, string> patternBoundaryToNameMapping)
        {
            // determine target element to copy into
            object curTargetElementInstance;

            var creationWrapper = curTargetEntity as AbstractDomainEntityWrapper;
            if (creationWrapper != null)
            {
                curTargetElementInstance = creationWrapper.GetInstance() as IElement;
            }
            else
            {
                curTargetElementInstance = curTargetEntity;
            }

            foreach (var entityToCopy in curEntitiesToCopy)
            {
                // Dictionary.Add throws on a second entity with the same Uuid, so duplicates in
                // the input or in the additional entries fail the copy.
                patternBoundaryToParentMapping.Add(entityToCopy.Uuid.ToString(), curTargetElementInstance);
                patternBoundaryToNameMapping.Add(entityToCopy.Uuid.ToString(), entityToCopy.Name);

                var owner = entityToCopy.Owner;
                if (owner == null)
                {
                    throw new ArgumentException("No owner found for entity to export.");
                }
                // The order of this list matters to the import: the first Uuid is passed on as the
                // topmost owner.
                oldOwnerUuids.Add(owner.Uuid);
            }
        }

        /// <summary>
        /// Imports xmi and changes pattern boundary name.
        /// </summary>
        /// <param name="session">Currently active Session.</param>
        /// <param name="currentContextEntity">The target entity.</param>
        /// <param name="ownerUuids">List of owner uuids, with the first element representing the top most element and the remaining elements representing the owners.</param>
        /// <param name="patternBoundaryToOwnerMap">Pattern boundary to boundary owner map used in the xmi right after the import. 
        /// As owner only instances are used to avoid delayed initialization issues.</param>
        /// <param name="patternBoundaryToNameMapping">Pattern boundary to new name map. If a pattern uuid is not present in the dictionary then a new name should not be given.</param>
        /// <param name="xmiFilePath">The temp xmi file created during export.</param>
        /// <param name="entityDuplicationExportInfo">Duplication export info.</param>
        /// <returns>The imported entities.</returns>
        public static ImportContext ImportCreatePatternEntities(RiaSession session,
            IElement currentContextEntity, IList<Guid> ownerUuids, IDictionary<string, object> patternBoundaryToOwnerMap, 
            IDictionary<string, string> patternBoundaryToNameMapping, string xmiFilePath, EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            var project = currentContextEntity as Project;
            var organization = project == null ? currentContextEntity as Organization : null;

            // FileShare.None keeps the temp file locked while the import reads it.
            using (FileStream xmiStream = new FileStream(xmiFilePath, FileMode.Open, FileAccess.Read,
                                                         FileShare.None, FS_BUFFERSIZE))
            {
                try
                {
                    var tempViewDatas = new EntitiesExportImport();

                    var placeholderTargetMap = new Dictionary<string, PlaceholderTarget>();

                    // The context must be a project or an organization; with neither, organization
                    // is null and this line throws.
                    var topmostOrganizationId = project != null
                                                   ? project.GetTopmostOrganization().Id
                                                   : organization.GetTopmostOrganization().Id;

                    // BoundaryEntityPreSaveAction gives each imported boundary entity its new name
                    // before it is saved.
                    tempViewDatas.ApplyCreatingPattern(xmiStream, topmostOrganizationId, currentContextEntity.Id,
                        session, ownerUuids.FirstOrDefault(), ownerUuids.ToList(), patternBoundaryToOwnerMap, 
                        patternBoundaryToNameMapping, placeholderTargetMap, BoundaryEntityPreSaveAction, true,
                        entityDuplicationExportInfo);

                    return tempViewDatas.ImportContext;
                }
                finally
                {
                    xmiStream.Close();
                }
            }
        }

        /// <summary>
        /// The most specific type wins: packages and classes also reset their technical names, file
        /// and directory products get a unique name among their siblings, and other domain elements
        /// use their own name setter.
        /// </summary>
        private static void BoundaryEntityPreSaveAction(object entity, string newName)
        {
            var boundaryElement = entity as IElement;
            if (boundaryElement == null)
            {
                return;
            }

            var package = boundaryElement as IPackage;
            if (package != null)
            {
                package.SetPackageNewNameAndTechnicalName(newName);
                return;
            }

            var boundaryClass = boundaryElement as IClass;
            if (boundaryClass != null)
            {
                boundaryClass.SetClassNewNameAndTechnicalName(newName);
                return;
            }

            var fileProduct = boundaryElement as FileProduct;
            if (fileProduct != null)
            {
                SetFileProductNewName(fileProduct, newName);
                return;
            }

            var directoryProduct = boundaryElement as DirectoryProduct;
            if (directoryProduct != null)
            {
                SetDirectoryProductNewName(directoryProduct, newName);
                return;
            }

            var domainElement = boundaryElement as IDomainElement;
            if (domainElement != null)
            {
                domainElement.SetDomainEntityName(newName);
                return;
            }

            boundaryElement.SetEntityName(newName);
        }

        private static void SetDirectoryProductNewName(DirectoryProduct newBoundaryEntity, string newName)
        {
            // The new entity is left out of the name list so it does not clash with its own name.
            var names = GetChildDirectoriesAndFileProducts
                (newBoundaryEntity.Owner, newBoundaryEntity.Id).Select(child => child.Name).ToList();

            newBoundaryEntity.Name = names.GetUniqueName(newName);
        }

        private static void SetFileProductNewName(FileProduct newBoundaryEntity, string newName)
        {
            var names = GetChildDirectoriesAndFileProducts
                (newBoundaryEntity.Owner, newBoundaryEntity.Id).Select(child => child.Name).ToList();

            newBoundaryEntity.Name = GetUniqueFileProductName(names, newName);
        }

        public static string GetFileProductNewName(DirectoryProduct owner, string newName)
        {
            var names = GetChildDirectoriesAndFileProducts(owner).Select(child => child.Name).ToList();

            return GetUniqueFileProductName(names, newName);
        }

        private static IEnumerable<IElement> GetChildDirectoriesAndFileProducts(IElement owner)
        {
            return owner.OwnedElements.Where(e => e is DirectoryProduct || e is FileProduct);
        }

        private static IEnumerable<IElement> GetChildDirectoriesAndFileProducts(IElement owner, long childIdToIgnore)
        {
            return owner.OwnedElements.Where(e => e.Id != childIdToIgnore && (e is DirectoryProduct || e is FileProduct));
        }

        /// <summary>
        /// Handles the naming conflict for a file product.
        /// </summary>
        /// <param name="existingNames"></param>
        /// <param name="newNameCandidate"></param>
        /// <returns></returns>
        public static string GetUniqueFileProductName(IList<string> existingNames, string newNameCandidate)
        {
            // The check is case-insensitive, but the counter loop below uses Contains, which is
            // case-sensitive.
            if (existingNames.All(name => !string.Equals(name, newNameCandidate, StringComparison.InvariantCultureIgnoreCase)))
            {
                return newNameCandidate;
            }

            var fileName = Path.GetFileNameWithoutExtension(newNameCandidate);
            var extension = Path.GetExtension(newNameCandidate);

            var sb = new StringBuilder(fileName);

            // Get last counter in name
            int newCounter;
            // Only the first "(digits)" group in the name is used, e.g. "report (2).txt" gives
            // counter 3 and becomes "report (3).txt".
            var match = FileNameRegex.Match(fileName);
            if (match.Success)
            {
                // An empty "()" group matches with no digits, and int.Parse then throws.
                newCounter = int.Parse(match.Groups[1].Value) + 1;

                // Removes the counter with its brackets and a space directly before them, when
                // other text is left; a name made only of "(n)" is cleared.
                if (sb.Length != match.Groups[1].Length + "()".Length)
                {
                    int removeStart = match.Index > 0 && sb[match.Index - 1] == ' ' ? match.Index - 1 : match.Index;
                    sb.Remove(removeStart, match.Index + match.Length - removeStart);
                }
                else
                {
                    sb.Clear();
                }
            }
            else
            {
                newCounter = 1;
            }

            // A name with no text left, such as "(4).txt", becomes "(5).txt" without a leading
            // space.
            if (sb.Length > 0)
            {
                sb.Append(' ');
            }

            var newNameWithCounter = string.Format("{0}({1}){2}", sb, newCounter, extension);

            // The counter keeps rising until the name is free, e.g. with "a.txt", "a (1).txt" and
            // "a (2).txt" taken, "a.txt" gives "a (3).txt".
            while (existingNames.Contains(newNameWithCounter))
            {
                newCounter++;
                newNameWithCounter = string.Format("{0}({1}){2}", sb, newCounter, extension);
            }

            return newNameWithCounter;
        }

        private static readonly Regex FileNameRegex = new Regex(@"\((\d*)\)");

        public static void ExportPatternEntities(RiaSession session, IElement currentContext,
                                                 IList<IElement> patternBoundaryEntities,
                                                 string xmiFilePath, EntityDuplicationExportInfo entityDuplicationExportInfo)
        {
            var contextEntity = "Project";
            var exportContextKind = ExportContextKind.Project;

            // check context (organization or project)
            var project = currentContext as Project;
            var organization = project == null ? currentContext as Organization : null;
            if (organization != null)
            {
                ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfOrganizationEntitiesToExport(session, organization, patternBoundaryEntities);
                contextEntity = "Organization";
                exportContextKind = ExportContextKind.Organization;
            }
            else
            {
                ElementHierarchyAccessExportValidator.Instance.VerifyAccessKindOfProjectEntitiesToExport(session, project, patternBoundaryEntities);
            }

            CreateRevisionExtendedSessionData extendedSessionData;
            bool declinedUpgradeImpacts;
            // The flag is true only when revision-creation data is on the session; it is passed on
            // as declinedUpgradeImpacts.
            declinedUpgradeImpacts = session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out extendedSessionData);

            using (FileStream xmiStream = new FileStream(xmiFilePath, FileMode.Create, FileAccess.Write, FileShare.None, FS_BUFFERSIZE))
            {
                var exportImport = new EntitiesExportImport();
                var typeByEntityId = new Dictionary<object, Type>();
                foreach (var boundaryEntity in patternBoundaryEntities)
                {
                    // Ids become Int64 keys; two entries with the same id make Dictionary.Add
                    // throw.
                    typeByEntityId.Add(Convert.ToInt64(boundaryEntity.Id), boundaryEntity.GetType());
                }

                // determine the mother organization
                var motherOrganization = project != null ? project.GetTopmostOrganization() : organization.GetTopmostOrganization();

                if (motherOrganization == null)
                {
                    throw new Exception("Export couldn't be performed, because top most Organization of " + contextEntity +
                                     " '" + currentContext.Name + "' doesn't exist.");
                }

                XmiExportInfo xmiExportInfo = new XmiExportInfo(currentContext.Id, motherOrganization.Id, exportContextKind, typeByEntityId);

                switch (exportContextKind)
                {
                    case ExportContextKind.Project:
                        {
                            // -1 and ExportType.UPGRADE are passed as they stand to the partial
                            // export.
                            exportImport.ExportPartialProjectAsXmi(session, xmiExportInfo,
                                     xmiStream, declinedUpgradeImpacts, -1, ExportType.UPGRADE, false,
                                     entityDuplicationExportInfo);
                        }
                        break;
                    case ExportContextKind.Organization:
                        {
                            // An organization export also needs its child organization ids, read
                            // from the NHibernate session.
                            IList<long> childIds = organization.GetChildOrganizationIds(session.GetNHibernateSession());
                            exportImport.ExportPartialOrganizationAsXmi(session, xmiExportInfo,
                                                                        xmiStream,
                                                                        declinedUpgradeImpacts,
                                                                        -1, childIds, ExportType.UPGRADE, entityDuplicationExportInfo);
                        }
                        break;
                }
            }
        }
        #endregion

        #region InsertElementAbove

        public ViewData InsertElementAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");

            var targetEntity = CastEntityAsElement(contextEntity);

            foreach (var inputViewData in inputViewDatas)
            {
                var element = QueryEntityAsElement(session, inputViewData.EntityId);

                var entityTypeName = SortService.GetEntityOrWrapperTypeFullName(element);

                // Positions are compared only among siblings of the same entity type, from the
                // owner of the drop target.
                var isNewOwnerDifferent = targetEntity.Owner != element.Owner;
                var siblings = SortService.GetCorrectedSiblingElementsSortedByPosition(session, targetEntity.Owner, entityTypeName);

                var targetPosition = targetEntity.GetPosition();

                if (!isNewOwnerDifferent)
                {
                    var oldPosition = element.GetPosition();

                    // Moving up within the same owner: e.g. from 5 onto target 2, siblings at
                    // 2,3,4 become 3,4,5 and the element takes 2.
                    if (targetPosition < oldPosition)
                    {
                        // Increment positions between targetPosition and oldPosition (excluding old position)

                        UpdatePositions(
                            siblings,
                            e => e.GetPosition() >= targetPosition && e.GetPosition() < oldPosition,
                            +1);

                        element.SetPosition(targetPosition);
                    }
                    else
                    {
                        // Decrement positions (excluding targetPosition) until you reach oldPosition

                        UpdatePositions(
                            siblings,
                            e => e.GetPosition() < targetPosition && e.GetPosition() > oldPosition,
                            -1);

                        // Moving down: e.g. from 2 above target 5, siblings at 3,4 become 2,3 and
                        // the element takes 4, just above the target, which stays at 5.
                        element.SetPosition((targetPosition - 1));
                    }
                }
                else // New owner is different.
                {
                    // From targetPosition until the last position, increment the positions by 1

                    UpdatePositions(
                        siblings,
                        e => e.GetPosition() >= targetPosition,
                        +1);

                    // Calculate position for the element in the old owner
                    var isChildSortable = SortService.IsChildSortable(element.Owner, entityTypeName);
                    var childrenToSortInOldOwner =
                        isChildSortable
                            ? SortService.GetCorrectedSiblingElementsSortedByPosition(session, element.Owner, entityTypeName)
                            : null;

                    // -1 means the old owner is not sorted for this type, so no gaps need closing
                    // there.
                    var oldPosition = isChildSortable ? element.GetPosition() : -1;

                    // Set the new parent
                    SetParent((session), targetEntity.Owner, element);

                    // Set the position in the new owner
                    element.SetPosition(targetPosition);

                    // Decrement positions of siblings in the old owner after the old position
                    if (isChildSortable)
                    {
                        // The moved element has to leave the old sibling list first, or its new
                        // position would also be decremented.
                        childrenToSortInOldOwner.Remove(element); // remove the element because its owner is different
                        UpdatePositions(
                            childrenToSortInOldOwner,
                            e => e.GetPosition() > oldPosition,
                            -1);
                    }
                }
            }
            return null;
        }

        private void UpdatePositions(IEnumerable<IElement> siblings, Func<IElement, bool> predicate, int delta)
        {
            // Changes are applied in ascending order of the current position within the chosen
            // range.
            foreach (var element in siblings.Where(predicate).OrderBy(e => e.ElementPosition.Position))
            {
                element.SetPosition(element.GetPosition() + delta);
            }
        }

        #endregion

        #region InsertElementBelow

        public ViewData InsertElementBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");

            var targetEntity = CastEntityAsElement(contextEntity);
            
            foreach (var inputViewData in inputViewDatas)
            {
                var element = QueryEntityAsElement(session, inputViewData.EntityId);

                var entityTypeName = SortService.GetEntityOrWrapperTypeFullName(element);

                var isNewOwnerDifferent = targetEntity.Owner != element.Owner;
                var siblings = SortService.GetCorrectedSiblingElementsSortedByPosition(session, targetEntity.Owner, entityTypeName);
                
                var targetPosition = targetEntity.GetPosition();
                
                if (!isNewOwnerDifferent)
                {
                    var oldPosition = element.GetPosition();

                    // Moving up below the target: e.g. from 5 below target 2, siblings at 3,4
                    // shift to 4,5 and the element takes 3.
                    if (targetPosition < oldPosition)
                    {
                        // Increment positions between targetPosition and oldPosition (excluding both)

                        UpdatePositions(
                            siblings,
                            e => e.GetPosition() > targetPosition && e.GetPosition() < oldPosition,
                            +1);
                        
                        element.SetPosition((targetPosition + 1));
                    }
                    else
                    {
                        // Decrement positions from targetPosition (including targetPosition) until you reach oldPosition

                        UpdatePositions(
                            siblings,
                            e => e.GetPosition() <= targetPosition && e.GetPosition() > oldPosition,
                            -1);

                        // Moving down below the target: e.g. from 2 below target 5, siblings at
                        // 3,4,5 become 2,3,4 and the element takes 5.
                        element.SetPosition(targetPosition);
                    }
                }
                else // New owner is different.
                {
                    // From targetPosition until the last position, increment the positions by 1

                    UpdatePositions(
                        siblings,
                        e => e.GetPosition() > targetPosition,
                        +1);

                    // Calculate position for the element in the old owner
                    var isChildSortable = SortService.IsChildSortable(element.Owner, entityTypeName);
                    var childrenToSortInOldOwner =
                        isChildSortable
                            ? SortService.GetCorrectedSiblingElementsSortedByPosition(session, element.Owner, entityTypeName)
                            : null;

                    var oldPosition = isChildSortable ? element.GetPosition() : -1;

                    // Set the new parent
                    SetParent(session, targetEntity.Owner, element);

                    // Set the position in the new owner
                    element.SetPosition((targetPosition + 1));

                    // Decrement positions of siblings in the old owner after the old position
                    if (isChildSortable)
                    {
                        childrenToSortInOldOwner.Remove(element); // remove the element because its owner is different
                        UpdatePositions(
                            childrenToSortInOldOwner,
                            e => e.GetPosition() > oldPosition,
                            -1);
                    }
                }
            }
            return null;
        }

        #endregion

        #region LinkEntity

        public ViewData LinkEntity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity", "Parameter cannot be null.");

            if (inputViewDatas == null)
                throw new ArgumentNullException("inputViewDatas", "Parameter cannot be null.");

            var inputList = inputViewDatas.ToList();

            if (inputList.Count == 0)
            {
                throw new ArgumentException("There is no item to link.", "inputViewDatas");
            }

            // Only one item can be linked at a time; for a non-diagram item nothing is created.
            if (inputList.Count > 1)
            {
                throw new ArgumentException("More than one item cannot be linked at the same time");
            }

            var entityToLink = EntityService.QueryEntity<IElement>(session, inputList[0].EntityId);

            if (entityToLink == null)
            {
                throw new ArgumentException("Entity to link not found");
            }

            var owner = CastEntityAsElement(contextEntity);

            var diagram = entityToLink as IAbstractDiagram;
            if (diagram != null)
            {
                CreateDiagramReference(session, diagram, owner);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Collects navigable boundaries, that have an HierarchicalOwnerId which is not derived from one of the hierarchical boundaries.
        /// Gathers even diagram semantic elements if the diagram references a boundary. The according references are also added.
        /// Those gathered information are added to the method arguments.
        /// </summary>
        /// <param name="session">The active session.</param>
        /// <param name="filteredEntitiesToCopy">All currently collected boundaries, which have no navigable boundary uuid.</param>
        /// <param name="oldOwnerUuids">All collected owners of the given entities.</param>
        /// <param name="patternBoundaryToParentMapping">Mapping filled with additional navigable boundary elements.</param>
        /// <param name="patternBoundaryToNameMapping">Mapping filled with additional navigable boundary names.</param>
        private static void CollectNavigableRelationshipBoundaryEntities(RiaSession session, IList<IElement> filteredEntitiesToCopy, List<Guid> oldOwnerUuids, IDictionary<string, object> patternBoundaryToParentMapping, IDictionary<string, string> patternBoundaryToNameMapping)
        {
            var nhSession = session.GetNHibernateSession();
            if (nhSession == null)
            {
                return;
            }

            IList<string> targetOwnerHierarchicalOwnerIds = new List<string>();

            foreach (var be in filteredEntitiesToCopy.Where(be => be is IPackage || be is IClass))
            {
                targetOwnerHierarchicalOwnerIds.Add(be.HierarchicalOwnerId);
            }


            foreach (var targetOwnerHierarchicalOwnerId in targetOwnerHierarchicalOwnerIds)
            {
                // Distinct removes a target reached through both an association and an aggregation
                // from the same subtree.
                var navigableBoundaries = GetNavigableAssociationBoundaries(nhSession, targetOwnerHierarchicalOwnerId, targetOwnerHierarchicalOwnerIds)
                    .Concat(GetNavigableAggregationBoundaries(nhSession, targetOwnerHierarchicalOwnerId, targetOwnerHierarchicalOwnerIds))
                    .Distinct().ToList();

                foreach (var navigableBoundary in navigableBoundaries)
                {
                    if (patternBoundaryToParentMapping.ContainsKey(navigableBoundary.Uuid.ToString()))
                    {
                        continue;
                    }

                    // Owner Uuids are deduplicated here, whereas CollectPatternBoundaryEntities
                    // appends one per entity even if owners repeat.
                    if (!oldOwnerUuids.Contains(navigableBoundary.Owner.Uuid))
                    {
                        oldOwnerUuids.Add(navigableBoundary.Owner.Uuid);
                    }

                    // Navigable boundaries keep their current owner as parent, so they are
                    // imported next to their originals and not under the drop target.
                    patternBoundaryToParentMapping.Add(navigableBoundary.Uuid.ToString(), navigableBoundary.Owner);
                    patternBoundaryToNameMapping.Add(navigableBoundary.Uuid.ToString(), navigableBoundary.Name);
                    filteredEntitiesToCopy.Add(navigableBoundary);
                }
            }

            DragDropServiceCopyHelper.CollectDiagramLinkSemanticElementExternalReferences(nhSession, filteredEntitiesToCopy, oldOwnerUuids, patternBoundaryToParentMapping, patternBoundaryToNameMapping);
        }

        private static IList<IElement> GetNavigableAssociationBoundaries(NHibernate.ISession session, string hierarchicalOwnerId, IList<string> filteredParentHierarchicalOwnerIds)
        {
            var associations = session.CreateCriteria<IAssociation>()
                .Add(NHibernate.Criterion.Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "_%"))
                .Add(NHibernate.Criterion.Restrictions.Or(
                    NHibernate.Criterion.Restrictions.IsNotNull("SecondAttribute"),
                    NHibernate.Criterion.Restrictions.IsNotNull("SecondProperty"))).List<IAssociation>();

            var result = new List<IElement>();
            foreach (var association in associations)
            {
                var target = (IElement)association.SecondAttribute ?? association.SecondProperty;
                // Targets whose hierarchical id starts with one of the copied packages or classes
                // are already inside the copy and are skipped.
                if (target == null || result.Contains(target) || filteredParentHierarchicalOwnerIds.Any(h => target.HierarchicalOwnerId.StartsWith(h)))
                {
                    continue;
                }

                result.Add(target);
            }
            return result;
        }

        private static IList<IElement> GetNavigableAggregationBoundaries(NHibernate.ISession session, string hierarchicalOwnerId, IList<string> filteredParentHierarchicalOwnerIds)
        {
            var aggregations = session.CreateCriteria<IAggregation>()
                .Add(NHibernate.Criterion.Restrictions.Like("HierarchicalOwnerId", hierarchicalOwnerId + "_%"))
                .Add(NHibernate.Criterion.Restrictions.Or(
                    NHibernate.Criterion.Restrictions.IsNotNull("PartAttribute"),
                    NHibernate.Criterion.Restrictions.IsNotNull("PartProperty"))).List<IAggregation>();

            var result = new List<IElement>();
            foreach (var aggregation in aggregations)
            {
                var target = (IElement)aggregation.PartAttribute ?? aggregation.PartProperty;
                if (target == null || result.Contains(target) || filteredParentHierarchicalOwnerIds.Any(h => target.HierarchicalOwnerId.StartsWith(h)))
                {
                    continue;
                }

                result.Add(target);
            }
            return result;
        }


        #region SetRank

        public ViewData SetRank(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first view data is read, and it must be a RankUpdateInfoData with at least
            // one entity.
            var rankUpdateInfo = inputViewDatas.FirstOrDefault() as RankUpdateInfoData;
            // If the incoming data was invalid, check it as a fail safe
            if (rankUpdateInfo == null || rankUpdateInfo.EntitiesToUpdate.Count == 0)
                return null;

            var entitiesToRank = GetRankEntities(session, rankUpdateInfo.EntitiesToUpdate);

            foreach (var reference in entitiesToRank)
            {
                var entityOrUnwrappedReference = reference as IDomainDependency;
                // A reference is ranked through its target requirement or use case; if that cannot
                // be resolved, entityToUpdate is null here.
                var entityToUpdate = entityOrUnwrappedReference != null ? UnwrapRankReference(entityOrUnwrappedReference) : reference;
                // A rank of 0 is not stored on elements that have no rank yet; existing ranks are
                // overwritten, including with 0.
                if (rankUpdateInfo.RankToSet != 0 || entityToUpdate.ElementRank != null)
                {
                    if (entityToUpdate.ElementRank == null)
                    {
                        entityToUpdate.ElementRank =
                            new ElementRank
                            {
                                Element = entityToUpdate
                            };
                    }
                    entityToUpdate.ElementRank.RelativeRank = rankUpdateInfo.RankToSet;

                    session.SaveOrUpdate(entityToUpdate);
                }
            }


            return null;
        }

        private static IElement UnwrapRankReference(IDomainDependency reference)
        {
            switch (reference.SubtypeName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference":
                    {
                       var rankElement = reference.GetServerElementAs<IDomainElement>();
                       // Only a reference to a plain Requirement subtype gives a rankable element;
                       // other targets return null.
                       return rankElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? rankElement : null;
                    }
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference":
                    {
                        return reference.GetServerElementAs<IUseCase>();
                    }
            }
            return null;
        }


        /// <summary>
        /// Returns a list of wrappers from the given entityIds. Only those wrappers are retained which can currently be ranked (requirement references and use cases).
        /// </summary>
        /// <param name="session"></param>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        private static IList<IElement> GetRankEntities(RiaSession session, IList<EntityId> entityIds)
        {
            var filteredElements = new List<IElement>();

            foreach (var entityId in entityIds)
            {
                var element = QueryEntityAsElement(session, entityId);
                if (element == null)
                {
                    // QueryEntityAsElement throws for a missing entity, so this null return is not
                    // reached for a deleted element.
                    return null; // element was removed and we cannot procede.
                }

                if (IsRankableEntity(element))
                {
                    filteredElements.Add(element);
                }
            }
            return filteredElements;
        }

        private static bool IsRankableEntity(IElement entityToCheck)
        {
            if (entityToCheck is IUseCase)
            {
                return true;
            }
            if (IsRankableDomainElement(entityToCheck as IDomainElement))
            {
                return true;
            }
            return IsRankableDomainDependency(entityToCheck as IDomainDependency);
        }

        private static bool IsRankableDomainElement(IDomainElement elementToCheck)
        {
            if (elementToCheck == null)
            {
                return false;
            }

            switch (elementToCheck.SubtypeName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement":
                    {
                        return true;
                    }
            }

            return false;
        }

        private static bool IsRankableDomainDependency(IDomainDependency elementToCheck)
        {
            if (elementToCheck == null)
            {
                return false;
            }

            switch (elementToCheck.SubtypeName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference":
                    {
                        return elementToCheck.GetServerElementAs<IDomainElement>().SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                    }
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference":
                    {
                        return elementToCheck.GetServerElementAs<IUseCase>() != null;
                    }
            }

            return false;
        }

        #endregion //SetRank


        #region SetRankAboveBelow

        public ViewData SetRankAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return SetRank(session, contextEntity, inputViewDatas, filter, true);
        }

        public ViewData SetRankBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return SetRank(session, contextEntity, inputViewDatas, filter, false);
        }

        // SetRank Extensions

        public ViewData SetRank(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter, bool isAbove)
        {
            if (contextEntity == null)
                throw new ArgumentNullException("contextEntity");

            var element = contextEntity as IElement;
            if (element == null)
            {
                var wrapper = contextEntity as IDomainEntityWrapper;
                if (wrapper != null)
                {
                    element = wrapper.GetInstance() as IElement;
                }

                var domainDependency = element as IDomainDependency;
                if (domainDependency != null)
                {
                    // Only a wrapped instance is unwrapped here; an element passed directly as a
                    // reference is ranked as it is.
                    element = UnwrapRankReference(domainDependency);
                }
            }

            if (element == null || inputViewDatas == null)
                return null;

            var inputViewDatalist = inputViewDatas.ToList();
            if (inputViewDatalist.Count == 0)
                return null;

            var rankableEntities = GetRankEntities(session, inputViewDatalist.ToList());
            if (rankableEntities.Count == 0)
                return null;

            var elementRank = element.ElementRank == null ? 0 : element.ElementRank.RelativeRank;

            // Above an unranked target gives 50, otherwise the target's rank; below always copies
            // the target's rank, so 0 stays 0.
            var newRank = isAbove ? elementRank == 0 ? 50 : elementRank : elementRank != 0 ? elementRank : 0;

            foreach (var rankableEntity in rankableEntities)
            {
                // Same rule as in SetRank: elements with no rank are not given a rank of 0.
                if (newRank != 0 || rankableEntity.ElementRank != null)
                {
                    if (rankableEntity.ElementRank == null)
                    {
                        rankableEntity.ElementRank =
                            new ElementRank
                            {
                                Element = rankableEntity
                            };
                    }
                    rankableEntity.ElementRank.RelativeRank = newRank;

                    session.SaveOrUpdate(rankableEntity);
                }
            }

            return null;
        }

        private static IList<IElement> GetRankEntities(RiaSession session, IList<ViewData> inputViewDataList)
        {
            var filteredElements = new List<IElement>();

            foreach (var inputViewData in inputViewDataList)
            {
                var element = QueryEntityAsElement(session, inputViewData.EntityId);
                if (element == null)
                {
                    return null; // element was removed and we cannot procede.
                }

                var domainDependency = element as IDomainDependency;
                if (domainDependency != null)
                {
                    // References are replaced by what they point to; unresolved ones are skipped
                    // without error.
                    element = UnwrapRankReference(domainDependency);
                }

                if (element == null)
                {
                    continue;
                }
                filteredElements.Add(element);
            }
            return filteredElements;
        }

        #endregion //SetRankAboveBelow
    }
}
