/*
 * Declares six write-access commands in three pairs, link file, hyperlink and link mail, each
 * offered once for the class diagram wrapper type and once for the class entity type. Every
 * Execute makes one LinkCreatorService call with the context view model and
 * DevianceContextEntityId and discards the call's bool-style Try result. The diagram commands sit
 * at positions 800 to 1000 and the class commands at 1800 to 2000.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  /// <summary>
  /// Saves the diagram as a link file through LinkCreatorService.
  /// </summary>
  [CommandPosition(800)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassDiagramCommandsCreateLinkFileCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The Try result is not checked, so a failed save raises nothing here and any feedback is
      // left to the service.
      LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, this.DevianceContextEntityId);
    }
  }

  /// <summary>
  /// Class counterpart of the diagram link-file command; its position 1800 matches the node symbol
  /// removal command, which is registered for a different context view model type.
  /// </summary>
  [CommandPosition(1800)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassCommandsCreateLinkFileCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, this.DevianceContextEntityId);
    }
  }

  /// <summary>
  /// Creates a hyperlink to the diagram through LinkCreatorService.
  /// </summary>
  [CommandPosition(900)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, this.DevianceContextEntityId);
    }
  }

  /// <summary>
  /// Class counterpart of the diagram hyperlink command, with the same single call.
  /// </summary>
  [CommandPosition(1900)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassCommandsCreateHyperlinkCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, this.DevianceContextEntityId);
    }
  }

  /// <summary>
  /// Creates a link mail for the diagram through LinkCreatorService.
  /// </summary>
  [CommandPosition(1000)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TryCreateLinkMail(contextViewModel, this.DevianceContextEntityId);
    }

  }

  /// <summary>
  /// Class counterpart of the link-mail command, with the same single call.
  /// </summary>
  [CommandPosition(2000)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassCommandsCreateLinkMailCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TryCreateLinkMail(contextViewModel, this.DevianceContextEntityId);
    }
  }
}
