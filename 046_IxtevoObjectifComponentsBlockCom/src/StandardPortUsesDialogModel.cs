/*
 * Holds the state of the StandardPortUses dialog: name, description, a tab position settings
 * string, an element child it owns, and a read-only flag. Changing any of the first four
 * revalidates all properties before the change event is raised, although every check here passes a
 * null error. StandardPortUsesDialogData is the source for CopyFromViewData and the target for
 * CopyToViewData, which move those four values. AddChild and GetChildren keep the element
 * registered with this dialog as parent. This model is also the child type that
 * StandardPortUsesLinkDialogModel wraps.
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
  [ViewModelAttribute(typeof(StandardPortUsesDialogData))]
  public class StandardPortUsesDialogModel : ValidatingViewModel
  {
    private string _name;
    private string _description;
    private ElementViewModel _element;
    private string _tabPositionSettings;
    private bool _isReadOnly;

    public StandardPortUsesDialogModel()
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
        // Validation is refreshed before "Name" is raised, so listeners read up-to-date errors; an
        // equal string changes nothing.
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
          // A null element is stored without any parent call, and the old element keeps its parent
          // link.
          if ( _element != null )
            _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged( "Element" );
        }
      }
    }

    /// <summary>
    /// Every property's check runs on each call, so one change rewrites all five entries, each with
    /// a null error.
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
      // Adds the element to the list from the base class so callers receive both together.
      List<ViewModel> children = base.GetChildren();
      children.Add( _element );
      return children;
    }

    override protected void AddChild( ViewModel childViewModel, string propertyName )
    {
      switch ( propertyName )
      {
        case "Element":
          // Writing the field directly means no Validate call and no "Element" event while
          // children are being restored.
          _element = (ElementViewModel)childViewModel;
          break;
        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }
      // Runs after both branches, so every added child ends up parented to this dialog.
      childViewModel.SetParentViewModel(this);
    }


    override protected void CopyFromViewData(ViewData viewData)
    {
      StandardPortUsesDialogData typedViewData = (StandardPortUsesDialogData)viewData;
      Name = typedViewData.Name;
      Description = typedViewData.Description;
      TabPositionSettings = typedViewData.TabPositionSettings;
      // A null element in the data sets Element to null; otherwise the factory returns the element
      // model with this dialog as owner.
      Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element) : null;
    }

    override protected void CopyToViewData(ViewData viewData)
    {
      StandardPortUsesDialogData typedViewData = (StandardPortUsesDialogData)viewData;
      typedViewData.Name = Name;
      typedViewData.Description = Description;
      // Writes null when there is no element, otherwise the element's own ElementViewData.
      typedViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
      typedViewData.TabPositionSettings = TabPositionSettings;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields the dialog's own EntityId when it is set, otherwise nothing.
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
        // Stored, then revalidated, then announced, in the same order as the other editable
        // strings.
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
        // Skips Validate, so the read-only flag never alters validation results on its own.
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
