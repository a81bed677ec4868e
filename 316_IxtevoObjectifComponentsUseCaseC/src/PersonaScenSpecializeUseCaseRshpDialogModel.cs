/*
 * Backs a dialog for a PersonaScenSpecializeUseCaseRshpDialogData record: a name, a note, tab
 * position settings, a read-only flag and one nested ElementViewModel child. CopyFromViewData
 * builds or reuses the child through ViewModelFactory and fills the simple properties, and
 * CopyToViewData writes the name, note, element view data and tab settings back. Setters that
 * change a value rerun Validate and raise a change notification, and any element assigned is given
 * this dialog as parent. IsReadOnly is held only in this model and is never read from or written
 * to the view data.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  [ViewModel(typeof (PersonaScenSpecializeUseCaseRshpDialogData))]
  public class PersonaScenSpecializeUseCaseRshpDialogModel : ValidatingViewModel
  {
        #region Name

    private string _name;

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
                    string oldValue = _name;

          _name = value;

          Validate();

          FirePropertyChanged(nameof(Name));
        }
      }
    }

    #endregion


        #region Note

    private string _note;

    public string Note
    {
      get
      {
        return _note;
      }

      set
      {
        if (_note != value)
        {
                    string oldValue = _note;

          _note = value;

          Validate();

          FirePropertyChanged(nameof(Note));
        }
      }
    }

    #endregion


        #region Element
    private ElementViewModel _element;

    public ElementViewModel Element
    {
      get
      {
         return _element;
      }

      // Compares references, so assigning the same instance does nothing; a new non-null element
      // gets this dialog as parent before validation and notification run.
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

          FirePropertyChanged(nameof(Element));
        }
      }
    }
    #endregion

    protected override void Validate()
    {
      ValidateName();
      ValidateNote();
      ValidateElement();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    private void ValidateName()
    {
      string validationError = null;

      SetValidationError(nameof(Name), validationError);
    }

    private void ValidateNote()
    {
      string validationError = null;

      SetValidationError(nameof(Note), validationError);
    }

    private void ValidateElement()
    {
        string validationError = null;

        SetValidationError("Element", validationError);
    }


    /// <summary>
    /// Appends _element to the base children as it stands, including when it is null.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        var children = base.GetChildren();

        children.Add(_element);

        return children;
    }

    /// <summary>
    /// A child matched to "Element" is stored straight into the field, bypassing the setter, so no
    /// Validate call or change notification happens; any other property name goes to the base
    /// class. Either way, the child is given this dialog as parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "Element")
        {
            _element = (ElementViewModel)childViewModel;

        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var typedData = (PersonaScenSpecializeUseCaseRshpDialogData)viewData;
            
        Name = typedData.Name;
        Note = typedData.Note;
        TabPositionSettings = typedData.TabPositionSettings;
            
          // Element is assigned last, after the string properties; a null element in the view data
          // clears the child rather than keeping the previous one.
          Element = (typedData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedData.Element) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var typedData = (PersonaScenSpecializeUseCaseRshpDialogData)viewData;
        typedData.Name = Name;
        typedData.Note = Note;
            // The child produces its own view data through GetViewData, so edits made inside the
            // element travel back with the dialog.
            typedData.Element = (Element != null) ? Element.GetViewData<ElementViewData>() : null;
        typedData.TabPositionSettings = TabPositionSettings;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
         if (EntityId != null)
         {
           yield return EntityId;
         }
    }
        #region TabPositionSettings

    private string _tabPositionSettings;

    public string TabPositionSettings
    {
      get
      {
        return _tabPositionSettings;
      }

      set
      {
        if (_tabPositionSettings != value)
        {
                    string oldValue = _tabPositionSettings;

          _tabPositionSettings = value;

          Validate();

          FirePropertyChanged(nameof(TabPositionSettings));
        }
      }
    }

    #endregion

    private void ValidateTabPositionSettings()
    {
      string validationError = null;

      SetValidationError(nameof(TabPositionSettings), validationError);
    }


        #region IsReadOnly

    private bool _isReadOnly;

    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }

      // A change only raises a notification; no Validate call follows, unlike the other setters.
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
            FirePropertyChanged(nameof(IsReadOnly));
        }
      }
    }

    #endregion

    private void ValidateIsReadOnly()
    {
      string validationError = null;

      SetValidationError(nameof(IsReadOnly), validationError);
    }

  }
}
