/*
 * Holds one test case step shown in a dialog: its name, description, position, deletion flag and
 * the id of its element position, copied to and from a TestCaseDialogTestCaseStepViewData. Each
 * setter runs Validate and raises PropertyChanged only when the value changes, and each validation
 * step passes a null message. IsExpandedText is display state only: loading resets it, saving
 * leaves it out, and it is listed among the properties ignored for the dirty flag.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  /// <summary>
  ///   Data model of the TestCaseDialogTestCaseStepViewData
  /// </summary>
  [ViewModel(typeof(TestCaseDialogTestCaseStepViewData))]
  public class TestCaseDialogTestCaseStepViewModel : ValidatingViewModel
  {
    private bool _isDeleted;
    private string _stepDescription;
    private string _name;
    private long _position;
    private EntityId _elementPositionId;
    private bool _isExpandedText;

    /// <summary>
    ///   Initializes a new instance of the TestCaseDialogTestCaseStepViewModel class.
    /// </summary>
    public TestCaseDialogTestCaseStepViewModel()
    {
    }

    // Generated validation methods follow
    protected override void Validate()
    {
      ValidateIsDeleted();
      ValidateStepDescription();
      ValidateName();
      ValidatePosition();
      ValidateElementPositionId();
      ValidateIsExpandedText();
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (TestCaseDialogTestCaseStepViewData)viewData;
      IsDeleted = data.IsDeleted;
      StepDescription = data.StepDescription;
      Name = data.Name;
      Position = data.Position;
      ElementPositionId = data.ElementPositionId;
      // This value is not read from the view data, so every load collapses the step text again,
      // whatever the user had expanded.
      IsExpandedText = false;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (TestCaseDialogTestCaseStepViewData)viewData;
      // IsExpandedText is left out here, so its value never reaches the view data.
      data.IsDeleted = IsDeleted;
      data.StepDescription = StepDescription;
      data.Name = Name;
      data.Position = Position;
      data.ElementPositionId = ElementPositionId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields this step's own id first, then the id of its element position when one is set, so
      // both entities are observed.
      if (EntityId != null) yield return EntityId;
      if(ElementPositionId != null)
        yield return ElementPositionId;
    }

    /// <summary>
    /// Display of the step text regardless of its length. Set to false by default and doesn't make the element dirty.
    /// </summary>
    public bool IsExpandedText
    {
      get
      {
        return _isExpandedText;
      }
      set
      {
        // Like the other setters, this one skips validation and the change event when the current
        // value is set again.
        if (_isExpandedText != value)
        {
          _isExpandedText = value;
          Validate();
          FirePropertyChanged("IsExpandedText");
        }
      }
    }

    public bool IsDeleted
    {
      get
      {
        return _isDeleted;
      }
      set
      {
        if (_isDeleted != value)
        {
          _isDeleted = value;
          Validate();
          FirePropertyChanged("IsDeleted");
        }
      }
    }

    public string StepDescription
    {
      get
      {
        return _stepDescription;
      }
      set
      {
        if (_stepDescription != value)
        {
          _stepDescription = value;
          Validate();
          FirePropertyChanged("StepDescription");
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

    public long Position
    {
      get
      {
        return _position;
      }
      set
      {
        if (_position != value)
        {
          _position = value;
          Validate();
          FirePropertyChanged("Position");
        }
      }
    }

    public EntityId ElementPositionId
    {
      get
      {
        return _elementPositionId;
      }
      set
      {
        // Unlike the other setters, this one always stores and validates the new id, and only the
        // event is guarded. Example: null to an id fires the event, null to null does not, and an
        // id replaced by one that EqualsIgnoreVersion calls equal is stored without an event.
        EntityId old = _elementPositionId;
        _elementPositionId = value;
        Validate();
        if (old == null && _elementPositionId != null || old != null && !old.EqualsIgnoreVersion(_elementPositionId))
        {
          FirePropertyChanged("ElementPositionId");
        }
      }
    }
    // Generated validation methods end

    private void ValidateIsDeleted()
    {
      // The message stays null, so this step passes no error text for the property; the other
      // validators follow the same pattern.
      string message = null;
      SetValidationError("IsDeleted", message);
    }

    private void ValidateStepDescription()
    {
      string message = null;
      SetValidationError("StepDescription", message);
    }

    private void ValidateName()
    {
      string message = null;
      SetValidationError("Name", message);
    }

    private void ValidatePosition()
    {
      string message = null;
      SetValidationError("Position", message);
    }

    private void ValidateElementPositionId()
    {
      string message = null;
      SetValidationError("ElementPositionId", message);
    }

    private void ValidateIsExpandedText()
    {
      string message = null;
      SetValidationError("IsExpandedText", message);
    }

    protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
    {
      get
      {
        // Naming IsExpandedText here adds it to the properties ignored when setting the dirty
        // flag, so expanding the text does not mark the step as changed.
        return new string[] { nameof(IsExpandedText) };
      }
    }
  }
}
