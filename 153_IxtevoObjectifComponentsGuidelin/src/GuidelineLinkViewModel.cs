/*
 * Holds one link of a chapter, a URL and a display name, and copies both to and from
 * GuidelineLinkViewData. Each setter ignores an unchanged value, re-runs Validate and then
 * notifies; the only rule is that the URL must be non-empty. A link failing it is removed from the
 * chapter's view data when the chapter saves.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using GuidelineViewDatas;
using CoreComponent.CoreViewServices;

[ViewModel(typeof(GuidelineLinkViewData))]
public class GuidelineLinkViewModel : ValidatingViewModel
{
    private string _url;
    private string _name;

    /// <summary>
    /// <see cref="Url"/>.
    /// </summary>
    public string Url
    {
        get => _url;
        set
        {
            if (_url != value)
            {
                string oldValue = _url;
                _url = value;

                Validate();

                FirePropertyChanged(nameof(Url));
            }
        }
    }

    public GuidelineLinkViewModel()
    {
        // Validates at once, so a new link with no URL starts invalid.
        Validate();
    }

    protected override void Validate()
    {
        ValidateUrl();
        ValidateName();
    }

    private void ValidateUrl()
    {
        string result = null;

        // Null or empty fails; a URL of only spaces passes.
        if (string.IsNullOrEmpty(_url))
        {
            result = LocalizationService.Localize("GuidelineLinkView_Validation_UrlIsEmpty");
        }

        SetValidationError(nameof(Url), result);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var guidelineLinkViewData = (GuidelineLinkViewData)viewData;

        Url = guidelineLinkViewData.Url;
        Name = guidelineLinkViewData.Name;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var guidelineLinkViewData = (GuidelineLinkViewData)viewData;
        guidelineLinkViewData.Url = Url;
        guidelineLinkViewData.Name = Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }

    /// <summary>
    /// <see cref="Name"/>.
    /// </summary>
    public string Name
    {
        get => _name;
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

    private void ValidateName()
    {
        string result = null;

        SetValidationError(nameof(Name), result);
    }
}
