/*
 * Command on activity diagrams that opens the relationship browser for test cases linked to the
 * diagram, with a fixed relationship filter. It needs only read access.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Tuple = System.Tuple<string, string>;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(700)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
   [CommandRequiredAccessRight (AccessKind.Read)]
   public class ActivityDiagramCommandsGotoTestCasesCommand : GenericViewModelCommand
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
          // Passes the owner entity id of the context view model, the context entity id, the
          // "TestCase" kind and the shared filter. A null contextViewModel throws here.
          OpenRelationshipBrowserService.OpenRelationshipBrowser (contextViewModel.OwnerEntityId, DevianceContextEntityId, "TestCase", ItemsFilter);
      }

      /// <summary>
      /// Static and shared by every instance. Its single entry pairs
      /// ChildActDiagramRefinesTestCaseRshps with TargetTestCase.
      /// </summary>
      public static readonly List<Tuple> ItemsFilter = new List<Tuple>( new [] { new Tuple ("ChildActDiagramRefinesTestCaseRshps", "TargetTestCase") });
   }
}
