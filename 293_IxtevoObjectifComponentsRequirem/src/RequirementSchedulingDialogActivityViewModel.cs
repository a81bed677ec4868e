/*
 * Models a named activity that owns a collection of backlog child view models. The collection is
 * exposed to callers only as a read-only wrapper, so they change it through the create and remove
 * methods. The constructor registers the collection with ObserveChildren. GetChildren and AddChild
 * let the framework walk and rebuild this parent-child tree. The copy methods move the name and
 * the whole child collection to and from RequirementSchedulingDialogActivityViewData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementSchedulingDialogActivityViewData))]
    public class RequirementSchedulingDialogActivityViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The readonly backing list for the children. ActivityRealizePackageRships wraps this same
        /// instance, so additions and removals here show up through the wrapper along with its
        /// collection-change notifications.
        /// </summary>
        private readonly ViewModelCollection<RequirementSchedulingDialogBacklogViewModel> _activityRealizePackageRships =
            new ViewModelCollection<RequirementSchedulingDialogBacklogViewModel>();

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public ReadOnlyObservableCollection<RequirementSchedulingDialogBacklogViewModel> ActivityRealizePackageRships { get; private set; }

        public RequirementSchedulingDialogBacklogViewModel CreateItemInActivityRealizePackageRships(bool localInitialization)
        {
            RequirementSchedulingDialogBacklogViewModel createdItem;
            // When local, the child is built here, and InitNew receives this activity's EntityId
            // and this model as parent. Otherwise ViewModelService creates it. In both cases the
            // child is added to the list before it is returned.
            if (localInitialization)
            {
                createdItem = new RequirementSchedulingDialogBacklogViewModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<RequirementSchedulingDialogBacklogViewModel>(this);
            }

            _activityRealizePackageRships.Add(this, createdItem);
            return createdItem;
        }
        public void RemoveItemFromActivityRealizePackageRships(RequirementSchedulingDialogBacklogViewModel item)
        {
            _activityRealizePackageRships.Remove(item);
        }

        public RequirementSchedulingDialogActivityViewModel()
        {
            // Built once; the wrapper stays tied to the backing list because that field is
            // readonly and never replaced.
            ActivityRealizePackageRships = new ReadOnlyObservableCollection<RequirementSchedulingDialogBacklogViewModel>(_activityRealizePackageRships);
            ObserveChildren(_activityRealizePackageRships);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateActivityRealizePackageRships();
        }

        private void ValidateName()
        {
            string validationMessage = null;
            SetValidationError(nameof(Name), validationMessage);
        }

        private void ValidateActivityRealizePackageRships()
        {
            string validationMessage = null;
            SetValidationError(nameof(ActivityRealizePackageRships), validationMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Appends the backlog children after whatever the base reports, so framework
            // traversals reach them.
            children.AddRange(_activityRealizePackageRships.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // A child tagged with this property name joins the backlog list, and the cast
                // throws if it is another type. Any other name goes to the base. The parent is set
                // after the switch in both cases.
                case nameof(ActivityRealizePackageRships): _activityRealizePackageRships.Add((RequirementSchedulingDialogBacklogViewModel)childViewModel); break;
                default: base.AddChild(childViewModel, propertyName); break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementSchedulingDialogActivityViewData)viewData;
            Name = data.Name;
            // Hands the child list to CopyFromViewDataCollection with this model as owner, after
            // Name has been set through its validating setter.
            _activityRealizePackageRships.CopyFromViewDataCollection(this, data.ActivityRealizePackageRships);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementSchedulingDialogActivityViewData)viewData;
            data.Name = Name;
            // Gives the data a freshly built collection of view data taken from the current
            // children.
            data.ActivityRealizePackageRships = _activityRealizePackageRships.GetViewDataCollection<RequirementSchedulingDialogBacklogViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the model's own id is observed; the children report their own ids.
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
