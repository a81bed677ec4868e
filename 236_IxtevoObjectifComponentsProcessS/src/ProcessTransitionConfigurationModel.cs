/*
 * Holds the editable configuration of one process transition: the catalogs of guard and action
 * types that may be used, and the guards and actions actually attached. Each of the four lists
 * lives in a private ViewModelCollection and is exposed only through a
 * ReadOnlyObservableCollection wrapper, so callers change it through the CreateItemIn and
 * RemoveItemFrom methods. CopyFromViewData fills the catalogs first, then the guards and actions,
 * then lets each action and guard rebuild its type model from those catalogs, and finally marks
 * which action types are in use. GetChildren and AddChild expose the same four lists to the base
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Transactions;
using System.Windows;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// A viewmodel for a state or transition of a process definition.
    /// </summary>
    [ViewModel(typeof(ProcessTransitionConfigurationData))]
    public class ProcessTransitionConfigurationModel : ValidatingViewModel
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessTransitionConfigurationModel"/> class.
        /// </summary>
        public ProcessTransitionConfigurationModel()
        {
            // The wrappers are built once over the private collections, so later adds and removes
            // on those collections show through the same wrapper instances that views bind to.
            GuardTypes = new ReadOnlyObservableCollection<ProcessConfigurationTypeModel>(_guardTypes);
            ActionTypes = new ReadOnlyObservableCollection<ProcessConfigurationTypeModel>(_actionTypes);
            Actions = new ReadOnlyObservableCollection<ProcessActionViewModel>(_actions);
            Guards = new ReadOnlyObservableCollection<ProcessGuardViewModel>(_guards);
        }

        /// <summary>
        /// Raises only the Actions notification; the collection itself is not touched.
        /// </summary>
        public void RefreshActions()
        {
            FirePropertyChanged("Actions");
        }

        /// <summary>
        /// Flags each action type as used when at least one attached action has the same
        /// FullTypeName. For example, with types A and B and two actions of type A, A is flagged
        /// used and B unused. It reads Actions, so it must run after the actions are copied in.
        /// </summary>
        private void InitActionTypes()
        {
            foreach (ProcessConfigurationTypeModel actionType in ActionTypes)
            {
                actionType.SetIsUsed(
                    Actions.Any(
                        cur =>
                            cur.FullTypeName == actionType.FullTypeName));
            }
        }
        #endregion

        #region Public Properties

        #region AreActionsAndGuardsLoaded
        private bool _areActionsAndGuardsLoaded;

        /// <summary>
        /// Whether the transition actions/guards have been loaded from the model
        /// </summary>
        public bool AreActionsAndGuardsLoaded
        {
            get
            {
                return _areActionsAndGuardsLoaded;
            }

            set
            {
                if (_areActionsAndGuardsLoaded != value)
                {
                    _areActionsAndGuardsLoaded = value;
                    Validate();
                    FirePropertyChanged("AreActionsAndGuardsLoaded");
                }
            }
        }

        private void ValidateAreActionsAndGuardsLoaded()
        {
            string validationMessage = null;
            SetValidationError("AreActionsAndGuardsLoaded", validationMessage);
        }
        #endregion

        #region IsLoadingConfigurationTypes

        private bool _isLoadingConfigurationTypes;

        /// <summary>
        /// Unlike the other properties, its setter notifies without running Validate.
        /// </summary>
        public bool IsLoadingConfigurationTypes
        {
            get
            {
                return _isLoadingConfigurationTypes;
            }

            set
            {
                if (_isLoadingConfigurationTypes != value)
                {
                    _isLoadingConfigurationTypes = value;
                    FirePropertyChanged("IsLoadingConfigurationTypes");
                }
            }
        }

        private void ValidateIsLoadingConfigurationTypes()
        {
            string validationMessage = null;
            SetValidationError("IsLoadingConfigurationTypes", validationMessage);
        }

        #endregion

        #region GuardTypes

        private readonly ViewModelCollection<ProcessConfigurationTypeModel> _guardTypes = new ViewModelCollection<ProcessConfigurationTypeModel>();

        public ReadOnlyObservableCollection<ProcessConfigurationTypeModel> GuardTypes { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and initialized with this model's
        /// EntityId and with this model as parent; otherwise ViewModelService creates it. Either
        /// way it is appended to the private list and returned, and it appears in GuardTypes
        /// through the wrapper.
        /// </summary>
        public ProcessConfigurationTypeModel CreateItemInGuardTypes(bool localInitialization)
        {
            ProcessConfigurationTypeModel newItem;
            if (localInitialization)
            {
                newItem = new ProcessConfigurationTypeModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProcessConfigurationTypeModel>(this);
            }
            _guardTypes.Add(this, newItem);


            return newItem;
        }

        public void RemoveItemFromGuardTypes(ProcessConfigurationTypeModel item)
        {
            _guardTypes.Remove(item);
        }

        private void ValidateGuardTypes()
        {
            string validationMessage = null;
            SetValidationError("GuardTypes", validationMessage);
        }

        #endregion

        #region ActionTypes

        private readonly ViewModelCollection<ProcessConfigurationTypeModel> _actionTypes = new ViewModelCollection<ProcessConfigurationTypeModel>();

        public ReadOnlyObservableCollection<ProcessConfigurationTypeModel> ActionTypes { get; private set; }

        /// <summary>
        /// Same two creation paths as CreateItemInGuardTypes, adding to the action-type catalog
        /// that LoadActionType and TransitionActionTypes read.
        /// </summary>
        public ProcessConfigurationTypeModel CreateItemInActionTypes(bool localInitialization)
        {
            ProcessConfigurationTypeModel newItem;
            if (localInitialization)
            {
                newItem = new ProcessConfigurationTypeModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProcessConfigurationTypeModel>(this);
            }
            _actionTypes.Add(this, newItem);


            return newItem;
        }

        public void RemoveItemFromActionTypes(ProcessConfigurationTypeModel item)
        {
            _actionTypes.Remove(item);
        }

        private void ValidateActionTypes()
        {
            string validationMessage = null;
            SetValidationError("ActionTypes", validationMessage);
        }

        #endregion

        #region Actions

        private readonly ViewModelCollection<ProcessActionViewModel> _actions = new ViewModelCollection<ProcessActionViewModel>();

        public ReadOnlyObservableCollection<ProcessActionViewModel> Actions { get; private set; }

        /// <summary>
        /// Adding an action does not update the used flags of the action types; this class sets
        /// those only through InitActionTypes during CopyFromViewData.
        /// </summary>
        public ProcessActionViewModel CreateItemInActions(bool localInitialization)
        {
            ProcessActionViewModel newItem;
            if (localInitialization)
            {
                newItem = new ProcessActionViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProcessActionViewModel>(this);
            }
            _actions.Add(this, newItem);


            return newItem;
        }

        /// <summary>
        /// Removal likewise leaves the used flags as they are; this class recomputes them only in
        /// CopyFromViewData.
        /// </summary>
        public void RemoveItemFromActions(ProcessActionViewModel item)
        {
            _actions.Remove(item);
        }

        private void ValidateActions()
        {
            string validationMessage = null;
            SetValidationError("Actions", validationMessage);
        }

        #endregion

        #region Guards

        private readonly ViewModelCollection<ProcessGuardViewModel> _guards = new ViewModelCollection<ProcessGuardViewModel>();

        public ReadOnlyObservableCollection<ProcessGuardViewModel> Guards { get; private set; }

        /// <summary>
        /// Same two creation paths as the other CreateItemIn methods, appending the new guard to
        /// the private guard list.
        /// </summary>
        public ProcessGuardViewModel CreateItemInGuards(bool localInitialization)
        {
            ProcessGuardViewModel newItem;
            if (localInitialization)
            {
                newItem = new ProcessGuardViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProcessGuardViewModel>(this);
            }
            _guards.Add(this, newItem);


            return newItem;
        }

        public void RemoveItemFromGuards(ProcessGuardViewModel item)
        {
            _guards.Remove(item);
        }

        private void ValidateGuards()
        {
            string validationMessage = null;
            SetValidationError("Guards", validationMessage);
        }

        #endregion

        /// <summary>
        /// Builds a new collection on every read, so it reflects ActionTypes only when it is read
        /// again; CopyFromViewData raises its notification for that reason. A type is kept when its
        /// SupportedInvokeTypes is null or empty, meaning no restriction, or when it lists
        /// TransitionAction; a type that lists only other invoke types is left out.
        /// </summary>
        public ObservableCollection<ProcessConfigurationTypeModel> TransitionActionTypes
        {
            get { return new ObservableCollection<ProcessConfigurationTypeModel>(
                ActionTypes.Where(
                    at => 
                        at.SupportedInvokeTypes == null || 
                        !at.SupportedInvokeTypes.Any() || 
                        at.SupportedInvokeTypes.Contains(Objectif.Components.EntityComponent.EntityEnums.InvokeType.TransitionAction))); }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs every per-property validator, including IsLoadingConfigurationTypes even though its
        /// own setter skips validation.
        /// </summary>
        protected override void Validate()
        {
            ValidateAreActionsAndGuardsLoaded();
            ValidateGuardTypes();
            ValidateActionTypes();
            ValidateActions();
            ValidateGuards();
            ValidateIsLoadingConfigurationTypes();
        }

        /// <summary>
        /// Extends the base list with the four private lists, in the order guard types, action
        /// types, actions, guards.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_guardTypes.Cast<ViewModel>());
            children.AddRange(_actionTypes.Cast<ViewModel>());
            children.AddRange(_actions.Cast<ViewModel>());
            children.AddRange(_guards.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Routes the child by the name of the property it belongs to; the names must match
        /// exactly, and any other name goes to the base class. SetParentViewModel runs for every
        /// child, including those the base handles.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GuardTypes")
            {
                _guardTypes.Add((ProcessConfigurationTypeModel)childViewModel);
            }

            else if (propertyName == "ActionTypes")
            {
                _actionTypes.Add((ProcessConfigurationTypeModel)childViewModel);
            }

            else if (propertyName == "Actions")
            {
                _actions.Add((ProcessActionViewModel)childViewModel);
            }

            else if (propertyName == "Guards")
            {
                _guards.Add((ProcessGuardViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Copy methods

        /// <summary>
        /// Order matters: the type catalogs are filled before the actions and guards, because
        /// LoadActionType and LoadGuardType search this model's ActionTypes and GuardTypes.
        /// InitActionTypes runs last because it needs both the catalog and the actions.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProcessTransitionConfigurationData)viewData;

            AreActionsAndGuardsLoaded = data.AreActionsAndGuardsLoaded;

            _guardTypes.CopyFromViewDataCollection(this, data.GuardTypes);
            _actionTypes.CopyFromViewDataCollection(this, data.ActionTypes);
            _actions.CopyFromViewDataCollection(this, data.Actions);
            _guards.CopyFromViewDataCollection(this, data.Guards);

            foreach (ProcessActionViewModel processAction in Actions)
            {
                processAction.LoadActionType();
            }

            foreach (ProcessGuardViewModel processGuardViewModel in Guards)
            {
                processGuardViewModel.LoadGuardType();
            }

            InitActionTypes();
            // TransitionActionTypes has no backing field, so this notification is what makes bound
            // views read the freshly copied catalog.
            FirePropertyChanged("TransitionActionTypes");
        }

        /// <summary>
        /// Writes back only the actions, the guards and the loaded flag; the type catalogs are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProcessTransitionConfigurationData)viewData;

            data.Actions = _actions.GetViewDataCollection<ProcessActionViewData>();
            data.Guards = _guards.GetViewDataCollection<ProcessGuardViewData>();

            data.AreActionsAndGuardsLoaded = AreActionsAndGuardsLoaded;
        }

        /// <summary>
        /// Yields this model's EntityId when it is set, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
    }
}
