/*
 * Holds a name, a path, a ProjectUserId and an owned list of child item view models (the possible
 * alternatives), bound to LocatedSessionInfoContextElementInfoData. CopyFromViewData fills the
 * scalar values through their setters and then fills the child list from the data's item
 * collection, and CopyToViewData writes back Name and the children's view data. Children enter the
 * list through CreateItemInPossibleAlternatives or when the framework calls AddChild with the
 * property name. GetChildren reports them so the view model tree can be walked. Outside code sees
 * the list only through a read-only wrapper, so changes to it go through the create and remove
 * methods.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    [ViewModel(typeof(LocatedSessionInfoContextElementInfoData))]
    public class LocatedSessionInfoContextElementInfoModel : ValidatingViewModel
    {
        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    string oldValue = _path;
                    _path = value;
                    Validate();
                    FirePropertyChanged("Path");
                }
            }
        }
        #endregion Properties

        #region Methods

        public LocatedSessionInfoContextElementInfoModel()
        {
            // The field initializer has already created the collection when this runs. The wrapper
            // is built once over that same collection, so it shows every later add and remove
            // without being replaced.
            PossibleAlternatives = new ReadOnlyObservableCollection<LocatedSessionInfoContextElementInfoItemModel>(_possibleAlternatives);
        }

        /// <summary>
        /// Any single property change re-runs all four checks, so every validation entry is
        /// refreshed together.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePath();
            ValidatePossibleAlternatives();
            ValidateProjectUserId();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidatePath()
        {
            string validationError = null;
            SetValidationError("Path", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            LocatedSessionInfoContextElementInfoData data = (LocatedSessionInfoContextElementInfoData)viewData;

            Name = data.Name;
            Path = data.Path;
            ProjectUserId = data.ProjectUserId;
            // The item collection is filled last, after the scalar values, through the collection
            // helper, which is given this model along with the data.
            _possibleAlternatives.CopyFromViewDataCollection<LocatedSessionInfoContextElementInfoItemData>(this, data.PossibleAlternatives);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            LocatedSessionInfoContextElementInfoData data = (LocatedSessionInfoContextElementInfoData)viewData;

            data.Name = Name;
            data.PossibleAlternatives = _possibleAlternatives.GetViewDataCollection<LocatedSessionInfoContextElementInfoItemData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Yields the model's own id and then ProjectUserId, skipping whichever is null, so
            // between zero and two ids.
            if (ProjectUserId != null)
            {
                yield return ProjectUserId;
            }
        }
        #endregion Methods

        #region Fields

        private string _name;
        private string _path;
        #endregion Fields

        #region Properties

        public ReadOnlyObservableCollection<LocatedSessionInfoContextElementInfoItemModel> PossibleAlternatives { get; private set; }
        #endregion Properties

        #region Methods

        public LocatedSessionInfoContextElementInfoItemModel CreateItemInPossibleAlternatives(bool localInitialization)
        {
            LocatedSessionInfoContextElementInfoItemModel item;

            // With local initialization the item is built directly and given this model's EntityId
            // and this model as parent through InitNew. Otherwise the view model service creates
            // it for this parent.
            if (localInitialization)
            {
                item = new LocatedSessionInfoContextElementInfoItemModel();
                // Adding a new view model (that was not loaded by model service)
                item.InitNew(base.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<LocatedSessionInfoContextElementInfoItemModel>(this);
            }

            // In both cases the item is added with this model as owner and then returned, so the
            // caller can fill in its Name and Path.
            _possibleAlternatives.Add(this, item);
            return item;
        }

        public void RemoveItemFromPossibleAlternatives(LocatedSessionInfoContextElementInfoItemModel item)
        {
            // Unlike Add, no owner is passed here.
            _possibleAlternatives.Remove(item);
        }

        private void ValidatePossibleAlternatives()
        {
            string validationError = null;
            SetValidationError("PossibleAlternatives", validationError);
        }

        /// <summary>
        /// Extends the base child list with each alternative, cast to the base ViewModel type, so
        /// any walk over the tree reaches them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            //------ Property: PossibleAlternatives - ViewModel Collection
            children.AddRange(_possibleAlternatives.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name picks the target: only PossibleAlternatives is handled here, and
            // any other name is passed to the base class.
            if (propertyName == "PossibleAlternatives")
            {
                _possibleAlternatives.Add((LocatedSessionInfoContextElementInfoItemModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent link is set for every child in both branches, after the child has been
            // stored.
            childViewModel.SetParentViewModel(this);
        }
        #endregion Methods

        #region Fields

        private readonly ViewModelCollection<LocatedSessionInfoContextElementInfoItemModel> _possibleAlternatives = new ViewModelCollection<LocatedSessionInfoContextElementInfoItemModel>();
        private EntityId _projectUserId;
        #endregion Fields

        #region Properties

        public EntityId ProjectUserId
        {
            get { return _projectUserId; }
            set
            {
                EntityId oldValue = _projectUserId;
                _projectUserId = value;
                Validate();
                // Validate runs on every assignment, even an unchanged one. The notice fires when
                // the id goes from null to a value, or when a non-null old id is not
                // EqualsIgnoreVersion to the new one. Two ids that differ only in version
                // therefore count as unchanged, and null to null stays silent.
                if (oldValue == null && _projectUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId))
                {
                    FirePropertyChanged(nameof(ProjectUserId));
                }
            }
        }
        #endregion Properties

        #region Methods

        private void ValidateProjectUserId()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectUserId), validationError);
        }
        #endregion Methods
    }
}
