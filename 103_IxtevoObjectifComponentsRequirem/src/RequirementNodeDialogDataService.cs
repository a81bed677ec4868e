/*
 * Converts between requirement nodes and their dialog view data. A node carries a position, size
 * and stacking order on one of several diagram kinds, plus a link to a requirement. Reading copies
 * the geometry, resolves the id of the owning diagram, and loads the linked requirement as nested
 * view data one level shallower. Writing copies the geometry back, then inserts, re-links or
 * updates the nested requirement before saving the node. Creation first builds a bare node
 * attached to the given parent, then gives it an empty name and the global "RequirementNode"
 * stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementNodeDialogDataService : EntityViewDataServiceBase<RequirementNodeDialogData, RequirementNode>
    {
        /// <summary>
        /// Fills resultViewData either from an existing node (sourceEntity set) or as a blank
        /// dialog for a new node (sourceEntity null). The nested requirement is always read one
        /// depth level lower.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequirementNodeDialogData resultViewData, object parentEntity, RequirementNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped so nested reads never go negative: depth 2 gives 1, while depth 1 and depth
            // 0 both give 0.
            int newDepth = Math.Max(0, depth - 1);

            object newParentEntity = parentEntity;
            // parentEntity is unwrapped to the element it stands for, and that element's owner
            // replaces it. This check runs before sourceEntity is looked at, so it applies to
            // existing nodes as well as new ones. newParentEntity itself is only used in the
            // new-node branch.
            if (parentEntity != null)
            {
                var owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                var package = owner as IPackage;
                if (package != null)
                {
                    newParentEntity = package;
                }
                else if (owner is Pattern)
                {
                    newParentEntity = owner;
                }
                else
                {
                    // Any owner that is neither a package nor a Pattern stops the whole read here.
                    throw new Exception("ParentDiagramRequirementNode_Exception_InvalidParentType");
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are only fetched at depth 1. They are handed to the nested
                // requirement query, which itself runs at depth 0.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                // With no linked requirement, SemanticElement is left as it already was.
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.SemanticElement = session.QueryViewData<RequirementDialogData>(
                        sourceEntity.Requirement,
                        newDepth,
                        filter,
                        grandChildCounts);
                }

                // The owner id comes from the first diagram reference that is set, checked in this
                // fixed order. If none is set, OwnerEntityId is left unchanged.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ClassDiagram);
                }
                else if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockDiagram);
                }
                else if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.InternalBlockDiagram);
                }
                else if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.UseCaseDiagram);
                }
                else if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.GoalDiagram);
                }
            }
            else
            {
                // For a new node, the owner is the parent exactly as passed in, not the package or
                // Pattern resolved above.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                // The blank requirement dialog is initialised under the resolved package or
                // Pattern, so a requirement created from it lands there.
                resultViewData.SemanticElement = session.InitViewData<RequirementDialogData>(
                    newParentEntity,
                    newDepth,
                    filter);
            }
        }

        /// <summary>
        /// Writes the dialog back into targetEntity and persists it. Any nested requirement change
        /// is written before the node is saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementNode targetEntity, RequirementNodeDialogData sourceViewData)
        {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // A null SemanticElement unlinks the requirement from the node; the requirement entity
            // itself is left untouched.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.Requirement = null;
            }
            else
            {
                // A transient requirement is inserted first, and its new id is used to load the
                // entity the node should reference.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var entityId = session.InsertViewData(sourceViewData.SemanticElement);
                    targetEntity.Requirement = session.QueryEntity<Requirement>(entityId);
                }
                else
                {
                    // The node is only re-pointed when it has no requirement yet or the dialog
                    // names a different one. The requirement's own edits are saved in either case.
                    if (targetEntity.Requirement == null ||
                        sourceViewData.SemanticElement.EntityId != session.GetEntityId(targetEntity.Requirement))
                    {
                        targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.SemanticElement.EntityId);
                    }

                    session.UpdateViewData(sourceViewData.SemanticElement);
                }
            }

            // Runs on every path, including when the requirement was cleared.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the bare node through the parent-only overload, then applies the defaults a new
        /// dialog node needs.
        /// </summary>
        protected override RequirementNode CreateEntity(RiaSession session, object parentEntity, RequirementNodeDialogData sourceViewData)
        {
            RequirementNode newEntity = CreateEntity(session, parentEntity);

            newEntity.Name = string.Empty;
            newEntity.StereoType = session.GetGlobalStereoTypeByName("RequirementNode");

            return newEntity;
        }

        /// <summary>
        /// Attaches a new node to parentEntity according to its kind and returns it. It returns
        /// null when no branch matches.
        /// </summary>
        protected override RequirementNode CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementNode newEntity = null;

            // Only requirements diagrams are attached through a typed property. Diagrams of the
            // other kinds below are recognised by full type name and attached through
            // SetOwnerWrapper.
            if (parentEntity is RequirementsDiagram)
            {
                RequirementsDiagram parentDiagram = (RequirementsDiagram)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.RequirementsDiagram = parentDiagram;
            }

            else if (parentEntity != null && parentEntity.GetType().FullName.Equals("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
            {
                // The same attach-by-wrapper pattern is repeated for block, internal block and
                // goal diagrams.
                var parentDiagram = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.SetOwnerWrapper(parentDiagram);
            }

            else if (parentEntity != null && parentEntity.GetType().FullName.Equals("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))
            {
                var parentDiagram = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.SetOwnerWrapper(parentDiagram);
            }

            else if (parentEntity != null && parentEntity.GetType().FullName.Equals("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
            {
                var parentDiagram = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.SetOwnerWrapper(parentDiagram);
            }

            else if (parentEntity != null && parentEntity.GetType().FullName.Equals("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
            {
                var parentDiagram = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.SetOwnerWrapper(parentDiagram);
            }

            else if (parentEntity is IElement)
            {
                // Any other element becomes the parent of the node's underlying instance.
                IElement parentElement = (IElement)parentEntity;
                newEntity = new RequirementNode(session);
                newEntity.Instance.Parent = parentElement;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper that matched none of the cases above is unwrapped and tried again. For
                // example, a wrapper around a plain element ends up in the IElement branch.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
