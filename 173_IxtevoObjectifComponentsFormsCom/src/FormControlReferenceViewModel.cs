/*
 * A form control view model for a relationship reference. It holds the bound relationship
 * property, a query instance selection, two button visibility flags, a navigation kind, a
 * mandatory flag and a validation error text. It copies these to and from
 * FormControlReferenceViewData on top of what the labeled base class copies. Each setter returns
 * early on an equal value; otherwise it stores the value, runs Validate and raises a change
 * notice. The entity ids for deviance commands come from the relationship property found under the
 * Properties key "Property": its single entry on the opposite side of the relationship, or none.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  /// <summary>
  /// The attributes pair the class with its view data type, place it in the relationship toolbox
  /// group and set its command settings.
  /// </summary>
  [ViewModel(typeof (FormControlReferenceViewData))]
  [FormControl(UsabilityKind.Enabled, 9223372036854775807L, null, ToolboxGroupKind.Relationship, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
  [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind) 2, (SupportedExtendedViewModelCommandKind) 10)]
  public class FormControlReferenceViewModel : FormControlLabeledViewModel
  {
    private bool _isNavigationButtonVisible;
    private FormControlReferenceNavigationKind _navigationKind;
    private bool _isSelectButtonVisible;
    private object _property;
    private object _queryInstanceSelection;
    private bool _isMandatory;
    private string _validationError;

    /// <summary>
    /// Turns the bound relationship into at most one context entity id. For example, with
    /// ContextIsSource true and exactly one target whose TargetEntityId is X, the result is a list
    /// holding X; with no targets it is an empty list.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // Reads the value held in the Properties collection, not the _property field; any value that
      // is not a QueryRelationshipPropertyViewModel gives an empty list.
      if (!(this.Properties["Property"].Value is QueryRelationshipPropertyViewModel relationshipPropertyViewModel))
        return new List<EntityId>();
      // Takes Targets when the context is the source and Sources otherwise, so the id always comes
      // from the side opposite the context.
      ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> targets = relationshipPropertyViewModel.ContextIsSource ? relationshipPropertyViewModel.Targets : relationshipPropertyViewModel.Sources;
      if (targets == null)
        return new List<EntityId>();
      // SingleOrDefault returns null for an empty side and throws InvalidOperationException when
      // that side holds more than one item.
      QueryRelationshipTargetViewModel target = targets.SingleOrDefault<QueryRelationshipTargetViewModel>();
      if (target == null)
        return new List<EntityId>();
      return new List<EntityId>() { target.TargetEntityId };
    }

    /// <summary>
    /// Names the property this control edits as its main one; the same key is used to read
    /// Properties in the lookups in this class.
    /// </summary>
    public override string GetMainPropertyName() => "Property";

    public FormControlReferenceNavigationKind NavigationKind
    {
      get => this._navigationKind;
      set
      {
        if (this._navigationKind == value)
          return;
        // The equality check above makes the setter a no-op for an equal enum value, so Validate
        // only runs on a real change.
        FormControlReferenceNavigationKind navigationKind = this._navigationKind;
        this._navigationKind = value;
        this.Validate();
        this.FirePropertyChanged(nameof (NavigationKind));
      }
    }

    public bool IsNavigationButtonVisible
    {
      get => this._isNavigationButtonVisible;
      set
      {
        if (this._isNavigationButtonVisible == value)
          return;
        this._isNavigationButtonVisible = value;
        this.Validate();
        this.FirePropertyChanged(nameof (IsNavigationButtonVisible));
      }
    }

    public bool IsSelectButtonVisible
    {
      get => this._isSelectButtonVisible;
      set
      {
        if (this._isSelectButtonVisible == value)
          return;
        this._isSelectButtonVisible = value;
        this.Validate();
        this.FirePropertyChanged(nameof (IsSelectButtonVisible));
      }
    }

    [EditableCustomizableProperty(PropertyGroupKind.Common, "Relationship", ValueSourceKind.Property, new string[] { "PTT_ELEMENTREFERENCEPROPERTY", "IElement" }, null, (RelationshipPropertyKind) 1, 0, PreferedControlKind.None)]
    public object Property
    {
      get => this._property;
      set
      {
        // Object equality here is by reference, so a different instance with equal content still
        // counts as a change and revalidates.
        if (this._property == value)
          return;
        this._property = value;
        this.Validate();
        this.FirePropertyChanged(nameof (Property));
      }
    }

    /// <summary>
    /// Lets code in this assembly raise a Property notice without assigning a new value.
    /// </summary>
    internal void FirePropertyChangedForChangedTarget()
    {
      this.FirePropertyChanged(nameof (Property));
    }

    /// <summary>
    /// The field starts false, so this assignment passes the setter's equality test, runs Validate
    /// and raises a notice during construction.
    /// </summary>
    public FormControlReferenceViewModel() => this.IsSelectButtonVisible = true;

    public override LabelLocationKind? GetInitialVisibleLabel => new LabelLocationKind?(LabelLocationKind.Top);

    /// <summary>
    /// Base checks run first, then one check per property here; each check passes null as the error
    /// for its name.
    /// </summary>
    protected  override void Validate()
    {
      base.Validate();
      this.ValidateIsSelectButtonVisible();
      this.ValidateProperty();
      this.ValidateQueryInstanceSelection();
      this.ValidateIsNavigationButtonVisible();
      this.ValidateNavigationKind();
      this.ValidateIsMandatory();
      this.ValidateValidationError();
    }

    private void ValidateIsSelectButtonVisible()
    {
      base.SetValidationError("IsSelectButtonVisible", null);
    }

    private void ValidateProperty()
    {
      base.SetValidationError("Property", null);
    }

    /// <summary>
    /// Base values are copied before this class's own, and each goes through its setter, so a value
    /// equal to the current one raises no notice.
    /// </summary>
    protected  override void CopyFromViewData(ViewData viewData)
    {
      base.CopyFromViewData(viewData);
      FormControlReferenceViewData referenceViewData = (FormControlReferenceViewData) viewData;
      this.IsSelectButtonVisible = referenceViewData.IsSelectButtonVisible;
      this.Property = referenceViewData.Property;
      this.QueryInstanceSelection = referenceViewData.QueryInstanceSelection;
      this.IsNavigationButtonVisible = referenceViewData.IsNavigationButtonVisible;
      this.NavigationKind = referenceViewData.NavigationKind;
      this.IsMandatory = referenceViewData.IsMandatory;
      this.ValidationError = referenceViewData.ValidationError;
    }

    private void ValidateIsNavigationButtonVisible()
    {
      base.SetValidationError("IsNavigationButtonVisible", null);
    }

    private void ValidateNavigationKind()
    {
      base.SetValidationError("NavigationKind", null);
    }

    protected  override void CopyToViewData(ViewData viewData)
    {
      base.CopyToViewData(viewData);
      FormControlReferenceViewData element = (FormControlReferenceViewData) viewData;
      element.IsSelectButtonVisible = this.IsSelectButtonVisible;
      element.Property = this.Property;
      element.QueryInstanceSelection = this.QueryInstanceSelection;
      element.IsNavigationButtonVisible = this.IsNavigationButtonVisible;
      element.NavigationKind = this.NavigationKind;
      element.IsMandatory = this.IsMandatory;
      element.ValidationError = this.ValidationError;
    }

    /// <summary>
    /// Yields this model's id first, then whatever the base class observes.
    /// </summary>
    protected  override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      foreach (EntityId observedEntityId in base.GetObservedEntityIds())
        yield return observedEntityId;
    }

    public override StretchingKind PreferedStretching => StretchingKind.Horizontal;

    private void ValidateQueryInstanceSelect()
    {
      base.SetValidationError("QueryInstanceSelect", null);
    }

    private void ValidateQueryInstanceSelection()
    {
      base.SetValidationError("QueryInstanceSelection", null);
    }

    [ReferencingCustomizableProperty(ElementReferenceKind.QueryInstance, FormReferenceKind.Display, PropertyGroupKind.Common, "Relationship", true)]
    public object QueryInstanceSelection
    {
      get => this._queryInstanceSelection;
      set
      {
        // Reference comparison, as for Property: an equal but distinct object is treated as a new
        // selection.
        if (this._queryInstanceSelection == value)
          return;
        this._queryInstanceSelection = value;
        this.Validate();
        this.FirePropertyChanged(nameof (QueryInstanceSelection));
      }
    }

    public override string PreferredFrequentlyUsedSubGroup => "Relationship";

    [DisabledCustomizableProperty]
    public bool IsMandatory
    {
      get => this._isMandatory;
      set
      {
        if (this._isMandatory == value)
          return;
        this._isMandatory = value;
        this.Validate();
        this.FirePropertyChanged(nameof (IsMandatory));
      }
    }

    private void ValidateIsMandatory()
    {
      base.SetValidationError("IsMandatory", null);
    }

    [DisabledCustomizableProperty]
    public string ValidationError
    {
      get => this._validationError;
      set
      {
        // Strings compare by ordinal value here, so assigning the same message text again is
        // ignored.
        if (!(this._validationError != value))
          return;
        this._validationError = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ValidationError));
      }
    }

    private void ValidateValidationError()
    {
      base.SetValidationError("ValidationError", null);
    }

    /// <summary>
    /// Uses the same Properties lookup as the deviance ids. It returns true only when the entry
    /// holds a QueryRelationshipPropertyViewModel; otherwise the out value is null.
    /// </summary>
    public virtual bool TryGetPropertyAsQueryRelationshipPropertyViewModel(out QueryRelationshipPropertyViewModel queryRelationshipPropertyViewModel)
    {
      queryRelationshipPropertyViewModel = this.Properties["Property"].Value as QueryRelationshipPropertyViewModel;
      return queryRelationshipPropertyViewModel != null;
    }
  }
}
