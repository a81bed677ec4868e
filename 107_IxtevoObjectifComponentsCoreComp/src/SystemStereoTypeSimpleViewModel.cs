/*
 * Mirrors one stereotype record from its view data as a bindable node in a recursive tree.
 * CopyFromViewData fills the scalar properties and rebuilds the child stereotypes. Every setter
 * raises a change notification only when the value actually changes. SubElements wraps the
 * read-only child view so a tree control can bind to one composite list. The entity IDs of the
 * node and of its parent organization or project are reported for observation.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  [ViewModel(typeof(SystemStereoTypeSimpleViewData))]
  public class SystemStereoTypeSimpleViewModel : ViewModel
  {
    private string _name;
    private ObservableCompositeList _subElements;
    /// <summary>
    /// New nodes start sorted by Position until a binding sets another criterion.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
    private bool _isExpanded;

    public SystemStereoTypeSimpleViewModel() : base()
    {
      // The field initializer for _subStereoTypes runs before this body, so the wrapper is built
      // over an existing collection. It must be assigned before InitSubElements, or AddList would
      // receive null.
      this.SubStereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel>(this._subStereoTypes);
      this.InitSubElements();
    }

    /// <summary>
    /// The setter is internal, so outside this assembly the name only changes through
    /// CopyFromViewData.
    /// </summary>
    public string Name { get => this._name; internal set { if (this._name != value) { this._name = value; this.FirePropertyChanged("Name"); } } }

    private void InitSubElements()
    {
      var ownerships = new ObservableCompositeList();
      ownerships.AddList(SubStereoTypes);
      this._subElements = ownerships;
    }

    public ObservableCompositeList SubElements { get => this._subElements; }

    public TreeViewSortCriteria SubElementsSortCriteria { get => this._subElementsSortCriteria; set { if (this._subElementsSortCriteria != value) { this._subElementsSortCriteria = value; this.FirePropertyChanged("SubElementsSortCriteria"); } } }

    public bool IsExpanded { get => this._isExpanded; set { if (this._isExpanded != value) { this._isExpanded = value; this.FirePropertyChanged("IsExpanded"); } } }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var specViewData = (SystemStereoTypeSimpleViewData)viewData;
      this.Name = specViewData.Name;
      this.StereoTypeHierarchy = specViewData.StereoTypeHierarchy;
      this.HierarchicalSuperStereotypeId = specViewData.HierarchicalSuperStereotypeId;
      this.ObjectifType = specViewData.ObjectifType;
      this.Abstract = specViewData.Abstract;
      this.ParentAsOrganizationId = specViewData.ParentAsOrganizationId;
      this.ParentAsProjectId = specViewData.ParentAsProjectId;
      // Child nodes are rebuilt from the view data's nested collection with this node passed as
      // their owner, so the copy recurses down the whole hierarchy.
      this._subStereoTypes.CopyFromViewDataCollection(this, specViewData.SubStereoTypes);
    }

    /// <summary>
    /// Only non-null IDs are yielded, in this order: the node's own ID, then the organization
    /// parent, then the project parent. A node with neither parent set reports just its own ID.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (ParentAsOrganizationId != null)
      {
        yield return ParentAsOrganizationId;
      }
      if (ParentAsProjectId != null)
      {
        yield return ParentAsProjectId;
      }
    }

    private readonly ViewModelCollection<SystemStereoTypeSimpleViewModel> _subStereoTypes = new ViewModelCollection<SystemStereoTypeSimpleViewModel>();
    public ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel> SubStereoTypes { get; private set; }
    /// <summary>
    /// Both branches make the new node a child of this one and append it to the live collection, so
    /// SubStereoTypes and SubElements show it immediately.
    /// </summary>
    public SystemStereoTypeSimpleViewModel CreateItemInSubStereoTypes(bool localInitialization)
    {
      SystemStereoTypeSimpleViewModel targetItem;
      if (localInitialization)
      {
        targetItem = new SystemStereoTypeSimpleViewModel();
        // A local node is initialized with this node's EntityId and with this node as its parent.
        targetItem.InitNew(EntityId, this);
      }
      else
        targetItem = ViewModelService.InitViewModel<SystemStereoTypeSimpleViewModel>(this, 0, null);
      this._subStereoTypes.Add(this, targetItem);
      return targetItem;
    }

    public void RemoveItemFromSubStereoTypes(SystemStereoTypeSimpleViewModel item)
    {
      this._subStereoTypes.Remove(item);
    }

    private string _stereoTypeHierarchy;
    public string StereoTypeHierarchy { get => this._stereoTypeHierarchy; internal set { if (this._stereoTypeHierarchy != value) { this._stereoTypeHierarchy = value; this.FirePropertyChanged("StereoTypeHierarchy"); } } }

    /// <summary>
    /// The base children come first, followed by every sub-stereotype, so callers walking the tree
    /// reach the nested nodes.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      result.AddRange(this._subStereoTypes.Cast<ViewModel>());
      return result;
    }

    /// <summary>
    /// Children arriving under the "SubStereoTypes" name go into this node's own collection, and
    /// any other name goes to the base class. Either way the parent link is set afterwards.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "SubStereoTypes")
      {
        this._subStereoTypes.Add((SystemStereoTypeSimpleViewModel)childViewModel);
      }
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    private string _hierarchicalSuperStereotypeId;
    public string HierarchicalSuperStereotypeId { get => this._hierarchicalSuperStereotypeId; internal set { if (this._hierarchicalSuperStereotypeId != value) { this._hierarchicalSuperStereotypeId = value; this.FirePropertyChanged("HierarchicalSuperStereotypeId"); } } }

    private string _objectifType;
    public string ObjectifType { get => this._objectifType; internal set { if (this._objectifType != value) { this._objectifType = value; this.FirePropertyChanged("ObjectifType"); } } }

    private bool _abstract;
    public bool Abstract { get => this._abstract; internal set { if (this._abstract != value) { this._abstract = value; this.FirePropertyChanged("Abstract"); } } }

    private EntityId _parentAsOrganizationId;
    /// <summary>
    /// The new ID is always stored, but IDs are compared with EqualsIgnoreVersion. A change in
    /// version alone therefore updates the field without raising a notification. Going from null to
    /// a value always raises one.
    /// </summary>
    public EntityId ParentAsOrganizationId { get => this._parentAsOrganizationId; internal set { var oldValue = this._parentAsOrganizationId; this._parentAsOrganizationId = value; if (((oldValue == null) && (this._parentAsOrganizationId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(this._parentAsOrganizationId))) { this.FirePropertyChanged("ParentAsOrganizationId"); } } }

    private EntityId _parentAsProjectId;
    public EntityId ParentAsProjectId { get => this._parentAsProjectId; internal set { var oldValue = this._parentAsProjectId; this._parentAsProjectId = value; if (((oldValue == null) && (this._parentAsProjectId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(this._parentAsProjectId))) { this.FirePropertyChanged("ParentAsProjectId"); } } }
  }
}
