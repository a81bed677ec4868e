/*
 * Holds a list of elements, each an ElementWithExtensionsViewModel with its own extension
 * children, so it forms the top of a three-level tree. CopyFromViewData fills the list from
 * ElementsWithExtensionsViewData, and GetChildren and AddChild expose and accept the elements for
 * the framework. ElementsWithExtensions is a read-only view of the private collection.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[RiaFramework.RiaViewModel.ViewModel(typeof(CoreViewDatas.ElementsWithExtensionsViewData))]
public partial class ElementsWithExtensionsViewModel : RiaFramework.RiaViewModel.ViewModel
{
    private readonly RiaFramework.RiaViewModel.ViewModelCollection<ElementWithExtensionsViewModel>
        _elementsWithExtensions = new();

    public ReadOnlyObservableCollection<ElementWithExtensionsViewModel> ElementsWithExtensions { get; }

    /// <summary>
    /// A local item is constructed and given this model's EntityId and this model as parent through
    /// InitNew; otherwise InitViewModel creates it. Either way, Add(this, item) stores it.
    /// </summary>
    public ElementWithExtensionsViewModel CreateItemInElementsWithExtensions(bool localInitialization)
    {
        ElementWithExtensionsViewModel newInstance;

        if (localInitialization)
        {
            newInstance = new ElementWithExtensionsViewModel();
            newInstance.InitNew(this.EntityId, this);
        }
        else
        {
            newInstance = this.InitViewModel<ElementWithExtensionsViewModel>(this);
        }

        this._elementsWithExtensions.Add(this, newInstance);

        return newInstance;
    }

    public void RemoveItemFromElementsWithExtensions(ElementWithExtensionsViewModel item)
    {
        // Remove's result is discarded, so removing an element that is not present is silent.
        _ = this._elementsWithExtensions.Remove(item);
    }
}


public partial class ElementsWithExtensionsViewModel
{
    public ElementsWithExtensionsViewModel()
    {
        this.ElementsWithExtensions =
            new ReadOnlyObservableCollection<ElementWithExtensionsViewModel>(this._elementsWithExtensions);
    }

    protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
    {
        CoreViewDatas.ElementsWithExtensionsViewData viewDataTyped = (CoreViewDatas.ElementsWithExtensionsViewData)viewData;

        this._elementsWithExtensions.CopyFromViewDataCollection(this, viewDataTyped.ElementsWithExtensions);
    }

    protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }
    }
}

public partial class ElementsWithExtensionsViewModel
{
    /// <summary>
    /// Appends the element children after those returned by the base.
    /// </summary>
    protected override List<RiaFramework.RiaViewModel.ViewModel> GetChildren()
    {
        List<RiaFramework.RiaViewModel.ViewModel> children = base.GetChildren();

        children.AddRange(this._elementsWithExtensions.Cast<RiaFramework.RiaViewModel.ViewModel>());

        return children;
    }

    /// <summary>
    /// Only the ElementsWithExtensions name routes the child into the list; any other name goes to
    /// the base. The parent is set on every child afterwards.
    /// </summary>
    protected override void AddChild(RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
    {
        switch (propertyName)
        {
            case nameof(this.ElementsWithExtensions):
                this._elementsWithExtensions.Add((ElementWithExtensionsViewModel)childViewModel);
                break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }

        childViewModel.SetParentViewModel(this);
    }
}
