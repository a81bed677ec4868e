/*
 * Attributes use the shared class-element drag rules unchanged, with no extra drop conditions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class ClassNodeAttributeDroppable : ClassElementDroppable<ClassNodeAttributeViewModel, RiaFramework.RiaViewModel.ViewModel>
    {
    }
}
