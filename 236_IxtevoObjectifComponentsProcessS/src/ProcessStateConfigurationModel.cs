/*
 * View model for one process state's configuration, holding a list of available action types and a
 * list of configured actions. Both lists live in private ViewModelCollections and are exposed as
 * read-only wrappers, so they only change through the Create/Remove methods, AddChild or
 * CopyFromViewData. CopyFromViewData fills both lists, has every action load its action type, then
 * flags each action type as used or unused by matching FullTypeName against the actions. The
 * entry, state and exit lists are rebuilt on every read, so bindings only see changes after the
 * matching Refresh method or change notification fires. CopyToViewData writes back only the
 * actions and AreActionsLoaded; action types are never sent back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateConfigurationData))]
	public class ProcessStateConfigurationModel : ValidatingViewModel
	{
	    /// <summary>
	    /// Backing fields for AreActionsLoaded and IsLoadingConfigurationTypes; only the first
	    /// setter re-runs validation.
	    /// </summary>
	    private bool _areActionsLoaded;
        private bool _isLoadingConfigurationTypes;

        public bool AreActionsLoaded
        {
            get { return _areActionsLoaded; }
            set
            {
                // Returning early on an unchanged value skips both re-validation and a redundant
                // change notification.
                if (_areActionsLoaded == value) return;
                _areActionsLoaded = value;
                // Validate runs before the notification, so validation state is already current
                // when listeners react to the change.
                Validate();
                FirePropertyChanged("AreActionsLoaded");
            }
        }

        private readonly ViewModelCollection<ProcessConfigurationTypeModel> _actionTypes = new ViewModelCollection<ProcessConfigurationTypeModel>();
        private readonly ViewModelCollection<ProcessActionViewModel> _actions = new ViewModelCollection<ProcessActionViewModel>();

        public ProcessStateConfigurationModel()
        {
            // ReadOnlyObservableCollection forwards change events from the wrapped collection, so
            // bindings see adds and removes while outside code cannot modify the lists directly.
            ActionTypes = new ReadOnlyObservableCollection<ProcessConfigurationTypeModel>(_actionTypes);
            Actions = new ReadOnlyObservableCollection<ProcessActionViewModel>(_actions);
        }      

        public ReadOnlyObservableCollection<ProcessConfigurationTypeModel> ActionTypes { get; private set; }

        public ReadOnlyObservableCollection<ProcessActionViewModel> Actions { get; private set; }

        /// <summary>
        /// Creates and adds new ProcessConfigurationTypeModel-instance and adds it to collection ActionTypes.
        /// </summary>
        /// <param name="localInitialization">Defines whether or not new instance is initialized new, i.e. whether it will be created in the content service.</param>
        /// <returns>New instance of ProcessConfigurationTypeModel-class.</returns>
        public ProcessConfigurationTypeModel CreateItemInActionTypes(bool localInitialization)
        {
            ProcessConfigurationTypeModel item;
            // With true, the item is built here and given this model's EntityId and this model
            // through InitNew; with false, ViewModelService creates it, passing this model, 0 and
            // null.
            if (localInitialization)
            {
                item = new ProcessConfigurationTypeModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProcessConfigurationTypeModel>(this, 0, null);
            }
            // The two-argument Add also receives this model; AddChild instead uses the
            // one-argument Add and then sets the parent itself.
            _actionTypes.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromActionTypes(ProcessConfigurationTypeModel item)
        {
            // Removing a type does not recompute the used flags or raise notifications for the
            // entry, state or exit type lists.
            _actionTypes.Remove(item);
        }

        /// <summary>
        /// Creates and adds new ProcessActionViewModel-instance and adds it to collection Actions.
        /// </summary>
        /// <param name="localInitialization">Defines whether or not new instance is initialized new, i.e. whether it will be created in the content service.</param>
        /// <returns>New instance of ProcessActionViewModel-class.</returns>
        public ProcessActionViewModel CreateItemInActions(bool localInitialization)
        {
            ProcessActionViewModel item;
            if (localInitialization)
            {
                item = new ProcessActionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProcessActionViewModel>(this, 0, null);
            }
            _actions.Add(this, item);
            return item;
        }
        
        public void RemoveItemFromActions(ProcessActionViewModel item)
        {
            // The entry, state and exit action lists are not notified here; call the matching
            // Refresh method so bindings pick up the removal.
            _actions.Remove(item);
        }
        
		/// <summary>
		/// Each of the four validators sets a null error for its property, so a validation pass
		/// clears any error stored for those properties.
		/// </summary>
		protected override void Validate()
        {
			ValidateAreActionsLoaded();
            ValidateActionTypes();
            ValidateActions();        
            ValidateIsLoadingConfigurationTypes();
        }

        private void ValidateAreActionsLoaded()
        {
			string validationError = null;
			SetValidationError("AreActionsLoaded", validationError);        
        }       

        /// <summary>
        /// Base children come first, then every action type, then every action, so traversals reach
        /// this model's whole subtree.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_actionTypes.Cast<ViewModel>());
            children.AddRange(_actions.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routing depends on the property name string matching exactly; a child under a different
        /// name goes to the base class. A child of the wrong type for its name makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ActionTypes")
            {
                _actionTypes.Add((ProcessConfigurationTypeModel)childViewModel);
            }
			else if (propertyName == "Actions")
            {
                _actions.Add((ProcessActionViewModel)childViewModel);
            }
			else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set on every route, including children handled by the base class.
            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of any other type.
            var typedViewData = (ProcessStateConfigurationData)viewData;
            // Assigning through the property, not the field, means a changed value triggers
            // Validate and a notification.
            AreActionsLoaded = typedViewData.AreActionsLoaded;
            _actionTypes.CopyFromViewDataCollection(this, typedViewData.ActionTypes);
            _actions.CopyFromViewDataCollection(this, typedViewData.Actions);
            // Each action loads its type only after both collections are copied, and
            // InitActionTypes runs afterwards, so the used-flag comparison sees fully loaded
            // lists.
            foreach (var action in Actions)
            {
                action.LoadActionType();   
            }
            InitActionTypes();
            // The three type lists are computed on each read, so these notifications make bindings
            // fetch them again; the entry, state and exit action lists get no notification here.
            FirePropertyChanged("EntryActionTypes");
            FirePropertyChanged("StateActionTypes");
            FirePropertyChanged("ExitActionTypes");
        }

        private void InitActionTypes()
        {
            foreach (var actionType in ActionTypes)
            {
                // Example: with action types A and B and a single action whose FullTypeName is A,
                // A is flagged used and B unused. Each type scans every action, so the cost is
                // types × actions.
                actionType.SetIsUsed(Actions.Any(cur => cur.FullTypeName == actionType.FullTypeName));
            }
        }


        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ProcessStateConfigurationData)viewData;
			// ActionTypes and IsLoadingConfigurationTypes are not written back; only the actions
			// and the loaded flag go to the view data.
			typedViewData.Actions = _actions.GetViewDataCollection<ProcessActionViewData>();
            typedViewData.AreActionsLoaded = AreActionsLoaded;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A null EntityId gives an empty sequence, so a model without an id observes nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ObservableCollection<ProcessActionViewModel> EntryActions
        {
            // Each read builds a new collection, so editing the returned collection does not touch
            // _actions. An action whose InvokeType is none of the three shown values appears in
            // none of the three lists.
            get { return new ObservableCollection<ProcessActionViewModel>(_actions.Where(a => a.InvokeType == InvokeType.EntryStateAction)); }
        }

        public ObservableCollection<ProcessActionViewModel> StateActions
        {
            get { return new ObservableCollection<ProcessActionViewModel>(_actions.Where(a => a.InvokeType == InvokeType.StateAction)); }
        }

        public ObservableCollection<ProcessActionViewModel> ExitActions
        {
            get { return new ObservableCollection<ProcessActionViewModel>(_actions.Where(a => a.InvokeType == InvokeType.ExitStateAction)); }
        }

        /// <summary>
        /// Call this after adding, removing or changing the InvokeType of an action, because
        /// EntryActions is only recalculated when bindings read it again.
        /// </summary>
        public void RefreshEntryActions()
        {
            FirePropertyChanged("EntryActions");
        }

        public void RefreshStateActions()
        {
            FirePropertyChanged("StateActions");
        }

        public void RefreshExitActions()
        {
            FirePropertyChanged("ExitActions");
        }


        public bool IsLoadingConfigurationTypes
        {
            get { return _isLoadingConfigurationTypes; }
            set
            {
                // Unlike AreActionsLoaded, this setter does not re-run validation.
                if (_isLoadingConfigurationTypes == value) return;
                _isLoadingConfigurationTypes = value;
                FirePropertyChanged("IsLoadingConfigurationTypes");
            }
        }
        
       private void ValidateIsLoadingConfigurationTypes()
       {
                   string validationError = null;
                   SetValidationError("IsLoadingConfigurationTypes", validationError);        
       }
        

        public ObservableCollection<ProcessConfigurationTypeModel> EntryActionTypes
        {
            // A type with null or empty SupportedInvokeTypes appears in all three type lists.
            // Example: a type supporting only StateAction appears in StateActionTypes but not in
            // EntryActionTypes or ExitActionTypes.
            get { return new ObservableCollection<ProcessConfigurationTypeModel>(_actionTypes.Where(at => at.SupportedInvokeTypes == null || !at.SupportedInvokeTypes.Any() || at.SupportedInvokeTypes.Contains(InvokeType.EntryStateAction))); }
        }

        public ObservableCollection<ProcessConfigurationTypeModel> StateActionTypes
        {
            get { return new ObservableCollection<ProcessConfigurationTypeModel>(_actionTypes.Where(at => at.SupportedInvokeTypes == null || !at.SupportedInvokeTypes.Any() || at.SupportedInvokeTypes.Contains(InvokeType.StateAction))); }
        }

        public ObservableCollection<ProcessConfigurationTypeModel> ExitActionTypes
        {
            get { return new ObservableCollection<ProcessConfigurationTypeModel>(_actionTypes.Where(at => at.SupportedInvokeTypes == null || !at.SupportedInvokeTypes.Any() || at.SupportedInvokeTypes.Contains(InvokeType.ExitStateAction))); }
        }

        private void ValidateActionTypes()
        {
            string validationError = null;
            SetValidationError("ActionTypes", validationError);
        }

        private void ValidateActions()
        {
            string validationError = null;
            SetValidationError("Actions", validationError);
        }
    }
}
