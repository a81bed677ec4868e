/*
 * Converts a PersonaScenarioNode into its dialog view data and back. A PersonaScenarioNode is a
 * diagram node that holds z-order, position and size and links to a PersonaScenario.
 * CopyFromEntity finds the package or pattern that owns the parent, copies the node geometry, and
 * nests the linked scenario's PersonaScenarioDialogData at one level less depth. For a new node,
 * it initialises that nested data from the resolved owner. CopyToEntity writes the geometry, sets
 * a fixed name and stereotype, inserts, relinks or updates the linked scenario, and saves the node
 * last. CreateEntity attaches a new node to a use case diagram or element, and
 * CopyFromEntityRevision covers revisions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

//$RIAServiceNamespaceInserter$
//$RIASmoSourceInserter$

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaScenarioNodeDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.PersonaScenarioNodeDialogData, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PersonaScenarioNodeDialogData resultViewData, object parentEntity, PersonaScenarioNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //$RIAExtensionMethodCopyFromEntityBegin$
            int nextDepth = Math.Max(0, depth - 1);
            // Starts as parentEntity but is replaced below by the owner of the parent's instance.
            // It is later used only to initialise a new node's scenario.
            object basedOnFilter = parentEntity;
            if (parentEntity != null)
            {
                // parentEntity must be an AbstractDomainEntityWrapper whose instance is an
                // IElement; any other parent makes these casts throw InvalidCastException.
                IElement owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                IPackage package = owner as IPackage;
                if (package != null)
                {
                    basedOnFilter = package;
                }
                else
                {
                    Pattern pattern = owner as Pattern;
                    if (pattern != null)
                    {
                        basedOnFilter = pattern;
                    }
                    else
                    {
                        // An owner that is neither a package nor a pattern, including a null
                        // owner, aborts the load with this message key before anything is copied.
                        throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                    }
                }
            }


            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1 and are handed to the nested
                // scenario query.
                if (depth == 1)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;

                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.PersonaScenario != null)
                {
                    // The nested scenario is loaded at nextDepth. At depth 1 this means depth 0.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaScenarioDialogData>(session, sourceEntity.PersonaScenario, nextDepth, filter, grandChildCounts);
                }

                // The owner id comes only from the diagram; a node with no diagram leaves
                // OwnerEntityId unassigned.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A new node's scenario data is initialised from the package or pattern resolved
                // above. With no parentEntity, basedOnFilter is null.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PersonaScenarioDialogData>(session, basedOnFilter, nextDepth, filter);
            }

            //$RIAExtensionMethodCopyFromEntityEnd$
        }

        /// <summary>
        /// Writes dialog edits into targetEntity, resolves its linked scenario, then saves the
        /// node.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PersonaScenarioNode targetEntity, PersonaScenarioNodeDialogData sourceViewData)
        {
            //$RIAStandardInsertMethodBody$
            //$RIAExtensionMethodCopyToEntityBegin$
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PersonaScenarioNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // There are three cases. Null SemanticElement unlinks the scenario. A transient one is
            // inserted first and then linked by its returned id. A persisted one is relinked if
            // needed and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.PersonaScenario = null;
            }
            else
            {
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.PersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, entityId);
                }
                else 
                {
                    // Relinks only when the ids differ. For example, if the node points at
                    // scenario A and the view data carries B's id, the node is switched to B and B
                    // is then updated.
                    if (targetEntity.PersonaScenario == null || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PersonaScenario)))
                    {
                        targetEntity.PersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    // Runs even when the link is unchanged, so scenario edits made inside the node
                    // dialog are saved.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // Saved after the link is set, so the stored node already references the inserted or
            // chosen scenario.
            session.SaveOrUpdate(targetEntity);
            //$RIAExtensionMethodCopyToEntityEnd$
        }

        /// <summary>
        /// Checks a use case diagram first, then any element, then unwraps a domain entity wrapper
        /// and retries. Anything else returns null, and a null parent throws at GetType.
        /// </summary>
        protected override PersonaScenarioNode CreateEntity(RiaSession session, object parentEntity)
        {
            PersonaScenarioNode entity = null;
            if (parentEntity is UseCaseDiagram)
            {
                UseCaseDiagram diagram = parentEntity as UseCaseDiagram;
                entity = new PersonaScenarioNode(session);
                entity.UseCaseDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                IElement element = parentEntity as IElement;
                entity = new PersonaScenarioNode(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            //$RIAExtensionMethodInitNewObjectEnd$

            return entity;
        }

        /// <summary>
        /// Revision read path: copies geometry and the nested scenario only. It sets no owner id
        /// and leaves SemanticElement unset when the revision has no scenario or sourceEntity is
        /// null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioNodeDialogData resultViewData, object parentEntity, PersonaScenarioNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            //$RIAExtensionMethodCopyFromEntityRevisionBegin$
            int nextDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.PersonaScenario != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaScenarioDialogData>(session, sourceEntity.PersonaScenario, nextDepth, filter, grandChildCounts);
                }

            }

            //$RIAExtensionMethodCopyFromEntityRevisionEnd$
        }
        //$RIAExtensionMethodBodyInserter$
    }
}
