/*
 * A view model mirrors an AvailableElementViewData record. That record holds a form id, an
 * element's id, name, stereotype id and stereotype name, a tag and a diagram id, plus a child
 * collection of AvailableFormViewModel items. CopyFromViewData pushes incoming data through the
 * property setters, so each assignment revalidates and may raise a change notice. CopyToViewData
 * writes the same values, and a view data collection built from the children, back out. The
 * children are exposed read-only through AvailableForms. The create, remove and AddChild paths are
 * the ways to change them, and all of them work on the one private collection that GetChildren
 * also reports.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  /// <summary>
  /// The ViewModel attribute pairs this class with AvailableElementViewData, the type that
  /// CopyFromViewData and CopyToViewData cast their argument to.
  /// </summary>
  [ViewModel(typeof (AvailableElementViewData))]
  public class AvailableElementViewModel : ValidatingViewModel
  {
    private EntityId _contextFormId;
    /// <summary>
    /// Single backing store for the form children; AvailableForms wraps it read-only, so outside
    /// code sees adds and removes but has to go through CreateItemInAvailableForms,
    /// RemoveItemFromAvailableForms or AddChild to make them.
    /// </summary>
    private readonly ViewModelCollection<AvailableFormViewModel> _availableForms = new ViewModelCollection<AvailableFormViewModel>();
    private EntityId _contextElementId;
    private string _contextElementName;
    private EntityId _contextElementStereoTypeId;
    private string _contextElementStereoTypeName;
    private string _contextTag;
    private EntityId _contextDiagramId;

    public EntityId ContextFormId
    {
      get
      {
        return this._contextFormId;
      }
      set
      {
        // Keeps the old id so the notice test below can compare it with the new one while ignoring
        // the version.
        EntityId contextFormId = this._contextFormId;
        this._contextFormId = value;
        // Validate runs on every assignment, even when the id is unchanged, because there is no
        // early return before it.
        this.Validate();
        // Notifies when the id goes from null to a value, or when the old id differs from the new
        // one apart from version; the same id with only a new version, or null over null, raises
        // nothing.
        if (contextFormId == null && this._contextFormId != null || contextFormId != null && !contextFormId.EqualsIgnoreVersion(this._contextFormId))
          this.FirePropertyChanged(nameof (ContextFormId));
      }
    }

    public ReadOnlyObservableCollection<AvailableFormViewModel> AvailableForms { get; private set; }

    /// <summary>
    /// Builds a form child in one of two ways: locally, initialized with this model's EntityId and
    /// this model as parent, or through ViewModelService when localInitialization is false; then
    /// appends it so it shows in AvailableForms and GetChildren.
    /// </summary>
    public AvailableFormViewModel CreateItemInAvailableForms(bool localInitialization)
    {
      AvailableFormViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new AvailableFormViewModel();
        viewModel.InitNew(this.EntityId, this);
      }
      else
        viewModel = ViewModelService.InitViewModel<AvailableFormViewModel>(this, 0, null);
      this._availableForms.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromAvailableForms(AvailableFormViewModel item)
    {
      this._availableForms.Remove(item);
    }

    public AvailableElementViewModel()
    {
      this.AvailableForms = new ReadOnlyObservableCollection<AvailableFormViewModel>(_availableForms);
    }

    /// <summary>
    /// Runs each per-property check in turn; every check here passes null as the error for its
    /// property name.
    /// </summary>
    protected  override void Validate()
    {
      this.ValidateContextFormId();
      this.ValidateAvailableForms();
      this.ValidateContextElementId();
      this.ValidateContextElementName();
      this.ValidateContextElementStereoTypeId();
      this.ValidateContextElementStereoTypeName();
      this.ValidateContextTag();
      this.ValidateContextDiagramId();
    }

    private void ValidateContextFormId()
    {
      base.SetValidationError("ContextFormId", null);
    }

    private void ValidateAvailableForms()
    {
      base.SetValidationError("AvailableForms", null);
    }

    /// <summary>
    /// Appends the form children after whatever the base reports, so a walk over the view model
    /// tree reaches each AvailableFormViewModel.
    /// </summary>
    protected  override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange(this._availableForms.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Routes a child that arrives under the name AvailableForms into the form collection and hands
    /// any other name to the base; in both cases the child's parent is then set to this model.
    /// </summary>
    protected  override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "AvailableForms":
          // The cast throws InvalidCastException if a child of another type arrives under this
          // name.
          this._availableForms.Add((AvailableFormViewModel) childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    public EntityId ContextElementId
    {
      get
      {
        return this._contextElementId;
      }
      set
      {
        EntityId contextElementId = this._contextElementId;
        this._contextElementId = value;
        this.Validate();
        if (contextElementId == null && this._contextElementId != null || contextElementId != null && !contextElementId.EqualsIgnoreVersion(this._contextElementId))
          this.FirePropertyChanged(nameof (ContextElementId));
      }
    }

    /// <summary>
    /// Assigns through the setters rather than the fields, so each value runs Validate and the
    /// change test; the form children are copied last through CopyFromViewDataCollection.
    /// </summary>
    protected  override void CopyFromViewData(ViewData viewData)
    {
      AvailableElementViewData availableElementViewData = (AvailableElementViewData) viewData;
      this.ContextFormId = availableElementViewData.ContextFormId;
      this.ContextElementId = availableElementViewData.ContextElementId;
      this.ContextElementName = availableElementViewData.ContextElementName;
      this.ContextElementStereoTypeId = availableElementViewData.ContextElementStereoTypeId;
      this.ContextElementStereoTypeName = availableElementViewData.ContextElementStereoTypeName;
      this.ContextTag = availableElementViewData.ContextTag;
      this.ContextDiagramId = availableElementViewData.ContextDiagramId;
      this._availableForms.CopyFromViewDataCollection<AvailableFormViewData>(this, availableElementViewData.AvailableForms);
    }

    /// <summary>
    /// Writes each scalar property into the cast record, and a view data collection built from the
    /// current form children.
    /// </summary>
    protected  override void CopyToViewData(ViewData viewData)
    {
      AvailableElementViewData element = (AvailableElementViewData) viewData;
      element.ContextFormId = this.ContextFormId;
      element.ContextElementId = this.ContextElementId;
      element.ContextElementName = this.ContextElementName;
      element.ContextElementStereoTypeId = this.ContextElementStereoTypeId;
      element.ContextElementStereoTypeName = this.ContextElementStereoTypeName;
      element.ContextTag = this.ContextTag;
      element.ContextDiagramId = this.ContextDiagramId;
      element.AvailableForms = this._availableForms.GetViewDataCollection<AvailableFormViewData>();
      element.ContextFormId = this.ContextFormId;
    }

    public string ContextElementName
    {
      get
      {
        return this._contextElementName;
      }
      set
      {
        // Returns early when the string is equal by ordinal value, so, unlike the EntityId
        // setters, an equal assignment skips Validate as well as the notice.
        if (!(this._contextElementName != value))
          return;
        this._contextElementName = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ContextElementName));
      }
    }

    /// <summary>
    /// Yields lazily, in this order, this model's own EntityId, then the form, element, stereotype
    /// and diagram ids, skipping each that is null; names and the tag are strings and are not
    /// observed.
    /// </summary>
    protected  override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.ContextFormId != null)
        yield return this.ContextFormId;
      if (this.ContextElementId != null)
        yield return this.ContextElementId;
      if (this.ContextElementStereoTypeId != null)
        yield return this.ContextElementStereoTypeId;
      if (this.ContextDiagramId != null)
        yield return this.ContextDiagramId;
    }

    public EntityId ContextElementStereoTypeId
    {
      get
      {
        return this._contextElementStereoTypeId;
      }
      set
      {
        // Same change test as ContextFormId: only a value that is not equal to the old one
        // ignoring version raises a notice.
        EntityId elementStereoTypeId = this._contextElementStereoTypeId;
        this._contextElementStereoTypeId = value;
        this.Validate();
        if (elementStereoTypeId == null && this._contextElementStereoTypeId != null || elementStereoTypeId != null && !elementStereoTypeId.EqualsIgnoreVersion(this._contextElementStereoTypeId))
          this.FirePropertyChanged(nameof (ContextElementStereoTypeId));
      }
    }

    public string ContextElementStereoTypeName
    {
      get
      {
        return this._contextElementStereoTypeName;
      }
      set
      {
        if (!(this._contextElementStereoTypeName != value))
          return;
        this._contextElementStereoTypeName = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ContextElementStereoTypeName));
      }
    }

    private void ValidateContextElementId()
    {
      base.SetValidationError("ContextElementId", null);
    }

    private void ValidateContextElementName()
    {
      base.SetValidationError("ContextElementName", null);
    }

    private void ValidateContextElementStereoTypeId()
    {
      base.SetValidationError("ContextElementStereoTypeId", null);
    }

    private void ValidateContextElementStereoTypeName()
    {
      base.SetValidationError("ContextElementStereoTypeName", null);
    }

    public string ContextTag
    {
      get
      {
        return this._contextTag;
      }
      set
      {
        // Equal tags return before Validate; for example assigning "A" over "A" does nothing.
        if (!(this._contextTag != value))
          return;
        this._contextTag = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ContextTag));
      }
    }

    private void ValidateContextTag()
    {
      base.SetValidationError("ContextTag", null);
    }

    public EntityId ContextDiagramId
    {
      get
      {
        return this._contextDiagramId;
      }
      set
      {
        // Same change test as the other id setters: a new version of the same diagram id
        // revalidates but raises no notice.
        EntityId contextDiagramId = this._contextDiagramId;
        this._contextDiagramId = value;
        this.Validate();
        if (contextDiagramId == null && this._contextDiagramId != null || contextDiagramId != null && !contextDiagramId.EqualsIgnoreVersion(this._contextDiagramId))
          this.FirePropertyChanged(nameof (ContextDiagramId));
      }
    }

    private void ValidateContextDiagramId()
    {
      base.SetValidationError("ContextDiagramId", null);
    }
  }
}
