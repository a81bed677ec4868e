/*
 * Drives a dialog that shows a list of entity names, with a title key, a selection mode defaulting
 * to Multiple and a localized title resolved on each read. The names live in a private
 * ViewModelCollection and are exposed read-only through a wrapper built once in the constructor,
 * so callers change the list only via CreateItemInEntityNames and RemoveItemFromEntityNames. Data
 * copies move the title key and the name collection to and from SelectEntityNamesDialogData. Each
 * name is a child view model, returned by GetChildren and attached in AddChild.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectEntityNamesDialogData))]
    public class SelectEntityNamesDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Single backing list for EntityNames; readonly so the wrapper made in the constructor
        /// always reflects this instance.
        /// </summary>
        private readonly ViewModelCollection<EntityNameViewModel> _entityNames = new ViewModelCollection<EntityNameViewModel>();
        private DialogSelectionMode _selectionMode = DialogSelectionMode.Multiple;
        private string _dialogTitleLocalizationKey;

        public DialogSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                // An unchanged mode returns early; a change raises a notification without running
                // Validate.
                if(value == _selectionMode)
                {
                    return;
                }
                _selectionMode = value;
                FirePropertyChanged(nameof(SelectionMode));
            }
        }

        public string DialogTitleLocalizationKey
        {
            get => _dialogTitleLocalizationKey;
            set
            {
                // Ordinal comparison; a change validates before notifying. LocalizedDialogTitle
                // reads this key but gets no notification of its own here.
                if(_dialogTitleLocalizationKey != value)
                {
                    _dialogTitleLocalizationKey = value;
                    Validate();
                    FirePropertyChanged(nameof( DialogTitleLocalizationKey));
                }
            }
        }


        public SelectEntityNamesDialogModel()
        {
            // ReadOnlyObservableCollection wraps the list rather than copying it, so later adds
            // and removes show through and raise collection events.
            EntityNames = new ReadOnlyObservableCollection<EntityNameViewModel>(_entityNames);
        }

        protected override void Validate()
        {
            ValidateDialogTitleLocalizationKey();
            ValidateEntityNames();
            ValidateSelectionMode();
        }

        private void ValidateDialogTitleLocalizationKey()
        {
            string validationError = null;

            SetValidationError(nameof(DialogTitleLocalizationKey), validationError);
        }

        private void ValidateEntityNames()
        {
            string validationError = null;

            SetValidationError(nameof(EntityNames), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            // Appends every entity name, in list order, after the children the base class reports.
            result.AddRange(_entityNames.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(string.Equals(propertyName, nameof(EntityNames)))
            {
                // Uses the single-argument Add, unlike CreateItemInEntityNames; the parent link is
                // set below.
                _entityNames.Add((EntityNameViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Parent nach allen Modifikationen setzen, damit die Hierarchie
            // auch stimmt, wenn z.B. ein ValueChanged-Event wiederum eine
            // weitere Hierarchieaenderung triggert
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectEntityNamesDialogData data
                = (SelectEntityNamesDialogData) viewData;

            // SelectionMode is not read from the data, so it keeps whatever value it has locally.
            DialogTitleLocalizationKey = data.DialogTitleLocalizationKey;
            // The collection helper receives this as owner while rebuilding the names from the
            // data's list.
            _entityNames.CopyFromViewDataCollection<EntityNameViewData>(
                this
                , data.EntityNames);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            SelectEntityNamesDialogData data = (SelectEntityNamesDialogData)viewData;

            data.DialogTitleLocalizationKey = DialogTitleLocalizationKey;
            // Builds a data collection from the current names; as with loading, SelectionMode is
            // not written.
            data.EntityNames = _entityNames.GetViewDataCollection<EntityNameViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }
        public ReadOnlyObservableCollection<EntityNameViewModel> EntityNames
        {
            get;
            private set;
        }


        public EntityNameViewModel CreateItemInEntityNames(bool localInitialization)
        {
            EntityNameViewModel item;

            // True builds the item here and initializes it with this view model's EntityId and
            // this as parent; false leaves creation to ViewModelService.InitViewModel.
            if(localInitialization)
            {
                item = new EntityNameViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EntityNameViewModel>(this);
            }

            // Added with this as owner, and the new item is returned so the caller can fill it in.
            _entityNames.Add(this, item);
            return item;
        }

        public void RemoveItemFromEntityNames(EntityNameViewModel item)
        {
            _entityNames.Remove(item);
        }


        /// <summary>
        /// Looked up from the key on every read, so a key change shows on the next read.
        /// </summary>
        public string LocalizedDialogTitle => LocalizationManager.Instance.LocalizeString(_dialogTitleLocalizationKey);

        private void ValidateSelectionMode()
        {
            string validationError = null;

            SetValidationError(nameof(SelectionMode), validationError);
        }
    }
}
