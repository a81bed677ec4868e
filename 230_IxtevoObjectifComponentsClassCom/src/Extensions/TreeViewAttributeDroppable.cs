/*
 * Declares the drop handler for attribute view models dropped on any view model, with all
 * behaviour inherited from ClassElementDroppable.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class TreeViewAttributeDroppable : ClassElementDroppable<AttributeViewModel,ViewModel>
    {
    }
}
