using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Extension of TreeViewDiagramDroppable to implement trees drop actions within a class diagram model.
    /// </summary>
    public class TreeViewClassDiagramDroppable : TreeViewDiagramDroppable<ClassDiagramViewModel, ViewModel>
    {
        /// <summary>
        /// Type name of the link created when a class diagram is dropped in a tree.
        /// </summary>
        public override string CreatedLinkViewModelType
        {
            get { return "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"; }
        }
    }
}
