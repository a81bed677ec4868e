/*
 * Maps class-diagram nodes (ClassNode) and their revisions to and from ClassNodeDialogData, which
 * holds the node's position, size and z-order plus a nested ClassDialogData for the class shown.
 * Reading copies geometry from the entity's Instance and queries the class view data one level
 * shallower. Writing copies geometry back, then inserts or updates the nested class view data,
 * re-links the class and saves the node. Creation picks its path from the parent's type: a
 * ClassDiagram, an IElement, or a domain wrapper that is unwrapped and tried again.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {

    public class ClassNodeDialogDataService : EntityAndRevisionViewDataServiceBase<ClassNodeDialogData, ClassNode, ClassNodeRevision> {

        protected override void CopyFromEntity(RiaSession session, ClassNodeDialogData resultViewData, object parentEntity, ClassNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // Nested class view data is loaded one level shallower and never below zero: depth 3
            // gives 2, while depth 0 and depth 1 both give 0.
            var childDepth = Math.Max(0, depth - 1);

                var parentSemanticElement = parentEntity;

                // A given parent is cast to AbstractDomainEntityWrapper wrapping an IElement, and
                // that element's owner is used as the semantic parent for a new class. Only an
                // IPackage or Pattern owner is accepted; any other owner, including null, throws.
                if (parentEntity != null) {
                var ownerParentElement = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                if (ownerParentElement is IPackage parentPackageElement) {
                    parentSemanticElement = parentPackageElement;
                }
                else if (ownerParentElement is Pattern patternElement) {
                    parentSemanticElement = patternElement;
                }
                else {
                    throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }

            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth exactly 1 and are passed on to the
                // class query; at any other depth null is passed.
                if (depth == 1) {
                    var sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Height = sourceEntity.Instance.Height;

                // A node without a class leaves SemanticElement unchanged.
                if (sourceEntity.Class != null) {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ClassDialogData>(session, sourceEntity.Class, childDepth, filter, grandChildCounts);
                }
                // OwnerEntityId is set only when the node has a ClassDiagram; a node attached
                // through Instance.Parent gets no owner id here.
                if (sourceEntity.ClassDiagram != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else {
                // With no source entity, the dialog is for a new node. The owner id comes from the
                // parent, and a fresh class view data is initialized under the package or pattern
                // found above. That element is null when no parent was given.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ClassDialogData>(session, parentSemanticElement, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ClassNode targetEntity, ClassNodeDialogData sourceViewData) {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.Height = sourceViewData.Height;
            // A null SemanticElement unlinks the class from the node; the class itself is not
            // deleted here.
            if (sourceViewData.SemanticElement == null) {
                targetEntity.Class = null;
            }
            else {
                // Transient class data is inserted first, and its new id is used to load the
                // IClass that the node then references.
                if (sourceViewData.SemanticElement.IsTransient) {
                    var insertedSemanticElementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.Class = EntityService.QueryEntity<IClass>(session, insertedSemanticElementId);
                }
                else {
                    // The class is re-queried only when the node has none or points to a different
                    // id. The class view data is updated in both cases.
                    if (targetEntity.Class == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Class))
                        targetEntity.Class = EntityService.QueryEntity<IClass>(session, sourceViewData.SemanticElement.EntityId);
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // The node is saved last, after its class link is final, so the saved node refers to
            // the inserted or updated class.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ClassNode CreateEntity(RiaSession session, object parentEntity, ClassNodeDialogData sourceViewData) {
            var res = CreateEntity(session, parentEntity);
            res.Name = string.Empty;
            // A new node starts with an empty name and the project stereotype named "ClassNode".
            res.StereoType = session.GetProject().GetStereoTypeByName(session, "ClassNode");
            return res;
        }

        protected override ClassNode CreateEntity(RiaSession session, object parentEntity) {
            ClassNode res = null;
            switch (parentEntity) {
                case ClassDiagram classDiagram: {
                    res = new ClassNode(session) {
                        ClassDiagram = classDiagram
                    };
                    break;
                }
                case IElement parentElement: {
                    res = new ClassNode(session);
                    res.Instance.Parent = parentElement;
                    break;
                }
                // Wrapped parents are unwrapped and passed back through this switch. Any other
                // parent type leaves res null.
                default: {
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                        res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions, but with no parent lookup, owner id or new-node
        /// branch. A null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassNodeDialogData resultViewData, object parentEntity, ClassNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1) {
                    var sourceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.Class != null) {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ClassDialogData>(session, sourceEntity.Class, childDepth, filter, grandChildCounts);
                }
            }
        }


    }
}
