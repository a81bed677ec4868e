/*
 * Models a system stereotype as a tree node, where each node has a name, a hierarchy string and
 * child nodes of the same type in SubStereotypes. Copying view data fills the name and the
 * hierarchy, fills the children through the child collection, and then rebuilds ViewGroups.
 * ViewGroups holds at most one group, which lists the children by name. Children can also be
 * created or removed directly through CreateItemInSubStereotypes and RemoveItemFromSubStereotypes.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    [ViewModel(typeof(ApplicationSystemStereoTypeViewData))]
    public class ApplicationSystemStereoTypeViewModel : ViewModel
    {
        public ApplicationSystemStereoTypeViewModel()
        {
            // The field initializer for _subStereotypes runs before this constructor body, so the
            // collection being wrapped exists even though it is declared further down.
            SubStereotypes = new ReadOnlyObservableCollection<ApplicationSystemStereoTypeViewModel>(_subStereotypes);
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var _result = base.GetChildren();
            _result.AddRange(this._subStereotypes.Cast<ViewModel>());
            return _result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SubStereotypes")
            {
                // A child reported for SubStereotypes must be a stereotype view model, or the cast
                // throws. In either case this node becomes its parent.
                this._subStereotypes.Add((ApplicationSystemStereoTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ApplicationSystemStereoTypeViewData data = (ApplicationSystemStereoTypeViewData)viewData;

            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            this._subStereotypes.CopyFromViewDataCollection(this, data.SubStereotypes);
            
            // Groups are rebuilt after the children are copied, because the group reads
            // SubStereotypes.
            InitViewGroups();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            yield break;
        }

        private ObservableCollection<ViewGroup> _viewGroups = new ObservableCollection<ViewGroup>();
        public ReadOnlyObservableCollection<ViewGroup> ViewGroups
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewGroup>(_viewGroups);
            }
        }

        private void InitViewGroups()
        {
            // A fresh collection is built on each call. A change event for ViewGroups is raised
            // at the end, so bindings re-read the property.
            _viewGroups = new ObservableCollection<ViewGroup>();

            // With no sub-stereotypes at this point, ViewGroups stays empty, and a sub-stereotype
            // created later does not add a group.
            bool _attributesGroupExists = SubStereotypes.Count > 0;
            if (_attributesGroupExists)
            {
                _viewGroups.Add(new ViewGroup()
                {
                    Name = "StereoTypes",
                    Views = SubStereotypes.OrderBy(a => a.Name)
                });
            }
            FirePropertyChanged("ViewGroups");
        }

        private readonly ViewModelCollection<ApplicationSystemStereoTypeViewModel> _subStereotypes = new ViewModelCollection<ApplicationSystemStereoTypeViewModel>();
        public ReadOnlyObservableCollection<ApplicationSystemStereoTypeViewModel> SubStereotypes { get; private set; }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public ApplicationSystemStereoTypeViewModel CreateItemInSubStereotypes(bool localInitialization)
        {
            ApplicationSystemStereoTypeViewModel _itemViewModel;
            if (localInitialization)
            {
                _itemViewModel = new ApplicationSystemStereoTypeViewModel();
                _itemViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                _itemViewModel = ViewModelService.InitViewModel<ApplicationSystemStereoTypeViewModel>(this);
            }
            this._subStereotypes.Add(this, _itemViewModel);
            return _itemViewModel;
        }

        public void RemoveItemFromSubStereotypes(ApplicationSystemStereoTypeViewModel item)
        {
            // Only the collection changes and ViewGroups is not rebuilt, though an existing group
            // sees the removal on its next enumeration.
            this._subStereotypes.Remove(item);
        }
    }
}
