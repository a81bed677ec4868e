/*
 * Backs a resource-pool dialog. It loads a name, the parent organization's currency unit and id, a
 * list of pool users and a list of hourly rates from ResourcePoolDialogData, and writes the name,
 * users and rates back. Both child lists are private ViewModelCollections exposed through
 * read-only wrappers, so they change only through this class's methods. Loading copies the lists
 * and then wires the rate hooks to HourlyRateService. It also picks the rate valid today and
 * clears the dirty flags. Validate runs a chain of per-property checks into SetValidationError,
 * and IsValid propagates dialog validation before it answers.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    [ViewModel(typeof(ResourcePoolDialogData))]
    public class ResourcePoolDialogModel : ValidatingViewModel, IViewModelWithHourlyRateDefinition
    {
        #region member variables
        bool _isReadOnly;
        /// <summary>
        /// Backing store for ResourcePoolUsers. The constructor wraps it read-only, so outside code
        /// reaches it only through CreateItemInResourcePoolUsers, AddResourcePoolUser, AddChild or
        /// RemoveItemFromResourcePoolUsers.
        /// </summary>
        readonly ViewModelCollection<ResourcePoolDialogResourcePoolUserViewModel> _resourcePoolUsers = new ViewModelCollection<ResourcePoolDialogResourcePoolUserViewModel>();
        /// <summary>
        /// Typed as plain ViewModel, but the foreach in CopyFromViewData casts every element to
        /// HourlyRateViewModel, so each rate is expected to be one when the data is loaded.
        /// </summary>
        private ViewModelCollection<ViewModel> _hourlyRates = new ViewModelCollection<ViewModel>();
        string _name;
        /// <summary>
        /// Starts true in the constructor. When it is false, ValidateHourlyRatesAreValid records a
        /// localized error under HourlyRatesAreValid.
        /// </summary>
        bool _hourlyRatesAreValid;
        private ResourcePoolDialogResourcePoolUserViewModel _selectedResourcePooluser;
        private string _parentOrganizationCurrencyUnit;
        /// <summary>
        /// Its setter compares with EqualsIgnoreVersion, so a new id that differs only in version
        /// is stored without raising a change notification.
        /// </summary>
        EntityId _parentOrganizationId;
        #endregion member variables

        #region properties
        #region IsReadOnly
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        #endregion IsReadOnly
        #endregion properties

        #region event handlers
        public ResourcePoolDialogModel()
        {
            // The wrappers are created once and reflect later changes to the backing lists, so
            // bindings can attach before any data is loaded.
            ResourcePoolUsers = new ReadOnlyObservableCollection<ResourcePoolDialogResourcePoolUserViewModel>(_resourcePoolUsers);
            HourlyRates = new ReadOnlyObservableCollection<ViewModel>(_hourlyRates);
            // Starts valid so no hourly-rate error shows before any rate check has run.
            HourlyRatesAreValid = true;

            // handle validation changes of the ResourcePoolUsers in order to propagate it and revalidate our object
            ObserveChildren(_resourcePoolUsers);
            ObserveChildren(_hourlyRates);
        }


        /// <summary>
        /// Forwards add and remove notifications of the rate list, together with the parent's
        /// currency unit, to HourlyRateService. It is subscribed in CopyFromViewData, not in the
        /// constructor.
        /// </summary>
        void HourlyRatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HourlyRateService.HourlyRatesCollectionChanged(this, _hourlyRates, e, ParentOrganizationCurrencyUnit);
        }

        public bool HourlyRatesAreValid
        {
            get => _hourlyRatesAreValid;
            set
            {
                if (_hourlyRatesAreValid != value)
                {
                    _hourlyRatesAreValid = value;
                    FirePropertyChanged("HourlyRatesAreValid");
                }
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // Setting the same value skips both Validate and the notification. Validate runs
                // first, so listeners reacting to Name already see the updated error state.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Runs every check in a fixed order. Only ValidateName and ValidateHourlyRatesAreValid can
        /// produce an error; the others clear their entry by passing null.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateResourcePoolUsers();
            ValidateSelectedResourcePooluser();
            ValidateIsReadOnly();
            ValidateHourlyRates();
            ValidateParentOrganizationCurrencyUnit();
            ValidateParentOrganizationId();
            ValidateSelectedHourlyRate();
            ValidateHourlyRatesAreValid();
        }

        private void ValidateName()
        {
            string result = null;

            // Both null and "" count as empty; a name made only of spaces passes.
            if (string.IsNullOrEmpty(_name))
            {
                result = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", result);
        }

        /// <summary>
        /// Assigns through the property setters, so Name triggers Validate and the other properties
        /// raise notifications during the load. The closing IsDirty = false leaves the freshly
        /// loaded model clean.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ResourcePoolDialogData data = (ResourcePoolDialogData)viewData;
            Name = data.Name;
            ParentOrganizationCurrencyUnit = data.ParentOrganizationCurrencyUnit;
            ParentOrganizationId = data.ParentOrganizationId;
            _resourcePoolUsers.CopyFromViewDataCollection(this, data.ResourcePoolUsers);
            _hourlyRates.CopyFromViewDataCollection(this, data.HourlyRates);

            // Date drops the time of day, so a rate whose ValidToDate is today still matches at
            // any hour.
            DateTime currentDate = DateTime.Now.Date;

            // Subscribed only after the copy above, so the rates added by that copy are not passed
            // to this handler.
            _hourlyRates.CollectionChanged += HourlyRatesCollectionChanged;

            // handle change of hourlyRate properties to update valid state of complete collection
            _hourlyRates.Observe(this,
                (sender, e) => HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true),
                nameof(HourlyRateViewModel.ValidFromDate), nameof(HourlyRateViewModel.ValidToDate));

            // Runs the rate check once for the loaded list, because the hooks wired above fire
            // only on later changes.
            HourlyRateService.HandleHourlyRatesChange(this, _hourlyRates, true);

            // The first rate in list order whose range covers today wins. A missing ValidFromDate
            // counts as an open start and a missing ValidToDate as an open end. For example, a
            // rate that ended yesterday is skipped, while one that started earlier with no end
            // date matches.
            HourlyRateViewModel selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault(h => h.ValidFromDate.GetValueOrDefault(DateTime.MinValue) <= currentDate && h.ValidToDate.GetValueOrDefault(DateTime.MaxValue) >= currentDate);

            // If no rate covers today, fall back to the first rate in the list. With no rates at
            // all, SelectedHourlyRate keeps its previous value.
            if (selectedHourlyRate == null)
            {
                selectedHourlyRate = _hourlyRates.OfType<HourlyRateViewModel>().FirstOrDefault();
            }

            if (selectedHourlyRate != null)
            {
                SelectedHourlyRate = selectedHourlyRate;
            }
            // Gives each rate the parent's currency unit and clears its dirty flag, so the load
            // itself does not count as an edit.
            foreach (HourlyRateViewModel viewmodel in _hourlyRates)
            {
                viewmodel.ProjectCurrencyUnit = ParentOrganizationCurrencyUnit;
                viewmodel.IsDirty = false;
            }

            IsDirty = false;
        }

        /// <summary>
        /// Writes back only the name, users and rates. ParentOrganizationCurrencyUnit and
        /// ParentOrganizationId are read in CopyFromViewData but not copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ResourcePoolDialogData data = (ResourcePoolDialogData)viewData;
            data.Name = Name;
            data.ResourcePoolUsers = _resourcePoolUsers.GetViewDataCollection<ResourcePoolDialogResourcePoolUserViewData>();
            data.HourlyRates = _hourlyRates.GetViewDataCollection<ViewData>();
        }

        /// <summary>
        /// Yields the dialog's own id, then the parent organization id, skipping null ones; with
        /// both null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.ParentOrganizationId != null)
            {
                yield return this.ParentOrganizationId;
            }
        }
        #endregion event handlers

        #region ResourcePoolUsers
        ///<summary>
        ///ResourcePoolUsers is the ResourcePoolUsers
        ///</summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public ReadOnlyObservableCollection<ResourcePoolDialogResourcePoolUserViewModel> ResourcePoolUsers
        {
            get;
            private set;
        }

        /// <summary>Adds new <see cref="ResourcePoolUsers"/> to the <see cref="ResourcePoolDialogModel"/></summary>
        /// <param name="localInitialization">If <b>true</b>, the added object is created locally; if <b>false</b>, the initialization is spread to the server</param>
        /// <returns>The created <see cref="ResourcePoolDialogResourcePoolUserViewModel"/></returns>
        public ResourcePoolDialogResourcePoolUserViewModel CreateItemInResourcePoolUsers(bool localInitialization)
        {
            ResourcePoolDialogResourcePoolUserViewModel createdResourcePoolDialogResourcePoolUserViewModel;

            // A local item is built here and initialized with this dialog's EntityId; otherwise
            // InitViewModel creates it. Either way it is added through the Add(this, ...)
            // overload.
            if (localInitialization)
            {
                createdResourcePoolDialogResourcePoolUserViewModel = new ResourcePoolDialogResourcePoolUserViewModel();
                createdResourcePoolDialogResourcePoolUserViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdResourcePoolDialogResourcePoolUserViewModel = this.InitViewModel<ResourcePoolDialogResourcePoolUserViewModel>(0);
            }

            _resourcePoolUsers.Add(this, createdResourcePoolDialogResourcePoolUserViewModel);

            return createdResourcePoolDialogResourcePoolUserViewModel;
        }

        /// <summary>Removes <paramref name="item"/> from the <see cref="ResourcePoolDialogModel"/></summary>
        /// <param name="item">The <see cref="ResourcePoolDialogResourcePoolUserViewModel"/> to remove</param>
        public void RemoveItemFromResourcePoolUsers(ResourcePoolDialogResourcePoolUserViewModel item)
        {
            _resourcePoolUsers.Remove(item);
        }
        #endregion ResourcePoolUsers

        #region child collections
        /// <summary>
        /// Appends both child lists to the base result, so every caller of GetChildren also reaches
        /// each pool user and each hourly rate.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.AddRange(_resourcePoolUsers.Cast<ViewModel>());

            result.AddRange(_hourlyRates);

            // Do not forget to add the child view models of collections to the result!

            return result;
        }

        /// <summary>
        /// Routes a child into the matching backing list by property name, and hands unknown names
        /// to the base. The parent link is set afterwards in all three branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ResourcePoolUsers")
            {
                // This cast throws InvalidCastException if a child that is not a pool user arrives
                // under this name.
                _resourcePoolUsers.Add((ResourcePoolDialogResourcePoolUserViewModel)childViewModel);
            }
            else if (propertyName == "HourlyRates")
            {
                _hourlyRates.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion child collections


        public ResourcePoolDialogResourcePoolUserViewModel SelectedResourcePooluser
        {
            get { return _selectedResourcePooluser; }
            set
            {
                // Compares by reference, so assigning an equal but distinct object still counts as
                // a change.
                if (!ReferenceEquals(_selectedResourcePooluser, value))
                {
                    _selectedResourcePooluser = value;
                    FirePropertyChanged("SelectedResourcePooluser", false);
                }
            }
        }

        private void ValidateSelectedResourcePooluser()
        {
            string result = null;

            SetValidationError("SelectedResourcePooluser", result);
        }

        /// <summary>
        /// Reads base.IsValid, which bypasses the IsValid override below and so skips propagation.
        /// It is true only when this dialog is valid and each pool user's SelfAndChildrenAreValid
        /// holds; an empty user list passes, and hourly rates are not checked here.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!base.IsValid)
                {
                    return false;
                }

                return ResourcePoolUsers.All(user => user.SelfAndChildrenAreValid);
            }
        }
        /// <summary>
        /// Every read first calls PropagateDialogValidation and only then returns the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }


        #region IsReadOnly

        private void ValidateIsReadOnly()
        {
            string result = null;

            SetValidationError("IsReadOnly", result);
        }

        #endregion IsReadOnly

        #region ResourcePoolUsers

        private void ValidateResourcePoolUsers()
        {
            string result = null;

            SetValidationError("ResourcePoolUsers", result);
        }

        // ReSharper disable once UnusedMember.Global
        internal void AddResourcePoolUser(ResourcePoolDialogResourcePoolUserViewModel resourcePoolUser)
        {
            // Does nothing when the user is already listed. Otherwise it reparents the user to
            // this dialog if needed and appends it with the plain Add, not the Add(this, ...)
            // overload used by CreateItemInResourcePoolUsers.
            if (!ResourcePoolUsers.Contains(resourcePoolUser))
            {
                if (!ReferenceEquals(resourcePoolUser.ParentViewModel, this))
                {
                    resourcePoolUser.SetParentViewModel(this);
                }
                _resourcePoolUsers.Add(resourcePoolUser);
            }
        }
        #endregion ResourcePoolUsers

        #region HourlyRates

        public ReadOnlyObservableCollection<ViewModel> HourlyRates
        {
            get;
            private set;
        }

        private void ValidateHourlyRates()
        {
            string result = null;

            SetValidationError("HourlyRates", result);
        }

        /// <summary>
        /// Goes through AddChild, so the rate lands in the backing list and gets this dialog as its
        /// parent.
        /// </summary>
        public void AddHourlyRate(ViewModel childViewModel)
        {
            AddChild(childViewModel, "HourlyRates");
        }

        public void RemoveHourlyRate(ViewModel childViewModel)
        {
            // Removal is delegated to HourlyRateService along with the backing list, unlike users,
            // which are removed from their list directly.
            HourlyRateService.RemoveHourlyRate(this, _hourlyRates, childViewModel);
        }

        public string ParentOrganizationCurrencyUnit
        {
            get
            {
                return _parentOrganizationCurrencyUnit;
            }
            // Set during CopyFromViewData. Changing it later does not touch the
            // ProjectCurrencyUnit of rates already loaded, since only the load loop copies it to
            // them.
            internal set
            {
                if (_parentOrganizationCurrencyUnit != value)
                {
                    _parentOrganizationCurrencyUnit = value;
                    FirePropertyChanged("ParentOrganizationCurrencyUnit");
                }
            }
        }

        public EntityId ParentOrganizationId
        {
            get
            {
                return _parentOrganizationId;
            }
            internal set
            {
                EntityId oldId = _parentOrganizationId;
                // The value is stored before the comparison, so a new version of the same id is
                // kept even though no notification fires.
                _parentOrganizationId = value;
                // Notifies when the id goes from null to a value, or when it changes in a way
                // EqualsIgnoreVersion does not treat as equal; a change from null to null stays
                // silent.
                if ((oldId == null && _parentOrganizationId != null) || (oldId != null && !oldId.EqualsIgnoreVersion(_parentOrganizationId)))
                {
                    FirePropertyChanged("ParentOrganizationId");
                }
            }
        }

        private void ValidateParentOrganizationCurrencyUnit()
        {
            string result = null;

            SetValidationError("ParentOrganizationCurrencyUnit", result);
        }

        private void ValidateParentOrganizationId()
        {
            string result = null;

            SetValidationError("ParentOrganizationId", result);
        }

        private HourlyRateViewModel _selectedHourlyRate;
        public HourlyRateViewModel SelectedHourlyRate
        {
            get { return _selectedHourlyRate; }
            set
            {
                if (!ReferenceEquals(_selectedHourlyRate, value))
                {
                    _selectedHourlyRate = value;
                    FirePropertyChanged("SelectedHourlyRate");
                }
            }
        }

        public bool IsProjectScope => false;

        private void ValidateSelectedHourlyRate()
        {
            string result = null;

            SetValidationError("SelectedHourlyRate", result);
        }

        private void ValidateHourlyRatesAreValid()
        {
            string result = null;

            if (!HourlyRatesAreValid)
            {
                // Looked up through LocalizationManager with explicit flags, unlike ValidateName,
                // which uses LocalizationService.Localize.
                result = LocalizationManager.Instance.LocalizeString("Hourly_Rates_Invalid_Message", true, false, false);
            }

            SetValidationError("HourlyRatesAreValid", result);
        }
        #endregion HourlyRates
    }
}
