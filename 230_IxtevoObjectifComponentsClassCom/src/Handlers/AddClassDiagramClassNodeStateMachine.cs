/*
 * Places a new class node on a class diagram. CreateTmpNode builds a temporary node holding a new
 * class, colored by stereotype. The user's input is then taken either through a form pane
 * (CreateFormNodeDialog, ShowDialog) or through a plain dialog positioned over the temporary node.
 * In the form path, callbacks for name and stereotype changes write back into the node's class,
 * and CreateNewNode lets the form build further nodes. Save returns an empty list instead of
 * producing view models. Deleting the temporary node also removes any diagram node that still has
 * no entity id.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers;

/// <summary>
/// StateMachine for creating class nodes.
/// </summary>
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassNodes")]
public class AddClassDiagramClassNodeStateMachine : AddNodeStateMachine<ClassDiagramClassNodeViewModel>
{
    #region Private methods

    /// <summary>
    /// Copies geometry and z-order so the dialog opens exactly over the temporary node.
    /// </summary>
    private void SetNodeDialogPosition(ClassDiagramClassNodeViewModel tmpNodeViewModel, ClassNodeDialogModel dialogModel)
    {
        dialogModel.X           = tmpNodeViewModel.X;
        dialogModel.Y           = tmpNodeViewModel.Y;
        dialogModel.Width       = tmpNodeViewModel.Width;
        dialogModel.Height      = tmpNodeViewModel.Height;
        dialogModel.ZIndex      = tmpNodeViewModel.ZIndex;
    }

    #endregion

    #region protected methods

    /// <summary>
    /// The color comes from the active form's context stereotype when one is set. With no active
    /// form, or no context stereotype on it, the color comes from the IClass entity type instead.
    /// BringToFront draws the temporary node above existing nodes.
    /// </summary>
    protected override ClassDiagramClassNodeViewModel CreateTmpNode()
    {
        ClassDiagramClassNodeViewModel classNodeViewModel = base.CreateNode();
        classNodeViewModel.Class = new ClassNodeClassViewModel();
        classNodeViewModel.Class.InitNew(Diagram.OwnerEntityId, classNodeViewModel);
        classNodeViewModel.Class.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId is null ? 
            ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType) : 
            ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id);

        Diagram.BringToFront(classNodeViewModel);
        return classNodeViewModel;
    }

    protected override ViewModel CreateNodeDialog()
    {
        // The dialog takes the temporary node's position and color, and it is attached to the
        // node's property changes.
        var dialogModel = ViewModelService.InitViewModel<ClassNodeDialogModel>(Diagram, 0, GetFilters());
        SetNodeDialogPosition(TmpNode, dialogModel);
        TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
        dialogModel.StereoTypeCustomColor = TmpNode.Class.StereoTypeCustomColor;
        return dialogModel;
    }

    protected override List<ViewModel> Save()
    {
        return new List<ViewModel>();
    }

    protected override void SetTmpNodePosition(SemanticPoint mousePosition)
    {
        // Coordinates are rounded to whole units. Math.Round rounds halves to even, so 120.6
        // becomes 121 but 120.5 becomes 120.
        TmpNode.X = Math.Round(mousePosition.X);
        TmpNode.Y = Math.Round(mousePosition.Y);
        TmpNode.IsExpanded = false;
    }
    
    #endregion
    
    #region Properties
    private ClassNodeDialogModel Dialog => base.Dialog as ClassNodeDialogModel;
    #endregion

    protected override void DeleteTmpNodeFromDiagram()
    {
        base.DeleteTmpNodeFromDiagram();

        // ToList takes a snapshot first, because removing nodes while lazily enumerating Nodes
        // would change the collection under iteration. Every node without an entity id is removed,
        // not only the temporary one.
        foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
        {
            Diagram.RemoveNode(node);
        }
    }

    public override bool HasRightToCreateSemanticElement()
    {
        return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass");
    }

    protected override string SemanticEntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass";

    /// <summary>
    /// Any of three failures falls back to the plain dialog: the diagram has no owner, no form is
    /// found, or the form is not an IFormDialogModel.
    /// </summary>
    protected override ViewModel CreateFormNodeDialog()
    {
        // if creation context is not form, then use dialog
        if(!TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId))
        {
            return CreateNodeDialog();
        }

        if(!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId,
                Diagram, OwnerPropertyName, out ViewModel formViewModel))
        {
            return CreateNodeDialog();
        }

        if(formViewModel is not IFormDialogModel formDialogModel)
        {
            return CreateNodeDialog();
        }

        // The form builds its node view around the temporary node inside this diagram; the region
        // or lane id is always null here.
        formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

        var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

        // The name callback starts from an empty string, and the stereotype callback starts from
        // the stereotype name resolved for the IClass type. SetPropertyChangedActions then binds
        // both to TmpNode.
        formDialogModel.AddPropertyChangedAction<string>(nameof(ClassNodeClassViewModel.Name), NameChangedAction, string.Empty);
        formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
        formDialogModel.CreateNewNodeFunction = CreateNewNode;

        formDialogModel.SetPropertyChangedActions(TmpNode);

        return formViewModel;
    }

    private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
    {
        // Only the diagram's owner is used, so this returns false only when the diagram has no
        // owner entity id.
        semanticElementOwnerEntityId = Diagram.OwnerEntityId;
        containingRegionOrLaneEntityId = null;
        return semanticElementOwnerEntityId != null;
    }

    private void NameChangedAction(string name, IGraphNodeElementViewModel node)
    {
        if(node is not ClassDiagramClassNodeViewModel tmpNodeViewModel)
        {
            return;
        }
        
        tmpNodeViewModel.Class.Name = name;
    }

    private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
    {
        if(node is not ClassDiagramClassNodeViewModel tmpNodeViewModel)
        {
            return;
        }

        // A stereotype name that is not in the cache leaves the class with a null StereoTypeId.
        tmpNodeViewModel.Class.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
    }

    private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
    {
        var nodeViewModel = new ClassDiagramClassNodeViewModel();
        nodeViewModel.InitNew(Diagram.EntityId, Diagram);

        nodeViewModel.Class = new ClassNodeClassViewModel();
        nodeViewModel.Class.InitNew(semanticElementOwnerId, nodeViewModel);

        // Unlike CreateTmpNode, there is no fallback to a color by entity type here; the form's
        // context stereotype id is passed even when it is null.
        nodeViewModel.Class.StereoTypeCustomColor = ApplicationService.WorkspaceMenu
            .GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

        return nodeViewModel;
    }

    protected override void ShowDialog(LeftButtonDownEventParams eventParams)
    {
        // When the dialog opens as a form pane, the base dialog is not shown.
        if(WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
        {
            return;
        }
        base.ShowDialog(eventParams);
    }
}
