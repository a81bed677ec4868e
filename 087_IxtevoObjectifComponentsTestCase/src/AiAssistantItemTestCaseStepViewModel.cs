/*
 * View model for one AI assistant test case step; it mirrors AiAssistantItemTestCaseStepViewData
 * through CopyFromViewData and CopyToViewData. Each property setter stores the value, runs
 * Validate and raises a change notification, so loading view data through the setters also
 * revalidates. Every Validate* method passes a null message to SetValidationError, which clears
 * any error on its property. GetObservedEntityIds reports the step's own id and its element
 * position id, skipping any that are null.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;

[ViewModel(typeof(AiAssistantItemTestCaseStepViewData))]
public class AiAssistantItemTestCaseStepViewModel : ValidatingViewModel
{
    private string? _stepDescription;
    public string? StepDescription
    {
        get => _stepDescription;
        set
        {
            if (_stepDescription == value) return;
            _ = _stepDescription;
            _stepDescription = value;
            Validate();
            FirePropertyChanged();
        }
    }

    private string? _name;
    public string? Name
    {
        get => _name;
        set
        {
            if (_name == value) return;
            _ = _name;
            _name = value;
            Validate();
            FirePropertyChanged();
        }
    }

    private long _position;
    public long Position
    {
        get => _position;
        set
        {
            if (_position == value) return;
            _ = _position;
            _position = value;
            Validate();
            FirePropertyChanged();
        }
    }

    /// <summary>
    /// Unlike the other setters, this one compares ids with EqualsIgnoreVersion, and it always
    /// stores the new value and runs Validate. Notification fires only on a real change. For
    /// example, replacing an id with one that differs only in version stores the new one but raises
    /// no notification.
    /// </summary>
    private EntityId? _elementPositionId;
    public EntityId? ElementPositionId
    {
        get => _elementPositionId;
        set
        {
            var hasChanged = _elementPositionId is null
                ? value is not null
                : !_elementPositionId.EqualsIgnoreVersion(value);
            _elementPositionId = value;
            Validate();
            if (hasChanged)
                FirePropertyChanged();
        }
    }

    /// <summary>
    /// Runs the five property checks in turn; each passes a null message, so after any setter call
    /// no property of this view model holds a validation error.
    /// </summary>
    protected override void Validate()
    {
        ValidateStepDescription();
        ValidateName();
        ValidatePosition();
        ValidateElementPositionId();
        ValidateIsExpandedText();
    }

    private void ValidateStepDescription()
    {
        const string? errorMessage = null;
        SetValidationError("StepDescription", errorMessage);
    }

    private void ValidateName()
    {
        const string? errorMessage = null;
        SetValidationError("Name", errorMessage);
    }

    private void ValidatePosition()
    {
        const string? errorMessage = null;
        SetValidationError(nameof(Position), errorMessage);
    }

    private void ValidateElementPositionId()
    {
        const string? errorMessage = null;
        SetValidationError(nameof(ElementPositionId), errorMessage);
    }

    /// <summary>
    /// The cast throws if the view data has another type. Each assignment goes through its setter,
    /// so every property that changes is revalidated and notified.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var viewDataCasted = (AiAssistantItemTestCaseStepViewData)viewData;
        StepDescription = viewDataCasted.StepDescription;
        Name = viewDataCasted.Name;
        Position = viewDataCasted.Position;
        ElementPositionId = viewDataCasted.ElementPositionId;
    }

    /// <summary>
    /// Writes back the same four properties that CopyFromViewData reads; IsExpandedText is not part
    /// of the view data.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        var viewDataCasted = (AiAssistantItemTestCaseStepViewData)viewData;
        viewDataCasted.StepDescription = StepDescription;
        viewDataCasted.Name = Name;
        viewDataCasted.Position = Position;
        viewDataCasted.ElementPositionId = ElementPositionId;
    }

    /// <summary>
    /// Yields zero, one or two ids, depending on which of EntityId and ElementPositionId are set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
        if (ElementPositionId != null)
        {
            yield return ElementPositionId;
        }
    }

    /// <summary>
    /// Held only in this view model: neither copy method reads or writes it, so it is lost when the
    /// view model is rebuilt from view data.
    /// </summary>
    private bool _isExpandedText;
    public bool IsExpandedText
    {
        get => _isExpandedText;
        set
        {
            if (_isExpandedText != value)
            {
                _isExpandedText = value;
                Validate();
                FirePropertyChanged();
            }
        }
    }

    private void ValidateIsExpandedText()
    {
        const string? errorMessage = null;
        SetValidationError(nameof(IsExpandedText), errorMessage);
    }
}
