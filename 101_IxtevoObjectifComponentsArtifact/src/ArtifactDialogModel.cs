using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
  /// <summary>
  ///   This class is the artifact dialog view model
  /// </summary>
  [ViewModel(typeof(ArtifactDialogData))]
  public class ArtifactDialogModel : ValidatingViewModel, IDialogModel
  {
    #region Fields
    private string _identifier;
    private string _name;
    private ElementStateViewModel _element;
    private ElementVariationViewModel _elementVariation;
    private bool _isReadOnly;
    #endregion

    #region Properties

    public Action<ViewModel> ProcessResultAction { get; set; }

    public string Identifier
    {
      get
      {
        return _identifier;
      }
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
          Validate();
          FirePropertyChanged("Name");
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
    /// Initializes a new instance of the <see cref="ArtifactDialogModel"/> class.
    /// </summary>
    public ArtifactDialogModel()
    {
    }

    /// <summary>
    ///   Validates the view model.
    /// </summary>
    protected override void Validate()
    {
      ValidateIdentifier();
      ValidateName();
      ValidateElement();
      ValidateElementVariation();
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

      // Both null and "" give the localized "name is empty" error. A name made only of whitespace
      // passes.
      if (string.IsNullOrEmpty(_name))
      {
        // The key is shared with the generic dialog, so changing its text changes that message in
        // the other dialogs as well.
        validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }

      // The error is set even when it is null, which clears an earlier empty-name error once a
      // name is entered.
      SetValidationError("Name", validationError);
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
      var children = base.GetChildren();
      // Null children are added as they are, just as in the relationship dialog.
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
      var typedData = (ArtifactDialogData) viewData;

      Identifier = typedData.Identifier;
      // Setting Name runs Validate, so data that carries an empty name marks the dialog invalid as
      // soon as it is copied in.
      Name = typedData.Name;

      // Assigning through the properties parents the child to this model and revalidates it; null
      // data clears the child.
      Element = typedData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, typedData.Element) : null;
      ElementVariation = (typedData.ElementVariation != null) ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, typedData.ElementVariation) : null;
    }

    /// <summary>
    ///   Copies the to view data.
    /// </summary>
    /// <param name="viewData"> The view data. </param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var typedData = (ArtifactDialogData) viewData;

      // Identifier is read from the data but never written back.
      typedData.Name = Name;
      typedData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
      typedData.ElementVariation = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
    }

    /// <summary>
    ///   Gets the observed entity ids.
    /// </summary>
    /// <returns> A list of ids. </returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only this dialog's own id is observed, since it holds no other entity ids.
      if (EntityId != null)
      {
        yield return EntityId;
      }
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
