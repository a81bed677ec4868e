/*
 * Holds the editable state of a RepresentsRshipDialogData dialog: name, note, tab position
 * settings, a read-only flag and a nested ElementViewModel. Data flows in through
 * CopyFromViewData, which obtains the element view model from ViewModelFactory with this dialog as
 * parent, and out through CopyToViewData, which asks the element for its ElementViewData.
 * RepresentsLinkDialogModel reads IsReadOnly from this class to answer its own IsReadOnly. Setters
 * that change a value rerun the whole Validate pass before notifying listeners.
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
  [ViewModel(typeof (RepresentsRshipDialogData))]
  public class RepresentsRshipDialogModel : ValidatingViewModel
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
        // Strings compare by value; an equal name leaves validation state and listeners untouched.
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

      set
      {
        // Only a different instance is stored; a non-null newcomer is given this dialog as parent,
        // matching what AddChild does for children attached by name.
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

    /// <summary>
    /// Validates every property on each call, including IsReadOnly, even though the IsReadOnly
    /// setter itself never calls Validate.
    /// </summary>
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
    /// The returned list is the base list plus _element, which is added even when null.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        var children = base.GetChildren();

        children.Add(_element);

        return children;
    }

    /// <summary>
    /// Children under "Element" are written to the field directly, without the setter's Validate
    /// and notification; all children end up with this dialog as parent.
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

    /// <summary>
    /// Four setters that call Validate run here in this order, so one copy can run Validate up to
    /// four times, once for each property whose value changed.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var typedData = (RepresentsRshipDialogData)viewData;
            
        Name = typedData.Name;
        Note = typedData.Note;
        TabPositionSettings = typedData.TabPositionSettings;
            
          Element = (typedData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedData.Element) : null;
    }

    /// <summary>
    /// IsReadOnly is not copied in either direction, so it keeps whatever value was set on this
    /// model.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        var typedData = (RepresentsRshipDialogData)viewData;
        typedData.Name = Name;
        typedData.Note = Note;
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
