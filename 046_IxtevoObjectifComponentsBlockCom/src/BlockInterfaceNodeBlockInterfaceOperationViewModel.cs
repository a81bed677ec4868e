/*
 * Presents one operation entry of a block interface node to the UI. It holds the operation's name,
 * stereotype name, stereotype id and stereotype hierarchy, plus an element child view model that
 * it owns. CopyFromViewData fills the properties through their setters, so each changed value is
 * revalidated and announced; CopyToViewData writes back only Name and the element's view data.
 * GetChildren and AddChild keep the element registered with this object as its parent. The two
 * entity-id methods report which entities the model observes and which one is its command context.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof(BlockInterfaceNodeBlockInterfaceOperationViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class BlockInterfaceNodeBlockInterfaceOperationViewModel : ValidatingViewModel
  {
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // The value is stored first and Validate runs before the change event, so handlers of
        // "Name" already see the refreshed validation state; assigning an equal string does
        // neither.
        if ( _name != value )
        {
          string oldValue = _name;
          _name = value;
          Validate();
          FirePropertyChanged( "Name" );
        }
      }
    }

    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Internal, so code outside this assembly can read the value but not set it; unlike Name, a
      // change here does not trigger validation.
      internal set
      {
        if ( _stereoTypeName != value )
        {
          _stereoTypeName = value;
          FirePropertyChanged( "StereoTypeName" );
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        // The field is always overwritten, but the event fires only when the id goes from null to
        // a value, or when EqualsIgnoreVersion reports the old and new ids as different. Going
        // from null to null, or between ids it calls equal, stays silent.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ( ((oldValue == null) && (_stereoTypeId != null)) ||
             ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))) )
          FirePropertyChanged( "StereoTypeId" );
      }
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      set
      {
        if ( _stereoTypeHierarchy != value )
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged( "StereoTypeHierarchy" );
        }
      }
    }

    public ElementViewModel ElementView
    {
      get
      {
        return _elementView;
      }
      set
      {
        if ( _elementView != value )
        {
          _elementView = value;
          // Only a non-null element gets this object as its parent; setting null drops the
          // reference without touching the previous element.
          if ( _elementView != null )
            _elementView.SetParentViewModel(this);
          Validate();
          FirePropertyChanged( "ElementView" );
        }
      }
    }

    public BlockInterfaceNodeBlockInterfaceOperationViewModel()
    {
    }

    /// <summary>
    /// Runs every per-property check on each call, so changing one property rewrites the validation
    /// entries of all five, each with a null error.
    /// </summary>
    override protected void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateStereoTypeHierarchy();
      ValidateElementView();
    }

    private void ValidateName()
    {
      string validationError = null;

      SetValidationError( "Name",  validationError);
    }

    private void ValidateStereoTypeName()
    {
      string validationError = null;

      SetValidationError( "StereoTypeName",  validationError);
    }

    private void ValidateStereoTypeId()
    {
      string validationError = null;

      SetValidationError( "StereoTypeId",  validationError);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string validationError = null;

      SetValidationError( "StereoTypeHierarchy",  validationError);
    }

    private void ValidateElementView()
    {
      string validationError = null;

      SetValidationError( "ElementView",  validationError);
    }

    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;
    private ElementViewModel _elementView;

    override protected List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add( _elementView );
      return children;
    }

    override protected void AddChild( ViewModel childViewModel, string propertyName )
    {
      // Restoring "ElementView" writes the field directly and skips the setter, so no validation
      // or change event happens; other names go to the base class.
      switch ( propertyName )
      {
        case "ElementView":
          _elementView = (ElementViewModel)childViewModel;
          break;

        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }
      // Runs for every child, including those the base class stored, so each added child is
      // parented to this object.
      childViewModel.SetParentViewModel(this);
    }


    override protected void CopyFromViewData(ViewData viewData)
    {
      BlockInterfaceNodeBlockInterfaceOperationViewData typedViewData = (BlockInterfaceNodeBlockInterfaceOperationViewData)viewData;
      StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
      Name = typedViewData.Name;
      StereoTypeName = typedViewData.StereoTypeName;
      StereoTypeId = typedViewData.StereoTypeId;
      // A null element in the data clears ElementView; otherwise ViewModelFactory.GetOrCreate
      // supplies the element with this object as owner.
      ElementView = typedViewData.ElementView != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.ElementView) : null;
    }

    override protected void CopyToViewData(ViewData viewData)
    {
      BlockInterfaceNodeBlockInterfaceOperationViewData typedViewData = (BlockInterfaceNodeBlockInterfaceOperationViewData)viewData;
      typedViewData.Name = Name;
      // Only Name and the element's view data are written back; the stereotype fields on the
      // target keep whatever they held.
      typedViewData.ElementView = ElementView != null ? ElementView.GetViewData<ElementViewData>() : null;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields zero, one or two ids: the model's own EntityId and its stereotype id, each skipped
      // when null.
      if (EntityId != null) yield return EntityId;
      if (StereoTypeId != null) yield return StereoTypeId;
    }

    override protected IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // Yields exactly one value, the model's EntityId, with no null check.
      yield return EntityId;
    }
  }
}
