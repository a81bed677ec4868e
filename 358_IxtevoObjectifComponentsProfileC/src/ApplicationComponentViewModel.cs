/*
 * Presents one application component of the profile configuration as a view model, with its name,
 * core flag, component id and a child list of view type models, all filled from
 * ApplicationComponentViewData. Copying view data fills the children first and then rebuilds
 * ViewGroups, which buckets the view types by their Type value. The model listens to its own
 * change events: when IsSelected changes under a ProfileConfigurationWindowModel parent, it passes
 * the new enablement down to every view type and asks that parent to update its extension command
 * views for this component's EntityId.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProfileConfigurationViewDatas = Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    [ViewModel(typeof(ApplicationComponentViewData))]
    public class ApplicationComponentViewModel : ViewModel
    {
        private string _name;
        public string Name
        {
            get
            {
                return this._name;
            }
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        private bool _isCoreComponent;
        public bool IsCoreComponent
        {
            get
            {
                return this._isCoreComponent;
            }
            internal set
            {
                if (this._isCoreComponent != value)
                {
                    this._isCoreComponent = value;
                    this.FirePropertyChanged("IsCoreComponent");
                }
            }
        }

        /// <summary>
        /// Backing list for the view type children. ViewTypes wraps it read-only in the
        /// constructor, so items added here show through the wrapper while outside code cannot add
        /// or remove items.
        /// </summary>
        private readonly ViewModelCollection<ApplicationViewTypeViewModel> _viewTypes = new ViewModelCollection<ApplicationViewTypeViewModel>();
        public ReadOnlyObservableCollection<ApplicationViewTypeViewModel> ViewTypes { get; private set; }

        public ApplicationComponentViewModel()
        {
            ViewTypes = new ReadOnlyObservableCollection<ApplicationViewTypeViewModel>(_viewTypes);
            // Subscribes to its own change events so that a change of the inherited IsSelected
            // flag can be passed on to the child views and to the parent window model.
            PropertyChanged += ApplicationComponentViewModel_PropertyChanged;
        }

        private void ApplicationComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes are passed on, and only when the parent is a
            // ProfileConfigurationWindowModel; under any other parent, or with no parent, nothing
            // happens.
            if (this.ParentViewModel is ProfileConfigurationWindowModel && e.PropertyName == "IsSelected")
            {
                UpdateIsEnabledOnChildViews(IsSelected);
                (this.ParentViewModel as ProfileConfigurationWindowModel).UpdateIsEnabledOnExtensionCommandViews(IsSelected, EntityId);
            }
        }

        private void UpdateIsEnabledOnChildViews(bool isEnabled)
        {
            foreach (var child in ViewTypes)
            {
                // A child is enabled only when it is profile relevant and this component is
                // selected: with isEnabled true and IsProfileRelevant false, the child gets false.
                // The recursive call passes the component's flag, not the child's computed one.
                child.IsEnabled = child.IsProfileRelevant & isEnabled;
                child.UpdateIsEnabledOnChildViews(isEnabled);
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var _result = base.GetChildren();
            _result.AddRange(this._viewTypes.Cast<ViewModel>());
            return _result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ViewTypes")
            {
                // A child reported for ViewTypes goes into the backing list, and the cast throws
                // if it is of another type. In either branch this model then becomes the child's
                // parent.
                this._viewTypes.Add((ApplicationViewTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ApplicationComponentViewData data = (ApplicationComponentViewData)viewData;

            Name = data.Name;
            IsCoreComponent = data.IsCoreComponent;
            ComponentUuid = data.ComponentUuid;

            // The view type children are filled before the groups are built, because
            // InitViewGroups reads ViewTypes.
            this._viewTypes.CopyFromViewDataCollection(this, data.ViewTypes);

            InitViewGroups();
            // InitViewGroups swaps in a new collection and raises no event itself, so this event
            // is what makes bindings fetch the new groups.
            this.FirePropertyChanged("ViewGroups");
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
                // Each read wraps the backing collection that is current at that moment. A wrapper
                // fetched earlier stays tied to the collection that was current then.
                return new ReadOnlyObservableCollection<ViewGroup>(_viewGroups);
            }
        }

        private void InitViewGroups()
        {
            _viewGroups = new ObservableCollection<ViewGroup>();

            bool _subGroupExists = ViewTypes.Count > 0;
            if (_subGroupExists)
            {
                // sort element type list to groups based on group names 
                var _groupNames = ViewTypes.Select(v => v.Type).Distinct();
                foreach (string subGroupName in _groupNames)
                {
                    // create list with sorted group elementtypes
                    List<object> _sortedElements = new List<object>();
                    // Each group gets a list snapshot of its members, sorted by Name. For view
                    // types A and C of Type X and B of Type Y, the result is group X holding A
                    // then C, and group Y holding B. View types added later appear only after the
                    // groups are rebuilt.
                    _sortedElements.AddRange(ViewTypes.Where(v => v.Type == subGroupName).OrderBy(v => v.Name));

                    _viewGroups.Add(new ViewGroup()
                    {
                        Name = subGroupName,
                        Views = _sortedElements // connect group member list to group
                    });
                }
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    this.FirePropertyChanged("IsEnabled");
                }
            }
        }

        private System.Guid _componentUuid;
        public System.Guid ComponentUuid
        {
            get
            {
                return this._componentUuid;
            }
            internal set
            {
                if (this._componentUuid != value)
                {
                    this._componentUuid = value;
                    this.FirePropertyChanged("ComponentUuid");
                }
            }
        }
    }
}
