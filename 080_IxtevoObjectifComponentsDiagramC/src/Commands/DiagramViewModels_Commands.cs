/*
 * Diagram commands for note nodes, explains links and edge labels, each bound through its generic
 * argument to one view model type and placed in menus by CommandPosition. The two delete commands
 * take their confirm texts from LocalizationService and fall back to built-in English text when
 * the localized value begins with '@'. The note delete command skips base.Execute for an empty,
 * unlinked note, which it finds by searching the parent diagram's explains edges. The hide
 * commands clear a visibility flag held by the label's parent and then send the change with
 * ViewModelService.UpdateViewModelAndQueryResult. The rearrange command re-routes a link before
 * sending it.
 */
using System;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands
{
  /// <summary>
  /// Both overrides forward to ReRouteNodeLinksCommand unchanged, so this class only binds that
  /// command to NoteNodeViewModel.
  /// </summary>
  public class NoteNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<NoteNodeViewModel>
  {
    protected override bool GetExecuteAsync(NoteNodeViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override void Execute(NoteNodeViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}


namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands
{
  using System;

  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;

  /// <summary>
  /// Delete command for explains links as a popup command at position 700; execution and CanExecute
  /// are those of DeleteViewCmd, and only the confirm texts are its own.
  /// </summary>
  [PopupCommand]
  [CommandPosition(700)]
  public class ExplainsLinkViewDeleteSymbolCommand : DeleteViewCmd<ExplainsLinkViewModel>
  {
    protected override bool GetExecuteAsync(ExplainsLinkViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(ExplainsLinkViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    /// <summary>
    /// A localized value beginning with '@' counts as no translation and is replaced by the English
    /// default, so callers never receive a caption starting with '@'.
    /// </summary>
    protected override string GetConfirmCaption(ExplainsLinkViewModel contextViewModel, object contextView)
    {
      string caption = LocalizationService.Localize("ExplainsLinkViewDeleteSymbolCommand_ConfirmCaption");

      if (caption.StartsWith("@"))
      {
        caption = "Delete element";
      }

      return caption;
    }

    protected override string GetConfirmQuestion(ExplainsLinkViewModel contextViewModel, object contextView)
    {
      string question = LocalizationService.Localize("ExplainsLinkViewDeleteSymbolCommand_ConfirmQuestion");

      if (question.StartsWith("@"))
      {
        question = "Are you sure you want to delete this Explains Relationship?";
      }

      return question;
    }

    public override void Execute(ExplainsLinkViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }

  [PopupCommand]
  [CommandPosition(700)]
  public  class NoteNodeViewDeleteSymbolCommand: DeleteViewCmd<NoteNodeViewModel>
  {
    protected override bool GetExecuteAsync(NoteNodeViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(NoteNodeViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel); 
    }

    protected override string GetConfirmCaption(NoteNodeViewModel contextViewModel, object contextView)
    {
      string caption = LocalizationService.Localize("NoteNodeViewDeleteSymbolCommand_ConfirmCaption");

      if (caption.StartsWith("@"))
      {
        caption = "Delete element";
      }

      return caption;
    }

    protected override string GetConfirmQuestion(NoteNodeViewModel contextViewModel, object contextView)
    {
      string question = LocalizationService.Localize("NoteNodeViewDeleteSymbolCommand_ConfirmQuestion");

      if (question.StartsWith("@"))
      {
        question = "Are you sure you want to deletethis note?";
      }

      return string.Format(question);
    }

    /// <summary>
    /// A note whose text is null, empty or whitespace and that no explains link targets is removed
    /// directly through DeleteViewModel, bypassing base.Execute. A note with text or with such a
    /// link goes through DeleteViewCmd's Execute. New notes start with an empty text (see
    /// AddNoteNodeStateMachine.CreateTmpNode), so a note placed and left blank takes the direct
    /// path.
    /// </summary>
    public override void Execute(NoteNodeViewModel contextViewModel, object contextView)
    {
      if (string.IsNullOrWhiteSpace(contextViewModel.Note) && !HasExplainsLink(contextViewModel))
      {
        DeleteViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
      }
      else
      {
        base.Execute(contextViewModel, contextView);
      }
    }

    /// <summary>
    /// Returns true when an ExplainsLinkViewModel edge in the parent diagram has a TargetNodeId
    /// equal to the note's EntityId, ignoring version. Only the target end is compared, so an edge
    /// that holds the note as its source is not found. A null view model, or a parent that is not a
    /// DiagramViewModel, gives false.
    /// </summary>
    public bool HasExplainsLink(NoteNodeViewModel contextViewModel)
    {

      if (contextViewModel is null)
      {
        return false;
      }

      DiagramViewModel parent = contextViewModel.ParentViewModel as DiagramViewModel;
      if (parent is null)
      {
        return false;
      }

      var edges = parent.GetEdges<ExplainsLinkViewModel>();

      if (!edges.Any())
      {
        return false;
      }

      foreach (var edge in edges)
      {

        // Edges without a target id are skipped, because EqualsIgnoreVersion is called on the
        // edge's id.
        if (edge.TargetNodeId != null &&
            edge.TargetNodeId.EqualsIgnoreVersion(contextViewModel.EntityId))
        {
          return true;
        }
      }
      return false;
    }
  }



  /// <summary>
  /// Requires write access. The role label's visibility flag is stored on the owning edge
  /// (ParentAsGraphEdgeViewModel), not on the label. The flag is cleared and the update sent only
  /// while the label is shown, so running the command again does nothing. The label is the updated
  /// view model, its parent is the query result, and executeAsync is true.
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class LinkTargetLabelViewHideRoleCommand : ViewModelCommand<LinkTargetLabelViewModel>
  {
    public override void Execute(LinkTargetLabelViewModel contextViewModel, object contextView)
    {
      var linkTargetLabelModel = contextViewModel as LinkTargetLabelViewModel;
      if (linkTargetLabelModel.ParentAsGraphEdgeViewModel != null && linkTargetLabelModel.ParentAsGraphEdgeViewModel.IsTargetLabelVisible)
      {
        linkTargetLabelModel.ParentAsGraphEdgeViewModel.IsTargetLabelVisible = false;
        ViewModelService.UpdateViewModelAndQueryResult(linkTargetLabelModel, linkTargetLabelModel.ParentViewModel, true);
      }
    }
  }

  /// <summary>
  /// Follows the same pattern as the target role command, for the source role label and
  /// IsSourceLabelVisible.
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class LinkSourceLabelViewHideRoleCommand : ViewModelCommand<LinkSourceLabelViewModel>
  {
    public override void Execute(LinkSourceLabelViewModel contextViewModel, object contextView)
    {
      var linkSourceLabelModel = contextViewModel as LinkSourceLabelViewModel;
      if (linkSourceLabelModel.ParentAsGraphEdgeViewModel != null && linkSourceLabelModel.ParentAsGraphEdgeViewModel.IsSourceLabelVisible)
      {
        linkSourceLabelModel.ParentAsGraphEdgeViewModel.IsSourceLabelVisible = false;
        ViewModelService.UpdateViewModelAndQueryResult(linkSourceLabelModel, linkSourceLabelModel.ParentViewModel, true);
      }
    }
  }

  /// <summary>
  /// Follows the same pattern for the caption label, using IsEdgeLabelVisible on the parent edge.
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class LinkEdgeLabelViewHideCaptionCommand : ViewModelCommand<LinkEdgeLabelViewModel>
  {
    public override void Execute(LinkEdgeLabelViewModel contextViewModel, object contextView)
    {
      var linkEdgeLabelModel = contextViewModel as LinkEdgeLabelViewModel;
      if (linkEdgeLabelModel.ParentAsGraphEdgeViewModel != null && linkEdgeLabelModel.ParentAsGraphEdgeViewModel.IsEdgeLabelVisible)
      {
        linkEdgeLabelModel.ParentAsGraphEdgeViewModel.IsEdgeLabelVisible = false;
        ViewModelService.UpdateViewModelAndQueryResult(linkEdgeLabelModel, linkEdgeLabelModel.ParentViewModel, true);
      }
    }
  }

  [CommandPosition(1100)]
  public class ExplainsLinkViewRearrangeLinkCommand : UpdateViewCmd<ExplainsLinkViewModel>
  {
    public override void Execute(ExplainsLinkViewModel contextViewModel, object contextView)
    {
      // The wait cursor is forced for ExplainsLinkViewModel and reset in finally, so it is cleared
      // even when re-routing or the update throws.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ExplainsLinkViewModel));
        this.UpdateViewModel(contextViewModel, true);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// The route is recomputed before the update call so that the update carries the new route. The
    /// link serves as both the updated view model and the query result.
    /// </summary>
    public override void UpdateViewModel(ExplainsLinkViewModel contextViewModel, bool executeAsync)
    {
      contextViewModel.ReRouteLink();
      ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
    }
  }

  /// <summary>
  /// Unlike the link label commands, this flag is stored on a MultiEdgeUniquePartViewModel parent.
  /// When the parent is of another type, nothing is changed or sent.
  /// </summary>
  [CommandPosition(100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class UniqueEdgeLabelViewHideRoleCommand : ViewModelCommand<UniqueEdgeLabelViewModel>
  {
    public override void Execute(UniqueEdgeLabelViewModel contextViewModel, object contextView)
    {
      var linkUniqueLabelModel = contextViewModel as UniqueEdgeLabelViewModel;
      MultiEdgeUniquePartViewModel parent = linkUniqueLabelModel.ParentViewModel as MultiEdgeUniquePartViewModel;
      if (parent != null && parent.IsUniqueLabelVisible)
      {
        parent.IsUniqueLabelVisible = false;
        ViewModelService.UpdateViewModelAndQueryResult(linkUniqueLabelModel, linkUniqueLabelModel.ParentViewModel, true);
      }
    }
  }
}
