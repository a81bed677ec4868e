/*
 * Holds a chapter's reference to another element: its id, its name and a hierarchy string, all
 * loaded from GuidelineReferenceItemViewData. Only ElementId is written back on save. None of the
 * validation checks records an error. Both this item's own entity and the referenced element are
 * returned as observed ids.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using GuidelineViewDatas;

[ViewModel(typeof(GuidelineReferenceItemViewData))]
public class GuidelineReferenceItemViewModel : ValidatingViewModel
{
    private string _elementName;
    private EntityId _elementId;
    private string _stereoTypeHierarchy;

    public string ElementName
    {
        get => _elementName;
        // Internal setter with no Validate call, so only code in this assembly, such as the load
        // below, changes the name.
        internal set
        {
            if (_elementName != value)
            {
                _elementName = value;
                FirePropertyChanged(nameof(ElementName));
            }
        }
    }

    public EntityId ElementId
    {
        get => _elementId;
        // Unlike the other setters, the value is always stored and validated. The notification
        // fires only when the id goes from null to set, or when the old id differs from the new
        // one ignoring version, since && binds before ||. Example: the same element with a newer
        // version is stored but raises no notification.
        set
        {
            EntityId oldValue = _elementId;
            _elementId = value;

            Validate();

            if (oldValue == null && _elementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId))
            {
                FirePropertyChanged(nameof(ElementId));
            }
        }
    }

    public GuidelineReferenceItemViewModel()
    {
    }

    protected override void Validate()
    {
        ValidateElementName();
        ValidateElementId();
        ValidateStereoTypeHierarchy();
    }

    private void ValidateElementName()
    {
        string result = null;

        SetValidationError(nameof(ElementName), result);
    }

    private void ValidateElementId()
    {
        string result = null;

        SetValidationError(nameof(ElementId), result);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var guidelineReferenceItemViewData = (GuidelineReferenceItemViewData)viewData;

        ElementName = guidelineReferenceItemViewData.ElementName;
        ElementId = guidelineReferenceItemViewData.ElementId;
        StereoTypeHierarchy = guidelineReferenceItemViewData.StereoTypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var guidelineReferenceItemViewData = (GuidelineReferenceItemViewData)viewData;
        // Only the element id is sent back; ElementName and StereoTypeHierarchy are not written.
        guidelineReferenceItemViewData.ElementId = ElementId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        // Yields this item's EntityId and then the referenced ElementId, each only when set, so
        // zero, one or two ids come back.
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (ElementId != null)
        {
            yield return ElementId;
        }
    }

    /// <summary>
    /// <see cref="StereoTypeHierarchy"/>.
    /// </summary>
    public string StereoTypeHierarchy
    {
        get => _stereoTypeHierarchy;
        set
        {
            if (_stereoTypeHierarchy != value)
            {
                string oldValue = _stereoTypeHierarchy;
                _stereoTypeHierarchy = value;

                Validate();

                FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
        }
    }

    private void ValidateStereoTypeHierarchy()
    {
        string result = null;

        SetValidationError(nameof(StereoTypeHierarchy), result);
    }
}
