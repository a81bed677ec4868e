/*
 * Holds one guideline chapter's editable fields and its two child lists, further links and
 * reference items, and moves them to and from GuidelineChapterViewData. Every scalar setter
 * ignores an unchanged value, re-runs the full Validate pass and then raises a change
 * notification; only Headline has a rule. The child lists are private collections exposed through
 * read-only wrappers, so items go in through the CreateItemIn methods or AddChild and come out
 * through the RemoveItemFrom methods. On save, CopyToViewData writes all fields and lists, then
 * drops the link entries whose view model is invalid.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using GuidelineViewDatas;
using CoreComponent.CoreViewServices;

[ViewModel(typeof(GuidelineChapterViewData))]
public class GuidelineChapterViewModel : ValidatingViewModel
{
    /// <summary>
    /// Backing list for FurtherLinks; only this class changes it, and the public property wraps it
    /// read-only.
    /// </summary>
    private readonly ViewModelCollection<GuidelineLinkViewModel> _furtherLinks = [];

    private readonly ViewModelCollection<GuidelineReferenceItemViewModel> _childReferenceItems = [];

    private long _position;
    private string _headline;
    private string _subheadline;
    private string _content;
    private string _elementLinkLabel;
    private string _linkLabel;

    /// <summary>
    /// Reads base.IsValid directly, so the IsValid override below and its PropagateDialogValidation
    /// call are skipped here; only the links are checked, not the reference items.
    /// </summary>
    public bool SelfAndChildrenAreValid => base.IsValid && FurtherLinks.All(cur => cur.IsValid);

    /// <summary>
    /// Runs PropagateDialogValidation before reading the base result, so every caller of IsValid,
    /// including both save filters, gets the state after that step.
    /// </summary>
    public override bool IsValid
    {
        get
        {
            PropagateDialogValidation();
            return base.IsValid;
        }
    }

    /// <summary>
    /// <see cref="Position"/>.
    /// </summary>
    public long Position
    {
        get => _position;
        // Same pattern as every scalar setter here: an equal value is ignored; otherwise the field
        // is stored, all checks in Validate re-run, and only then is the change announced, so
        // listeners already see the updated errors.
        set
        {
            if (_position != value)
            {
                long oldValue = _position;
                _position = value;

                Validate();

                FirePropertyChanged(nameof(Position));
            }
        }
    }

    /// <summary>
    /// <see cref="Headline"/>.
    /// </summary>
    public string Headline
    {
        get => _headline;
        set
        {
            if (_headline != value)
            {
                string oldValue = _headline;
                _headline = value;

                Validate();

                FirePropertyChanged(nameof(Headline));
            }
        }
    }

    /// <summary>
    /// <see cref="Subheadline"/>.
    /// </summary>
    public string Subheadline
    {
        get => _subheadline;
        set
        {
            if (_subheadline != value)
            {
                string oldValue = _subheadline;
                _subheadline = value;

                Validate();

                FirePropertyChanged(nameof(Subheadline));
            }
        }
    }

    /// <summary>
    /// <see cref="Content"/>.
    /// </summary>
    public string Content
    {
        get => _content;
        set
        {
            if (_content != value)
            {
                string oldValue = _content;
                _content = value;

                Validate();

                FirePropertyChanged(nameof(Content));
            }
        }
    }

    /// <summary>
    /// Read-only view over _furtherLinks, assigned once in the constructor so it is never null.
    /// </summary>
    public ReadOnlyObservableCollection<GuidelineLinkViewModel> FurtherLinks { get; private set; }

    /// <summary>
    /// Creates a new item in FurtherLinks.  
    /// Add items to this collection using AddItemRequests.AddItemTo_ModelName_
    /// <param name="localInitialization">Create a child viewmodel instance only locally.</param>
    /// </summary>
    public GuidelineLinkViewModel CreateItemInFurtherLinks(bool localInitialization = true)
    {
        GuidelineLinkViewModel child;
        // The local path builds the child here and gives it this chapter's EntityId and this
        // chapter as parent; the other path goes through ViewModelService. Both paths end with the
        // same add below.
        if (localInitialization)
        {
            child = new GuidelineLinkViewModel();
            child.InitNew(EntityId, this);
        }
        else
        {
            // Create a viewmodel instance and load the child data from the server  
            child = ViewModelService.InitViewModel<GuidelineLinkViewModel>(this, 0, null);
        }

        _furtherLinks.Add(this, child);
        return child;
    }

    /// <summary>
    /// Remove an item from FurtherLinks.
    /// </summary>
    public void RemoveItemFromFurtherLinks(GuidelineLinkViewModel item)
    {
        // The returned value is discarded, so the caller is not told whether the item was in the
        // list.
        _ = _furtherLinks.Remove(item);
    }

    public ReadOnlyObservableCollection<GuidelineReferenceItemViewModel> ChildReferenceItems { get; private set; }

    /// <summary>
    /// Creates a new item in ChildReferenceItems.  
    /// Add items to this collection using AddItemRequests.AddItemTo_ModelName_
    /// <param name="localInitialization">Create a child viewmodel instance only locally.</param>
    /// </summary>
    public GuidelineReferenceItemViewModel CreateItemInChildReferenceItems(bool localInitialization = true)
    {
        GuidelineReferenceItemViewModel child;
        if (localInitialization)
        {
            child = new GuidelineReferenceItemViewModel();
            child.InitNew(EntityId, this);
        }
        else
        {
            // Create a viewmodel instance and load the child data from the server  
            child = ViewModelService.InitViewModel<GuidelineReferenceItemViewModel>(this, 0, null);
        }

        _childReferenceItems.Add(this, child);
        return child;
    }

    /// <summary>
    /// Remove an item from ChildReferenceItems.
    /// </summary>
    public void RemoveItemFromChildReferenceItems(GuidelineReferenceItemViewModel item)
    {
        _ = _childReferenceItems.Remove(item);
    }

    /// <summary>
    /// Both wrappers are built before anything else so the public list properties are never null;
    /// Validate then runs with every field unset, so a new chapter starts with the empty-headline
    /// error.
    /// </summary>
    public GuidelineChapterViewModel()
    {
        FurtherLinks = new ReadOnlyObservableCollection<GuidelineLinkViewModel>(_furtherLinks);
        ChildReferenceItems = new ReadOnlyObservableCollection<GuidelineReferenceItemViewModel>(_childReferenceItems);

        Validate();

        ObserveChildren(_furtherLinks);
        ObserveChildren(_childReferenceItems);
    }

    /// <summary>
    /// Re-runs every field check; each writes one entry keyed by its property name, and all checks
    /// except the headline one always write null.
    /// </summary>
    protected override void Validate()
    {
        ValidatePosition();
        ValidateHeadline();
        ValidateSubheadline();
        ValidateContent();
        ValidateFurtherLinks();
        ValidateChildReferenceItems();
        ValidateElementLinkLabel();
        ValidateLinkLabel();
    }

    private void ValidatePosition()
    {
        string result = null;

        SetValidationError(nameof(Position), result);
    }

    private void ValidateHeadline()
    {
        string result = null;

        // Null or empty fails; a headline made only of spaces passes.
        if (string.IsNullOrEmpty(_headline))
        {
            result = LocalizationService.Localize("GuidelineChapterView_Validation_HeadlineIsEmpty");
        }

        SetValidationError(nameof(Headline), result);
    }

    private void ValidateSubheadline()
    {
        string result = null;

        SetValidationError(nameof(Subheadline), result);
    }

    private void ValidateContent()
    {
        string result = null;

        SetValidationError(nameof(Content), result);
    }

    private void ValidateFurtherLinks()
    {
        string result = null;

        SetValidationError(nameof(FurtherLinks), result);
    }

    private void ValidateChildReferenceItems()
    {
        string result = null;

        SetValidationError(nameof(ChildReferenceItems), result);
    }

    /// <summary>
    /// Base children come first, then the links, then the reference items, each in list order.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();
        children.AddRange(_furtherLinks.Cast<ViewModel>());
        children.AddRange(_childReferenceItems.Cast<ViewModel>());
        return children;
    }

    /// <summary>
    /// Routes the child by the name of the list it belongs to; a child of the wrong type for that
    /// list throws InvalidCastException. The parent link is set after every branch, including the
    /// base one.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == nameof(FurtherLinks))
        {
            _furtherLinks.Add((GuidelineLinkViewModel)childViewModel);
        }
        else if (propertyName == nameof(ChildReferenceItems))
        {
            _childReferenceItems.Add((GuidelineReferenceItemViewModel)childViewModel);
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // Assigns through the public setters, so each changed field re-runs Validate and raises
        // its notification; the two child lists are filled afterwards from the view data
        // collections.
        var guidelineChapterViewData = (GuidelineChapterViewData)viewData;

        Position = guidelineChapterViewData.Position;
        Headline = guidelineChapterViewData.Headline;
        Subheadline = guidelineChapterViewData.Subheadline;
        Content = guidelineChapterViewData.Content;
        ElementLinkLabel = guidelineChapterViewData.ElementLinkLabel;
        LinkLabel = guidelineChapterViewData.LinkLabel;
        _furtherLinks.CopyFromViewDataCollection(this, guidelineChapterViewData.FurtherLinks);
        _childReferenceItems.CopyFromViewDataCollection(this, guidelineChapterViewData.ChildReferenceItems);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var guidelineChapterViewData = (GuidelineChapterViewData)viewData;
        guidelineChapterViewData.Position = Position;
        guidelineChapterViewData.Headline = Headline;
        guidelineChapterViewData.Subheadline = Subheadline;
        guidelineChapterViewData.Content = Content;
        guidelineChapterViewData.ElementLinkLabel = ElementLinkLabel;
        guidelineChapterViewData.LinkLabel = LinkLabel;
        guidelineChapterViewData.FurtherLinks = _furtherLinks.GetViewDataCollection<GuidelineLinkViewData>();
        guidelineChapterViewData.ChildReferenceItems = _childReferenceItems.GetViewDataCollection<GuidelineReferenceItemViewData>();

        // Must run after FurtherLinks is copied above, because it prunes that freshly built view
        // data collection.
        UpdateLinksForSave(guidelineChapterViewData);
    }

    /// <summary>
    /// Updates the links list data by removing invalid links, so invalid links won't
    /// be saved. We know the links list is validated. Thus, invalid links should be ignored.
    /// </summary>
    /// <param name="chapterDialogData">The GuidelineChapterViewData.</param>
    private void UpdateLinksForSave(GuidelineChapterViewData chapterDialogData)
    {
        // Matches each link entry to its view model by InstanceId and removes those whose view
        // model is invalid; an entry with no matching view model is kept. ToList fixes the matches
        // first, so removing from Items cannot disturb the sequence being filtered. Example: links
        // A valid, B with an empty Url, C valid leave A and C in the saved data.
        foreach (GuidelineLinkViewData invalidLinkData in chapterDialogData.FurtherLinks.Items.Where(cur =>
        {
            GuidelineLinkViewModel viewModel = FurtherLinks.FirstOrDefault(cv => cv.InstanceId == cur.InstanceId);
            return viewModel != null && !viewModel.IsValid;
        }).ToList())
        {
            chapterDialogData.FurtherLinks.Items.Remove(invalidLinkData);
        }
    }

    /// <summary>
    /// Yields this chapter's own EntityId when it has one and nothing otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }

    /// <summary>
    /// <see cref="ElementLinkLabel"/>.
    /// </summary>
    public string ElementLinkLabel
    {
        get => _elementLinkLabel;
        set
        {
            if (_elementLinkLabel != value)
            {
                string oldValue = _elementLinkLabel;
                _elementLinkLabel = value;

                Validate();

                FirePropertyChanged(nameof(ElementLinkLabel));
            }
        }
    }

    /// <summary>
    /// <see cref="LinkLabel"/>.
    /// </summary>
    public string LinkLabel
    {
        get => _linkLabel;
        set
        {
            if (_linkLabel != value)
            {
                string oldValue = _linkLabel;
                _linkLabel = value;

                Validate();

                FirePropertyChanged(nameof(LinkLabel));
            }
        }
    }

    private void ValidateElementLinkLabel()
    {
        string result = null;
        SetValidationError(nameof(ElementLinkLabel), result);
    }

    private void ValidateLinkLabel()
    {
        string result = null;
        SetValidationError(nameof(LinkLabel), result);
    }
}
