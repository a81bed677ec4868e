/*
 * Methods use the shared class-element drag rules, plus one extra condition that refuses
 * constructors and destructors when they are dropped onto a class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class ClassNodeMethodDroppable : ClassElementDroppable<ClassNodeMethodViewModel, RiaFramework.RiaViewModel.ViewModel>
    {
        protected override bool CheckAdditionalDragViewModelConditions(ClassNodeMethodViewModel dragViewModel, DragDropType dropType)
        {
            // In the shared base only IsDroppableOn calls this hook, so constructors and
            // destructors can still be reordered above or below.
            if (dragViewModel.Kind == MethodKind.METHODKIND_CONSTRUCTOR || dragViewModel.Kind == MethodKind.METHODKIND_DESTRUCTOR)
            {
                return false;
            }

            return true;
        }
    }
}
