/*
 * View model for the artifact relationship dialog. It loads from and writes back to
 * ArtifactRelationshipDialogData, and holds an element-state child and an element-variation child.
 * CopyFromViewData first sets the identifier, name, source and target. It then builds the children
 * through ViewModelFactory and derives Title from the element's stereotype. It then fills any
 * empty source or target name from the workspace stereotype cache. Both the title and the name
 * lookups depend on values set earlier in that method. Property setters raise change
 * notifications, and the ones for name and children also revalidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
  /// <summary>
  ///   This class is the view model of the artifact relationship dialog
  /// </summary>
  [ViewModel(typeof(ArtifactRelationshipDialogData))]
  public class ArtifactRelationshipDialogModel : ValidatingViewModel, IDialogModel
  {
    #region Fields
    private string _identifier;
    private string _name;
    private string _targetName;
    private string _sourceName;
    private EntityId _targetId;
    private EntityId _sourceId;
    private ElementStateViewModel _element;
    private ElementVariationViewModel _elementVariation;
    /// <summary>
    /// Derived in CopyFromViewData from the element's stereotype or the name; CopyToViewData never
    /// writes it back.
    /// </summary>
    private string _title;
    private bool _isReadOnly;
    #endregion

    #region Properties

    /// <summary>
    /// Nothing in this class invokes the action; ValidateProcessResultAction only clears its error
    /// entry.
    /// </summary>
    public Action<ViewModel> ProcessResultAction { get; set; }

    public string Identifier
    {
      get
      {
        return _identifier;
      }
      // Internal setter with no Validate call; it is filled from view data, and CopyToViewData
      // never writes it back.
      internal set
      {
        if (_identifier != value)
        {
          _identifier = value;
          FirePropertyChanged("Identifier");
        }
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name != value)
        {
          _name = value;
          // Validate runs before the notification, so listeners reading errors on the change event
          // see the refreshed state.
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        // Unlike Name, changing the title does not revalidate.
        if (_title != value)
        {
          _title = value;
          FirePropertyChanged("Title");
        }
      }
    }

    public string TargetName
    {
      get
      {
        return _targetName;
      }
      // Set only from view data or the stereotype-cache fallback; not written back to view data.
      internal set
      {
        if (_targetName != value)
        {
          _targetName = value;
          FirePropertyChanged("TargetName");
        }
      }
    }

    public string SourceName
    {
      get
      {
        return _sourceName;
      }
      internal set
      {
        if (_sourceName != value)
        {
          _sourceName = value;
          FirePropertyChanged("SourceName");
        }
      }
    }

    public EntityId TargetId
    {
      get
      {
        return _targetId;
      }
      internal set
      {
        // The field is always overwritten, but the event fires only when the entity identity
        // changes, ignoring version. For example, null to an id fires, and the same entity with a
        // newer version stores the new id silently.
        var oldValue = _targetId;
        _targetId = value;
        if ((oldValue == null && _targetId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetId)))
        {
          FirePropertyChanged("TargetId");
        }
      }
    }

    public EntityId SourceId
    {
      get
      {
        return _sourceId;
      }
      internal set
      {
        // Same identity-only notification rule as TargetId; no validation is triggered.
        var oldValue = _sourceId;
        _sourceId = value;
        if ((oldValue == null && _sourceId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceId)))
        {
          FirePropertyChanged("SourceId");
        }
      }
    }

    public ElementStateViewModel Element
    {
      get
      {
        return _element;
      }
      set
      {
        if (_element != value)
        {
          // The new child is given this dialog as parent before validation and the change event
          // run.
          _element = value;
          if (_element != null)
          {
            _element.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("Element");
        }
      }
    }

    public ElementVariationViewModel ElementVariation
    {
      get
      {
        return _elementVariation;
      }
      set
      {
        if (_elementVariation != value)
        {
          // Same parent linking as Element; a null value simply clears the child.
          _elementVariation = value;
          if (_elementVariation != null)
          {
            _elementVariation.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("ElementVariation");
        }
      }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ArtifactRelationshipDialogModel"/> class.
    /// </summary>
    public ArtifactRelationshipDialogModel()
    {
    }

    /// <summary>
    ///   Validates the view model.
    /// </summary>
    protected override void Validate()
    {
      // Every check in this class sets a null error, so each call clears all listed entries rather
      // than reporting anything.
      ValidateIdentifier();
      ValidateName();
      ValidateTargetName();
      ValidateSourceName();
      ValidateTargetId();
      ValidateSourceId();
      ValidateElement();
      ValidateElementVariation();
      ValidateTitle();
      ValidateIsReadOnly();
      ValidateProcessResultAction();
    }

    /// <ramgen>EndRegion</ramgen>
    /// <ramgen>EndProperty</ramgen>
    private void ValidateIdentifier()
    {
      string validationError = null;

      SetValidationError("Identifier", validationError);
    }
    /// <ramgen>EndProperty</ramgen>
    private void ValidateName()
    {
      string validationError = null;

      SetValidationError("Name", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateTargetName()
    {
      string validationError = null;

      SetValidationError("TargetName", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateSourceName()
    {
      string validationError = null;

      SetValidationError("SourceName", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateTargetId()
    {
      string validationError = null;

      SetValidationError("TargetId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateSourceId()
    {
      string validationError = null;

      SetValidationError("SourceId", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateElement()
    {
      string validationError = null;

      SetValidationError("Element", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateElementVariation()
    {
      string validationError = null;

      SetValidationError("ElementVariation", validationError);
    }

    /// <summary>
    ///   Gets the children.
    /// </summary>
    /// <returns> A list of child view models. </returns>
    protected override List<ViewModel> GetChildren()
    {
      // The element child is appended before the variation child to whatever the base class
      // returns.
      var children = base.GetChildren();
      children.Add(_element);
      children.Add(_elementVariation);

      return children;
    }

    /// <summary>
    ///   Sets the associated view model as a child view model.
    /// </summary>
    /// <param name="childViewModel"> The child view model. </param>
    /// <param name="propertyName"> Name of the property. </param>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // This assigns the backing fields directly, bypassing the setters, so no Validate or change
      // event fires. Unknown property names go to the base class, and the parent link is set for
      // every name.
      switch (propertyName)
      {
        case "Element":
          _element = (ElementStateViewModel) childViewModel;
          break;
        case "ElementVariation":
          _elementVariation = (ElementVariationViewModel) childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    ///   Copies the given view data to this instance.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // A view data object of another type makes this cast throw.
      var typedData = (ArtifactRelationshipDialogData) viewData;

      Identifier = typedData.Identifier;
      Name = typedData.Name;
      TargetName = typedData.TargetName;
      SourceName = typedData.SourceName;
      // The ids are set before the name fallbacks below, which read them.
      TargetId = typedData.TargetId;
      SourceId = typedData.SourceId;

      // GetOrCreate receives this dialog as owner; null child data clears the corresponding child
      // property.
      Element = typedData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, typedData.Element) : null;
      ElementVariation = (typedData.ElementVariation != null) ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, typedData.ElementVariation) : null;

      // This runs after Element is assigned, since it reads the element's stereotype id and
      // available stereotypes.
      if (Element != null && Element.StereoTypeId != null)
      {
        // The match ignores version. For example, if StereoTypeId matches an entry named
        // "Requirement", Title becomes "Requirement"; with no match, Title falls back to Name.
        var type = Element.AvailableStereoTypes.FirstOrDefault(s => s.EntityId.EqualsIgnoreVersion(Element.StereoTypeId));
        Title = type != null ? type.Name : Name;
      }
      else
      {
        Title = Name;
      }

      // The cache is used only when the view data left the name null or empty, and it is keyed by
      // the stereotype id carried inside SourceId.
      if (string.IsNullOrEmpty(SourceName) && SourceId != null)
      {
        SourceName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(SourceId.StereoTypeId);
      }

      // Same fallback for the target, keyed by TargetId's stereotype id.
      if (string.IsNullOrEmpty(TargetName) && TargetId != null)
      {
        TargetName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(TargetId.StereoTypeId);
      }
    }

    /// <summary>
    ///   Copies the to view data.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
      // Only Name and the two children are written back; identifier, title, source and target stay
      // as loaded.
      var typedData = (ArtifactRelationshipDialogData) viewData;

      typedData.Name = Name;

      // Each child produces its own typed view data; a missing child writes null.
      typedData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
      typedData.ElementVariation = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
    }

    /// <summary>
    ///   Gets the observed entity ids.
    /// </summary>
    /// <returns> A list of ids. </returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields the dialog's own id, then target, then source, skipping nulls, so zero to three ids
      // come back.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (TargetId != null)
      {
        yield return TargetId;
      }
      if (SourceId != null)
      {
        yield return SourceId;
      }
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateTitle()
    {
      string validationError = null;

      SetValidationError("Title", validationError);
    }

    /// <summary>
    ///   Gets or sets whether this Widget is in ReadOnly Mode.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        if (_isReadOnly != value)
        {
          // Read-only mode is neither validated nor copied to or from view data here.
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateIsReadOnly()
    {
      string validationError = null;

      SetValidationError("IsReadOnly", validationError);
    }

    /// <ramgen>EndProperty</ramgen>
    private void ValidateProcessResultAction()
    {
      string validationError = null;

      SetValidationError("ProcessResultAction", validationError);
    }
  }
}
