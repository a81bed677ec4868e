namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System.Collections.ObjectModel;








  /// <summary>
  /// View model for a context-menu configuration: holds a filter kind and a list of groups. The
  /// groups are exposed read-only so the GUI cannot bypass the Create/Remove methods.
  /// </summary>
  [ViewModel(typeof(ContextMenuConfigurationViewData))]
  public class ContextMenuConfigurationViewModel
    : ViewModel
  {

    /// <summary>
    /// Zugrundeliegende Ansichtsmodelldaten Collection für die Datenbindung.
    /// </summary>
    private readonly ViewModelCollection<ContextMenuConfigurationGroupViewModel> _contextMenuGroups 
      = new ViewModelCollection<ContextMenuConfigurationGroupViewModel>();

    private string _contextMenuFilterKind;

    /// <summary>
    /// Art des Filters für das Kontextmenü.
    /// </summary>
    public string ContextMenuFilterKind
    {
      get
      {
        return _contextMenuFilterKind;
      }

      internal set
      {
        // Notification fires only on an actual change, so repeated copies of the same value from
        // view data raise no events.
        if (_contextMenuFilterKind != value)
        {
          _contextMenuFilterKind = value;
          FirePropertyChanged("ContextMenuFilterKind");
        }
      }
    }

    /// <summary>
    /// Schreibgeschützte Hilfsklasse für das Anbinden einer Ansichtsmodell-Kollektion in die GUI.
    /// </summary>
    public ReadOnlyObservableCollection<ContextMenuConfigurationGroupViewModel> ContextMenuGroups { get; private set; }

    /// <summary>
    /// Erstellt ein neues ContextMenuConfigurationGroupViewModel Objekt 
    /// </summary>
    /// <param name="localInitialization">Die Initialisierung ist "lokal" und wird nicht vom Server angefragt</param>
    /// <returns>Instanz eines ContextMenuConfigurationGroupViewModel</returns>
    public ContextMenuConfigurationGroupViewModel CreateItemInContextMenuGroups(bool localInitialization)
    {
      ContextMenuConfigurationGroupViewModel viewModel;

      // Local items get their id and parent here; otherwise the view model service creates the
      // item with this as parent.
      if (localInitialization)
      {
        viewModel = new ContextMenuConfigurationGroupViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<ContextMenuConfigurationGroupViewModel>(this , 0, null);
      }
      // This overload also passes the owner, unlike the one used in AddChild, where the parent is
      // set separately afterwards.
      _contextMenuGroups.Add(this, viewModel);
      return viewModel;
    }

    /// <summary>
    /// Entfernt ein ContextMenuConfigurationGroupViewModel Objekt 
    /// </summary>
    /// <param name="item">Referenz auf das zu entfernende ContextMenuConfigurationGroupViewModel</param>
    public void RemoveItemFromContextMenuGroups(ContextMenuConfigurationGroupViewModel item)
    {
      _contextMenuGroups.Remove(item);
    }


    /// <summary>
    /// Konstruktor.
    /// </summary>
    public ContextMenuConfigurationViewModel()
    {
      // The read-only wrapper must exist before InitSubElements, which registers it as a source
      // list.
      ContextMenuGroups = new ReadOnlyObservableCollection<ContextMenuConfigurationGroupViewModel>(_contextMenuGroups);
      InitSubElements();
    }

    /// <summary>
    /// Die SubElements-Property muss initialisiert werden.
    /// </summary>
    private void InitSubElements()
    {
      ObservableCompositeList observableCompositeList = new ObservableCompositeList();
      // SubElements follows the group collection live, so it never needs rebuilding when groups
      // are added or removed.
      observableCompositeList.AddList(ContextMenuGroups);
      _subElements = observableCompositeList;
    }

    private ObservableCompositeList _subElements;

    /// <summary>
    /// Alle Objekte die hierarchisch auf unterster Ebene liegen.
    /// </summary>
    public ObservableCompositeList SubElements
    {
      get
      {
          return _subElements;
      }

    }

    /// <summary>
    /// ContextMenuConfiguration implementieren: GetChildren.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> list = base.GetChildren();

      // Groups are reported as children so framework-wide operations over the hierarchy also reach
      // them.
      list.AddRange(_contextMenuGroups);
      
      return list;
    }

    /// <summary>
    /// ContextMenuConfiguration implementieren: AddChild.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The property name is matched as a literal string and must stay equal to the
      // ContextMenuGroups property name.
      if (propertyName == "ContextMenuGroups")
      {
        _contextMenuGroups.Add((ContextMenuConfigurationGroupViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      // The parent is set for every child, including ones handled by the base class.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// ContextMenuConfiguration implementieren: CopyFromViewData.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ContextMenuConfigurationViewData contextMenuConfigurationViewData = (ContextMenuConfigurationViewData)viewData;
      ContextMenuFilterKind = contextMenuConfigurationViewData.ContextMenuFilterKind;
      // Only the filter kind and the groups are read here; there is no CopyToViewData, so this
      // model is only filled from the server data.
      _contextMenuGroups.CopyFromViewDataCollection(this, contextMenuConfigurationViewData.ContextMenuGroups);
    }

    /// <summary>
    /// ContextMenuConfiguration implementieren: GetObservedEntityIds.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // A model without an EntityId observes nothing, so no server updates are routed to it.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }
}
