/*
 * Holds the available extensions of one element as a collection of
 * ElementAvailableExtensionViewModel children. CopyFromViewData fills the collection from the view
 * data, and GetChildren and AddChild expose and accept those children for the framework. The
 * public read-only AvailableExtensions view reflects every change to the private collection.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[RiaFramework.RiaViewModel.ViewModel(typeof(CoreViewDatas.ElementWithExtensionsViewData))]
public partial class ElementWithExtensionsViewModel : RiaFramework.RiaViewModel.ViewModel
{
    private readonly RiaFramework.RiaViewModel.ViewModelCollection<ElementAvailableExtensionViewModel>
        _availableExtensions = new();

    public ReadOnlyObservableCollection<ElementAvailableExtensionViewModel> AvailableExtensions { get; }

    /// <summary>
    /// With localInitialization true, the child is built here and InitNew gets this model's
    /// EntityId and this model as parent; otherwise InitViewModel creates it. Both paths add it
    /// through Add(this, item).
    /// </summary>
    public ElementAvailableExtensionViewModel CreateItemInAvailableExtensions(bool localInitialization)
    {
        ElementAvailableExtensionViewModel newInstance;

        if (localInitialization)
        {
            newInstance = new ElementAvailableExtensionViewModel();
            newInstance.InitNew(this.EntityId, this);
        }
        else
        {
            newInstance = this.InitViewModel<ElementAvailableExtensionViewModel>(this);
        }

        this._availableExtensions.Add(this, newInstance);

        return newInstance;
    }

    public void RemoveItemFromAvailableExtensions(ElementAvailableExtensionViewModel item)
    {
        // The result of Remove is discarded, so an absent item is ignored without notice.
        _ = this._availableExtensions.Remove(item);
    }
}


public partial class ElementWithExtensionsViewModel
{
    public ElementWithExtensionsViewModel()
    {
        this.AvailableExtensions =
            new ReadOnlyObservableCollection<ElementAvailableExtensionViewModel>(this._availableExtensions);
    }

    protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
    {
        CoreViewDatas.ElementWithExtensionsViewData viewDataTyped = (CoreViewDatas.ElementWithExtensionsViewData)viewData;

        this._availableExtensions.CopyFromViewDataCollection(this, viewDataTyped.AvailableExtensions);
    }

    protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }
    }
}

public partial class ElementWithExtensionsViewModel
{
    /// <summary>
    /// Appends the extension children after the base children.
    /// </summary>
    protected override List<RiaFramework.RiaViewModel.ViewModel> GetChildren()
    {
        List<RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();

        children.AddRange(this._availableExtensions.Cast<RiaFramework.RiaViewModel.ViewModel>());

        return children;
    }

    /// <summary>
    /// Only the AvailableExtensions name routes the child into the collection; other names go to
    /// the base. Every child then gets this model as its parent.
    /// </summary>
    protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
    {
        switch (propertyName)
        {
            case nameof(this.AvailableExtensions):
                this._availableExtensions.Add((ElementAvailableExtensionViewModel)childViewModel);
                break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }

        childViewModel.SetParentViewModel(this);
    }
}
