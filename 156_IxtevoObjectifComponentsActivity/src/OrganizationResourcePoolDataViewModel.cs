/*
 * Represents one resource pool row that holds resource requests plus extra child rows, with an
 * optional dictionary of extra values read by the string indexer. CopyFromViewData refreshes both
 * collections from an OrganizationResourcePoolDataViewData and then replaces AdditionalValues.
 * AddChild routes a child by property name and sets this object as its parent. GetChildren and
 * GetTreeGridChildRows list the requests first and the extra rows after.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  /// <product>OQT</product>
  [ViewModel(typeof(OrganizationResourcePoolDataViewData))]
  public class OrganizationResourcePoolDataViewModel : ViewModel
  {
    private Dictionary<string, object> _additionalValues;
    private readonly ViewModelCollection<OrganizationResourceRequestDataViewModel> _resourceRequests = new ViewModelCollection<OrganizationResourceRequestDataViewModel>();
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

    /// <product>OQT</product>
    public OrganizationResourcePoolDataViewModel()
    {
      // Built once, so the bound list tracks the backing collection but cannot be changed from
      // outside.
      this.ResourceRequests = new ReadOnlyObservableCollection<OrganizationResourceRequestDataViewModel>(_resourceRequests);
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<OrganizationResourceRequestDataViewModel> ResourceRequests { get; private set; }

    /// <product>OQT</product>
    public Dictionary<string, object> AdditionalValues
    {
      get
      {
        return _additionalValues;
      }
      private set
      {
        // Reference comparison: a different dictionary with the same entries still raises both
        // events, and Item[] makes indexer bindings refresh.
        if (_additionalValues != value)
        {
          _additionalValues = value;
          FirePropertyChanged(nameof(AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <product>OQT</product>
    public object this[string index]
    {
      get
      {

        // Null when no dictionary is set or the key is absent, so a missing key never throws.
        return _additionalValues?.ContainsKey(index) == true
          ? _additionalValues[index]
          : null;
      }
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
    {
      get
      {
        // Returns a fresh wrapper on each call over the same backing rows.
        return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
      }
    }

    /// <product>OQT</product>
    protected override List<ViewModel> GetChildren()
    {
      var retval = base.GetChildren();
      retval.AddRange(_resourceRequests.Cast<ViewModel>());
      retval.AddRange(_additionalChildRows);
      return retval;
    }

    /// <product>OQT</product>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Names other than the two handled here go to the base class; a ResourceRequests child of
      // another type fails at the cast.
      switch(propertyName)
      {
        case "ResourceRequests":
          _resourceRequests.Add((OrganizationResourceRequestDataViewModel)childViewModel);
          break;
        case "AdditionalChildRows":
          _additionalChildRows.Add(childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // The parent is set after any branch, the default one included.
      childViewModel.SetParentViewModel(this);
    }

    /// <product>OQT</product>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Any other ViewData type throws InvalidCastException here.
      var localData = (OrganizationResourcePoolDataViewData)viewData;
      _resourceRequests.CopyFromViewDataCollection<OrganizationResourceRequestDataViewData>(this, localData.ResourceRequests);
      _additionalChildRows.CopyFromViewDataCollection(this, localData.AdditionalChildRows);

      // Replaced only after both collections are copied.
      this.AdditionalValues = localData.AdditionalValues;
    }

    /// <product>OQT</product>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Empty sequence when EntityId is null.
      if(EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <product>OQT</product>
    public List<ViewModel> GetTreeGridChildRows()
    {
      // Same order as GetChildren, but without the base class's children.
      List<ViewModel> viewModels = new List<ViewModel>();
      viewModels.AddRange(_resourceRequests);
      viewModels.AddRange(_additionalChildRows);
      return viewModels;
    }

  }
}
