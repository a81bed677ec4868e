/*
 * Backs a dialog for choosing a use case story: it keeps a named collection of story view models,
 * exposes it read-only and through a composite list for a tree view, and tracks the user's
 * SelectedStory. The constructor wraps the private story collection and then registers that
 * wrapper as the only list inside SubElements. Stories arrive through CopyFromViewData, AddChild
 * or AddStories, and GetChildren reports them as children of this dialog after those of the base
 * class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof( SelectUseCaseStoryDialogData))]
    public class SelectUseCaseStoryDialogModel : ViewModel
    {
        UseCaseStoryViewModel _SelectedStory;
        string _name;

        public UseCaseStoryViewModel SelectedStory
        {
            get
            {
                return _SelectedStory;
            }

            set
            {
                // The setter is public, unlike Name, so the view can write the user's choice back;
                // assigning the same instance again fires nothing.
                if (_SelectedStory != value)
                {
                    _SelectedStory = value;
                    FirePropertyChanged("SelectedStory", false);
                }
            }
        }

        #region Sub Elements

        readonly ObservableCompositeList _subElements = new ObservableCompositeList();
        /// <summary>
        /// Default sort is by view model type, then by name; the setter below fires only on a real
        /// change.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        void InitSubElements()
        {
            // Adds the read-only wrapper itself, so it must already exist; the constructor assigns
            // UseCaseStories before calling this.
            _subElements.AddList(UseCaseStories);
        }

        #endregion

        #region Populate

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion

        public string Name
        {
            get { return _name; }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        readonly ViewModelCollection<UseCaseStoryViewModel> _useCaseStories = new ViewModelCollection<UseCaseStoryViewModel>();
        public ReadOnlyObservableCollection<UseCaseStoryViewModel> UseCaseStories { get; }
        public SelectUseCaseStoryDialogModel()
        {
            // Outside code can observe the stories but not change them; additions go through
            // AddChild, AddStories or CopyFromViewData.
            UseCaseStories = new ReadOnlyObservableCollection<UseCaseStoryViewModel>(_useCaseStories);
            InitSubElements();
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // Stories are appended after the children the base class already reports.
            children.AddRange(_useCaseStories.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children for the UseCaseStories property go into the story collection; any other
            // property is left to the base class.
            if (propertyName == nameof(this.UseCaseStories))
            {
                _useCaseStories.Add((UseCaseStoryViewModel)childViewModel);
            }
           
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs in both branches, so every child added here gets this dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = ( SelectUseCaseStoryDialogData)viewData;

            Name = data.Name;

            // The stories come from data.UseCaseStories through CopyFromViewDataCollection on the
            // private collection, with this dialog passed along, after Name is set.
            _useCaseStories.CopyFromViewDataCollection<UseCaseStoryViewData>(this, data.UseCaseStories);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Observes only its own EntityId, and nothing at all when that is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        internal void AddStories(IEnumerable<UseCaseStoryViewModel> stories)
        {
            // Adds each story as given, without SetParentViewModel; an empty sequence adds
            // nothing, and a null one throws when enumerated.
            foreach (var story in stories)
            {
                _useCaseStories.Add(story);
            }
        }
    }
}
