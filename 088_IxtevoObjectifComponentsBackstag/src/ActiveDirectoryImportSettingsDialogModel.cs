/*
 * Manages the list of Active Directory property mappings shown in the import settings dialog, each
 * item being an ActiveDirectoryImportPropertyMappingViewModel. The private _propertyMappings
 * collection is the only storage. Outside code reads it through the read-only PropertyMappings
 * wrapper and changes it with CreateItemInPropertyMappings and RemoveItemFromPropertyMappings.
 * CopyFromViewData and CopyToViewData move data between the collection and
 * ActiveDirectoryImportSettingsDialogData.PropertyMappings, while GetChildren and AddChild tie the
 * items into the view model tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ActiveDirectoryImportSettingsDialogData))]
    public partial class ActiveDirectoryImportSettingsDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
    protected override void Validate()
    {
        ValidatePropertyMappings();
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        ActiveDirectoryImportSettingsDialogData dialogData = (ActiveDirectoryImportSettingsDialogData)viewData;
        // Loading is handed to the collection, with this dialog passed in alongside the source
        // list.
        _propertyMappings.CopyFromViewDataCollection<ActiveDirectoryImportPropertyMappingViewData>(this, dialogData.PropertyMappings);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        ActiveDirectoryImportSettingsDialogData dialogData = (ActiveDirectoryImportSettingsDialogData)viewData;
        // The dialog data's list is replaced as a whole by one built from the current items,
        // rather than edited in place.
        dialogData.PropertyMappings = _propertyMappings.GetViewDataCollection<ActiveDirectoryImportPropertyMappingViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }

    private readonly ViewModelCollection<ActiveDirectoryImportPropertyMappingViewModel> _propertyMappings = new ViewModelCollection<ActiveDirectoryImportPropertyMappingViewModel>();

    public ActiveDirectoryImportSettingsDialogModel()
    {
        // The wrapper is a live read-only view over _propertyMappings, so later adds and removes
        // show up through PropertyMappings without reassigning it.
        PropertyMappings =
            new ReadOnlyObservableCollection<ActiveDirectoryImportPropertyMappingViewModel>(_propertyMappings);
    }
    public ReadOnlyObservableCollection<ActiveDirectoryImportPropertyMappingViewModel> PropertyMappings
    {
        get;
        private set;
    }

    public ActiveDirectoryImportPropertyMappingViewModel CreateItemInPropertyMappings(bool localInitialization)
    {
        ActiveDirectoryImportPropertyMappingViewModel model;

        // True builds the item here and calls InitNew with this dialog's EntityId and the dialog
        // itself. False leaves construction to ViewModelService. In both cases the item is added
        // to the list before it is returned.
        if (localInitialization)
        {
            model = new ActiveDirectoryImportPropertyMappingViewModel();
            model.InitNew(EntityId, this);
        }
        else
        {
            model = ViewModelService.InitViewModel<ActiveDirectoryImportPropertyMappingViewModel>(this, 0, null);
        }
        _propertyMappings.Add(this, model);
        return model;
    }

    public void RemoveItemFromPropertyMappings(ActiveDirectoryImportPropertyMappingViewModel item)
    {
        _propertyMappings.Remove(item);
    }

    private void ValidatePropertyMappings()
    {
        string error = null;
        SetValidationError("PropertyMappings", error);
    }

    protected override List<ViewModel> GetChildren()
    {
        var result = base.GetChildren();
        result.AddRange(_propertyMappings.Cast<ViewModel>());
        return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        switch (propertyName)
        {
            case "PropertyMappings":
                    // A child arriving under "PropertyMappings" goes into the item list; any other
                    // property name is left to the base class.
                    _propertyMappings.Add((ActiveDirectoryImportPropertyMappingViewModel)childViewModel);
                    break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }
        // This runs after both branches, so every child added this way gets this dialog as its
        // parent.
        childViewModel.SetParentViewModel(this);
    }
    
    }
}
