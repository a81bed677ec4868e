/*
 * Moves the referenced sub-schema to the next id in ReferenceableSubSchemaIds. From no selection
 * it picks the first id, and after the last id it clears the selection. With ids [A, B], repeated
 * runs give A, B, null, A. A selection that is no longer in the list is also cleared.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  /// <summary>
  /// A command to browse the next referenced sub schema
  /// </summary>
  [CommandPosition(position: 1100)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ExtensionSchemaEntityViewReferenceNextSubSchemaCommand : ViewModelCommand<ExtensionSchemaEntityViewModel>
  {
    public override void Execute(ExtensionSchemaEntityViewModel contextViewModel, object contextView)
    {
      if (contextViewModel.ReferenceableSubSchemaIds == null || contextViewModel.ReferenceableSubSchemaIds.Any() == false) //list is empty
      {
        contextViewModel.ReferencedSubSchemaId = null;
        return;
      }

      if (string.IsNullOrEmpty(contextViewModel.ReferencedSubSchemaId)) //select the first element
      {
        contextViewModel.ReferencedSubSchemaId = contextViewModel.ReferenceableSubSchemaIds.First();
        return;
      }

      // IndexOf finds the first equal id. If the list holds duplicate ids, stepping always
      // continues after the first occurrence.
      var indexOfSelectedItem = contextViewModel.ReferenceableSubSchemaIds.IndexOf(contextViewModel.ReferencedSubSchemaId);
      if (indexOfSelectedItem < 0) //selected item has been deleted or renamed meanwhile
      {
        contextViewModel.ReferencedSubSchemaId = null;
        return;
      }

      // take the next element and set it as the selected item
      if (indexOfSelectedItem + 1 >= contextViewModel.ReferenceableSubSchemaIds.Count) //there is no further element
      {
        contextViewModel.ReferencedSubSchemaId = null;
        return;
      }
      // The index is known to be in range here, because the check above ruled out the last
      // position.
      contextViewModel.ReferencedSubSchemaId = contextViewModel.ReferenceableSubSchemaIds.ElementAt(indexOfSelectedItem + 1);
    }
  }
}
