/*
 * View model behind the activity browser, built from ActivityBrowserViewData. Child view models
 * registered under AdditionalChildren are kept in a private collection, exposed read-only, merged
 * into GetChildren and wrapped by the SubElements composite list. CopyFromViewData sets
 * EntityIdToPreload and refills those children, and GetObservedEntityIds reports both the own and
 * the preload entity id. Sort criteria and preload id raise PropertyChanged only when they
 * actually change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels
{
  [ViewModel(typeof(ActivityBrowserViewData))]
  public class ActivityBrowserViewModel : ViewModel
  {
    public ObservableCompositeList SubElements => _subElements;

    public string Name
    {
      get
      {
        // A localized value beginning with "@" is returned as an empty string.
        string localize = LocalizationService.Localize(GetType().FullName);
        return localize.StartsWith("@") ? string.Empty : localize;
      }
    }

    private ObservableCompositeList _subElements;
    private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ActivitiesByDisplayNumber;
    private EntityId _entityIdToPreload;

    public ActivityBrowserViewModel()
    {
      // Must run before InitSubElements, which adds AdditionalChildren to the composite list;
      // swapping the order would add null.
      AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
      InitSubElements();
    }

    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get
      {
        return _subElementsSortCriteria;
      }
      set
      {
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;
          FirePropertyChanged("SubElementsSortCriteria");
        }
      }
    }

    private void InitSubElements()
    {
      ObservableCompositeList list = new ObservableCompositeList();
      list.AddList(AdditionalChildren);

      _subElements = list;
    }

    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // The additional children are appended so that base logic walking GetChildren also reaches
      // them.
      children.AddRange(_additionalChildren.Cast<ViewModel>());

      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Only children for AdditionalChildren go to the private collection; all others are handled
      // by the base class, yet every child gets this model as parent.
      if (propertyName == nameof(AdditionalChildren))
      {
        _additionalChildren.Add(childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var activityBrowserViewData = (ActivityBrowserViewData)viewData;

      EntityIdToPreload = activityBrowserViewData.EntityIdToPreload;

      // Passes this as owner so rebuilt children belong to this browser.
      _additionalChildren.CopyFromViewDataCollection(this, activityBrowserViewData.AdditionalChildren);
    }

    /// <inheritdoc />
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields zero, one or two ids depending on which are set.
      if (EntityId != null)
      {
        yield return EntityId;
      }

      if (EntityIdToPreload != null)
      {
        yield return EntityIdToPreload;
      }
    }

    /// <inheritdoc />
    public override bool RefreshViewOnManualChildRefresh => true;

    /// <summary>
    /// View model of the currently displayed child
    /// </summary>
    public ViewModel DisplayedChildViewModel { get; set; }

    public EntityId EntityIdToPreload
    {
      get { return _entityIdToPreload; }
      internal set
      {
        EntityId oldValue = _entityIdToPreload;
        _entityIdToPreload = value;
        // Compares ignoring version, so an id that differs only in version raises no notification;
        // null to non-null always notifies.
        if ((oldValue == null && _entityIdToPreload != null)
         || (oldValue != null && !oldValue.EqualsIgnoreVersion(_entityIdToPreload)))
        {
          FirePropertyChanged(nameof(EntityIdToPreload));
        }
      }
    }
  }
}
