/*
 * Holds the state of a dialog that edits a block interface operation: name, description,
 * declaration, an element child it owns, a read-only flag, and a ProcessResultAction callback
 * slot. Every setter except IsReadOnly reruns Validate before raising its change event. The only
 * real rule requires a non-empty name and reports a localized message otherwise. CopyFromViewData
 * and CopyToViewData move description, name, declaration and element between the model and
 * BlockInterfaceOperationDialogData, while GetChildren and AddChild keep the element parented to
 * this dialog.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModelAttribute(typeof(BlockInterfaceOperationDialogData))]
  public class BlockInterfaceOperationDialogModel : ValidatingViewModel, IDialogModel
  {
    /// <summary>
    /// A callback that takes a ViewModel; this class only stores it and never invokes it.
    /// </summary>
    public Action<ViewModel> ProcessResultAction { get; set; }
    private string _description;
    private string _name;
    private string _declaration;
    private ElementViewModel _element;
    /// <summary>
    /// IsReadOnly is not copied to or from the view data anywhere in this class.
    /// </summary>
    private bool _isReadOnly;

    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        // Follows the same order as Name: store the value, revalidate every property, then
        // announce the change; an unchanged value does nothing.
        if ( _description != value )
        {
          string oldValue = _description;
          _description = value;
          Validate();
          FirePropertyChanged( "Description" );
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
        if ( _name != value )
        {
          string oldValue = _name;
          _name = value;
          Validate();
          FirePropertyChanged( "Name" );
        }
      }
    }

    public BlockInterfaceOperationDialogModel()
    {
    }

    /// <summary>
    /// Each call refreshes all six validation entries, so the Name error is recomputed whenever any
    /// validated property is set.
    /// </summary>
    override protected void Validate()
    {
      ValidateDescription();
      ValidateName();
      ValidateDeclaration();
      ValidateElement();
      ValidateIsReadOnly();
      ValidateProcessResultAction();
    }

    private void ValidateDescription()
    {
      string validationError = null;

      SetValidationError( "Description",  validationError);
    }

    private void ValidateName()
    {
      string validationError = null;

      // Both null and "" fail. For example, setting Name to "" stores the localized
      // GenericDialog_Validation_NameIsEmpty text, and setting it to "Op1" afterwards passes null
      // instead.
      if (string.IsNullOrEmpty(_name))
        validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      SetValidationError( "Name",  validationError);
    }

    override protected List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add( _element );
      return children;
    }

    override protected void AddChild( ViewModel childViewModel, string propertyName )
    {
      switch ( propertyName )
      {
        // Direct field assignment, so restoring the element this way raises no change event and
        // runs no validation.
        case "Element":
          _element = (ElementViewModel)childViewModel;
          break;
        default:
          base.AddChild( childViewModel, propertyName );
          break;
      }
      // Every child, whichever branch stored it, is parented to this dialog.
      childViewModel.SetParentViewModel(this);
    }


    override protected void CopyFromViewData(ViewData viewData)
    {
      BlockInterfaceOperationDialogData typedViewData = (BlockInterfaceOperationDialogData)viewData;
      Description = typedViewData.Description;
      Name = typedViewData.Name;
      Declaration = typedViewData.Declaration;
      // A null element in the data sets Element to null; otherwise the factory supplies the
      // element view model with this dialog as owner.
      Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element) : null;
    }

    override protected void CopyToViewData(ViewData viewData)
    {
      BlockInterfaceOperationDialogData typedViewData = (BlockInterfaceOperationDialogData)viewData;
      typedViewData.Description = Description;
      typedViewData.Name = Name;
      typedViewData.Declaration = Declaration;
      // The element is written back as its own ElementViewData, or as null when no element is set.
      typedViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only the dialog's own entity is observed, and nothing at all when EntityId is null.
      if (EntityId != null) yield return EntityId;
    }

    private void ValidateDeclaration()
    {
      string validationError = null;

      SetValidationError( "Declaration",  validationError);
    }

    public string Declaration
    {
      get
      {
        return _declaration;
      }
      set
      {
        if ( _declaration != value )
        {
          string oldValue = _declaration;
          _declaration = value;
          Validate();
          FirePropertyChanged( "Declaration" );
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
          if ( _element != null )
            _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged( "Element" );
        }
      }
    }

    private void ValidateElement()
    {
      string validationError = null;

      SetValidationError( "Element",  validationError);
    }

    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      // Unlike the other setters, this one skips Validate, so toggling read-only mode changes no
      // validation state.
      set
      {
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

    private void ValidateProcessResultAction()
    {
      string validationError = null;

      SetValidationError( "ProcessResultAction",  validationError);
    }
  }
}
