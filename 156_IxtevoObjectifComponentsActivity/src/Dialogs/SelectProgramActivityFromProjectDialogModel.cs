/*
 * Backs a selection dialog that lists project references, each with its root activities, and
 * tracks which single item in that tree is selected. The selection is not kept in a field but in
 * the children's own IsSelected flags, so SelectedElement reads and writes those flags through
 * GetSelectedChildren. Loading new view data rebuilds the reference collection and then clears the
 * selection. Callers may narrow what counts as a valid pick by registering view model types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Dialogs
{
    /// <summary>
    /// Dialog model for choosing the activity of a referenced project that a program activity
    /// links to; the projects come as ProjectReferences, each with its root activities.
    /// </summary>
    [ViewModel(typeof(SelectProgramActivityFromProjectDialogData))]
    public class SelectProgramActivityFromProjectDialogModel : ViewModel
    {
        /// <summary>
        /// Typed as plain ViewModel, so the references can be of any view model class the data maps
        /// to.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _projectReferences = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// While this set is empty, any non-null selection is accepted by SelectionIsValid.
        /// </summary>
        private readonly HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        public ViewModelCollection<ViewModel> ProjectReferences => _projectReferences;

        /// <summary>
        /// The first selected descendant; setting it clears every other selection.
        /// </summary>
        public ViewModel SelectedElement
        {
            get { return GetSelectedChildren(true).FirstOrDefault(); }
            set
            {
                // Every selected child is cleared first, so at most one item is selected after the
                // set, and passing null leaves nothing selected.
                foreach (ViewModel child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true;
                }

                FirePropertyChanged(nameof(SelectedElement));
                // SelectionIsValid is derived from SelectedElement, so it is raised too; otherwise
                // bound controls would keep the old validity.
                FirePropertyChanged(nameof(SelectionIsValid));
            }
        }

        /// <summary>
        /// A selection is valid when it is of one of the added view model types, or of any type
        /// while none was added.
        /// </summary>
        public bool SelectionIsValid => SelectedElement != null && (_validViewModelTypes.Count == 0 || _validViewModelTypes.Contains(SelectedElement.GetType()));

        /// <summary>
        /// Types are compared through GetType, so only exact matches count: after adding A, a
        /// selected B that derives from A is still invalid. Adding the same type twice has no
        /// effect because the set ignores duplicates.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            _validViewModelTypes.Add(viewModelType);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Project references are appended to the base children so that walks over this model's
            // children, such as the search for selected descendants, reach them.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_projectReferences);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children are routed by the property name they are attached under, and any other name
            // falls to the base class.
            if (propertyName == nameof(ProjectReferences))
            {
                _projectReferences.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child gets this model as its parent, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectProgramActivityFromProjectDialogData)viewData;
            _projectReferences.CopyFromViewDataCollection(this, data.ProjectReferences);
            // Runs after the copy, so the new tree starts with no selection and both property
            // notifications are raised.
            SelectedElement = null;
        }
    }

    /// <summary>
    /// One referenced project of the dialog, holding its root activities.
    /// </summary>
    [ViewModel(typeof(SelectProgramActivityFromProjectReferencesViewData))]
    public class SelectProgramActivityFromProjectReferencesViewModel : ViewModel
    {
        /// <summary>
        /// Root activities may be of any view model class, and the dialog's selection can land on
        /// them as well as on the reference itself.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _rootActivities = new ViewModelCollection<ViewModel>();

        public string Name { get; private set; }

        public ViewModelCollection<ViewModel> RootActivities => _rootActivities;

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_rootActivities);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(RootActivities))
            {
                _rootActivities.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectProgramActivityFromProjectReferencesViewData)viewData;
            Name = data.Name;
            _rootActivities.CopyFromViewDataCollection(this, data.RootActivities);
            // Raised by hand after the roots are copied, because the private Name setter raises
            // nothing.
            FirePropertyChanged(nameof(Name));
        }
    }
}
