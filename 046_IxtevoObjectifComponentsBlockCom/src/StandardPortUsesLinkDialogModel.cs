/*
 * Wraps a StandardPortUsesDialogModel as the SemanticElement child of a link dialog, together with
 * a read-only flag. CopyFromViewData obtains the child through ViewModelFactory.GetOrCreate from
 * StandardPortUsesLinkDialogData. CopyToViewData stores the child's own StandardPortUsesDialogData
 * back. AddChild and GetChildren keep the child parented to this object.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModelAttribute(typeof(StandardPortUsesLinkDialogData))]
  public class StandardPortUsesLinkDialogModel : ValidatingViewModel
  {
    private StandardPortUsesDialogModel _semanticElement;
    private bool _isReadOnly;

    public StandardPortUsesLinkDialogModel()
    {
    }

    public StandardPortUsesDialogModel SemanticElement
    {
      get
      {
        return _semanticElement;
      }
      set
      {
        if ( _semanticElement != value )
        {
          _semanticElement = value;
          // The parent is set only for a non-null child; replacing the child with null leaves the
          // old one untouched.
          if ( _semanticElement != null )
            _semanticElement.SetParentViewModel(this);
          Validate();
          FirePropertyChanged( "SemanticElement" );
        }
      }
    }


    /// <summary>
    /// Both checks pass a null error, so this link dialog itself reports no validation problems.
    /// </summary>
    override protected void Validate()
    {
      ValidateSemanticElement();
      ValidateIsReadOnly();
    }

    private void ValidateSemanticElement()
    {
      string validationError = null;

      SetValidationError( "SemanticElement",  validationError);
    }

    override protected List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add( _semanticElement );
      return children;
    }

    override protected void AddChild( ViewModel childViewModel, string propertyName )
    {
      switch ( propertyName )
      {
        case "SemanticElement":
          // Direct field write, so restoring the child raises no change event and runs no
          // validation.
          _semanticElement = (StandardPortUsesDialogModel)childViewModel;
          break;
        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }
      // Runs after either branch, parenting every added child to this object.
      childViewModel.SetParentViewModel(this);
    }


    override protected void CopyFromViewData(ViewData viewData)
    {
      StandardPortUsesLinkDialogData typedViewData = (StandardPortUsesLinkDialogData)viewData;
      // Null in the data clears SemanticElement; otherwise the factory supplies the child with
      // this object as owner.
      SemanticElement = typedViewData.SemanticElement != null ? ViewModelFactory.GetOrCreate<StandardPortUsesDialogModel>(this, typedViewData.SemanticElement) : null;
    }

    override protected void CopyToViewData(ViewData viewData)
    {
      StandardPortUsesLinkDialogData typedViewData = (StandardPortUsesLinkDialogData)viewData;
      // The child is written back as its own StandardPortUsesDialogData, or as null when no child
      // is set.
      typedViewData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<StandardPortUsesDialogData>() : null;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
    }

    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        // Skips Validate, unlike the SemanticElement setter.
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
