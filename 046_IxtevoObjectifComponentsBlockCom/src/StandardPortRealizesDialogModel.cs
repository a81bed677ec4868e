/*
 * Holds the state of the StandardPortRealizes dialog: name, description, a tab position settings
 * string, an element child it owns, and a read-only flag. Setters for the first four revalidate
 * every property before raising their change event, although each check here reports a null error.
 * CopyFromViewData and CopyToViewData carry those four values between the model and
 * StandardPortRealizesDialogData. GetChildren and AddChild keep the element parented to this
 * dialog. IsReadOnly is neither validated on change nor copied.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModelAttribute(typeof(StandardPortRealizesDialogData))]
  public class StandardPortRealizesDialogModel : ValidatingViewModel
  {
    private string _name;
    private string _description;
    private ElementViewModel _element;
    private string _tabPositionSettings;
    private bool _isReadOnly;

    public StandardPortRealizesDialogModel()
    {
    }

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // Stores the value, runs Validate, then announces "Name", so handlers see validation
        // already refreshed; assigning an equal string is a no-op.
        if ( _name != value )
        {
          string oldValue = _name;
          _name = value;
          Validate();
          FirePropertyChanged( "Name" );
        }
      }
    }

    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        if ( _description != value )
        {
          string oldValue = _description;
          _description = value;
          Validate();
          FirePropertyChanged( "Description" );
        }
      }
    }

    public ElementViewModel Element
    {
      get
      {
        return _element;
      }
      set
      {
        if ( _element != value )
        {
          _element = value;
          // Only a non-null element receives this dialog as parent; clearing the property leaves
          // the previous element untouched.
          if ( _element != null )
            _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged( "Element" );
        }
      }
    }

    /// <summary>
    /// Reruns all five checks on every call; each passes a null error, so none of them flags a
    /// property.
    /// </summary>
    override protected void Validate()
    {
      ValidateName();
      ValidateDescription();
      ValidateElement();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    private void ValidateName()
    {
      string validationError = null;

      SetValidationError( "Name",  validationError);
    }

    private void ValidateDescription()
    {
      string validationError = null;

      SetValidationError( "Description",  validationError);
    }

    private void ValidateElement()
    {
      string validationError = null;

      SetValidationError( "Element",  validationError);
    }

    override protected List<ViewModel> GetChildren()
    {
      // Appends the element to the base children so that both are returned together.
      List<ViewModel> children = base.GetChildren();
      children.Add( _element );
      return children;
    }

    override protected void AddChild( ViewModel childViewModel, string propertyName )
    {
      switch ( propertyName )
      {
        case "Element":
          // Stores the child straight into the field, bypassing the setter's validation and change
          // event.
          _element = (ElementViewModel)childViewModel;
          break;
        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }
      // Applied after either branch, so children taken by the base class are parented here too.
      childViewModel.SetParentViewModel(this);
    }


    override protected void CopyFromViewData(ViewData viewData)
    {
      StandardPortRealizesDialogData typedViewData = (StandardPortRealizesDialogData)viewData;
      Name = typedViewData.Name;
      Description = typedViewData.Description;
      // Four setters run here and each revalidates when its value changes, so a single load can
      // trigger up to four validation passes.
      TabPositionSettings = typedViewData.TabPositionSettings;
      Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element) : null;
    }

    override protected void CopyToViewData(ViewData viewData)
    {
      StandardPortRealizesDialogData typedViewData = (StandardPortRealizesDialogData)viewData;
      typedViewData.Name = Name;
      typedViewData.Description = Description;
      // A missing element is written back as null; otherwise the element supplies its own
      // ElementViewData.
      typedViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
      typedViewData.TabPositionSettings = TabPositionSettings;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only this dialog's entity is observed, and none when EntityId is null.
      if (EntityId != null) yield return EntityId;
    }

    public string TabPositionSettings
    {
      get
      {
        return _tabPositionSettings;
      }
      set
      {
        // Uses the same store, revalidate, announce order as the other string properties.
        if ( _tabPositionSettings != value )
        {
          string oldValue = _tabPositionSettings;
          _tabPositionSettings = value;
          Validate();
          FirePropertyChanged( "TabPositionSettings" );
        }
      }
    }

    private void ValidateTabPositionSettings()
    {
      string validationError = null;

      SetValidationError( "TabPositionSettings",  validationError);
    }

    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        // No Validate call here, so switching read-only mode leaves the validation state as it
        // was.
        if ( _isReadOnly != value )
        {
          _isReadOnly = value;
          FirePropertyChanged( "IsReadOnly" );
        }
      }
    }

    private void ValidateIsReadOnly()
    {
      string validationError = null;

      SetValidationError( "IsReadOnly",  validationError);
    }

  }
}
