/*
 * Lets a user drop an initial node onto an activity diagram by overriding the hooks of
 * AddNodeStateMachine. CreateTmpNode attaches a new initial-node semantic element, but only when
 * the host is an ActivityDiagramWindowModel. SetTmpNodePosition keeps the node collapsed at the
 * pointer, on whole coordinates. Save inserts the node directly when no region or lane contains
 * it; otherwise it hands the node, with its containers, to a named service operation. Creation is
 * gated on access to the initial stereotype.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
    /// <summary>
    /// Binds this handler to the activity diagram window model and its ActivityInitialNodes
    /// collection.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ActivityInitialNodes")]
    public class AddActivityInitialNodeStateMachine : AddNodeStateMachine<ActivityInitialNodeViewModel>
    {
        #region Diagram-Specific

        protected override ActivityInitialNodeViewModel CreateTmpNode()
        {
            var node = CreateNode();
            // On any other diagram type, the node is returned bare: it has no semantic element and
            // is not raised to the front.
            if (this.Diagram is ActivityDiagramWindowModel)
            {
                node.ActivityElement = new ActivityInitialNodeSemanticViewModel();
                node.ActivityElement.InitNew(this.Diagram.OwnerEntityId, node);
                this.Diagram.BringToFront(node);
            }
            return node;
        }

        protected override List<ViewModel> Save()
        {
            var returnCollection = new List<ViewModel>();
            // A count of zero means no region or lane contains the node, which selects the direct
            // insert.
            var regionOrLanes = Diagram.GetNodeContainingRegionOrLane(TmpNode);
            if (regionOrLanes.Count == 0)
            {

                // Inserts the node itself under OwnerPropertyName; the returned list stays empty
                // on both routes.
                ViewModelService.InsertViewModelAndQueryResult<ActivityInitialNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
                return returnCollection;
            }
            else
            {
                // The node is appended after its containing regions or lanes, so the service
                // receives them first.
                regionOrLanes.Add(TmpNode);
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService", "AddInitialNodeWithNodeReferences", Diagram, regionOrLanes, new Collection<ViewModel> { Diagram });
                return returnCollection; 
           }
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Rounding half to even turns a pointer at 10.5, 11.5 into 10, 12.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }
        #endregion

        #region Objectif-specific

        public override bool HasRightToCreateSemanticElement()
        {
            // Allows creation only when the user has access to the initial stereotype.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ModelActivityInitial");
        }

        #endregion
    }
}
