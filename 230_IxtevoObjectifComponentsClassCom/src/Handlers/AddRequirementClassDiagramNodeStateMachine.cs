/*
 * Places a requirement node on any of eight diagram window models, each registered through an
 * attribute that names the collection holding the node. A temporary node is built with a new
 * simple view and brought to front. The mouse then positions it, rounded and collapsed. Save
 * inserts the result into the diagram and returns it as the only update target.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
	//--------------------------------------------------------------
	//
	/// <summary>
	/// Class <c>AddRequirementClassDiagramNodeStateMachine</c>
	/// is the state machine for adding a new requirement node to a diagram.
	/// This is possilble for the following diagrams: 
	/// Class,
	/// Activity,
	/// Block Definition,
	/// Internal Block Diagram,
	/// Use Case,
	/// Goal,
	/// System Context,
	/// Package, 
	/// </summary>
	//--------------------------------------------------------------
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ChildReqClassDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel",	"AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
	public class AddRequirementClassDiagramNodeStateMachine : AddNodeStateMachine<RequirementClassDiagramNodeViewModel>
	{
		protected override RequirementClassDiagramNodeViewModel CreateTmpNode()
        {
            // The simple view is initialised with the diagram's owner entity and the node itself,
            // and bringing the node to front keeps it above the existing nodes while it is placed.
            RequirementClassDiagramNodeViewModel tmpNode = base.CreateNode();
            tmpNode.ClassDiagramSimpleView = new ClassDiagramSimpleViewModel();
            tmpNode.ClassDiagramSimpleView.InitNew(Diagram.OwnerEntityId, tmpNode);
			base.Diagram.BringToFront(tmpNode);
			return tmpNode;
		}

		/// <summary>
		/// Save the temporary node in the diagram.
		/// </summary>
		protected override System.Collections.Generic.List<ViewModel> Save()
		{
			List<ViewModel> updateTargets = new List<ViewModel>();
			// The inserted view model comes from Dialog and goes into the diagram under
			// OwnerPropertyName, and the returned list holds just that one result.
			ViewModel newClassDiagramNode = ViewModelService.InsertViewModelAndQueryResult<RequirementClassDiagramNodeViewModel>(Diagram, Dialog, OwnerPropertyName);
			updateTargets.Add(newClassDiagramNode);
            return updateTargets;
		}

		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			// Math.Round uses banker's rounding by default, so 10.5 becomes 10, 11.5 becomes 12,
			// and 10.4 becomes 10.
			TmpNode.X = Math.Round(mousePosition.X);
			TmpNode.Y = Math.Round(mousePosition.Y);

			// Each repositioning also collapses the node, so it is placed in its collapsed form.
			TmpNode.IsExpanded = false;
		}
	}
}
