/*
 * Edits a guideline: its name, its ordered chapters and the chapter currently selected, moving
 * name and chapters to and from GuidelineDialogData. Loading copies them, then renumbers the
 * chapters 1..n in Position order and reorders the list to match, so list index plus one equals
 * Position. Saving copies them, then drops every chapter entry whose view model reports itself
 * invalid. SelectedChapter and IsReadOnly are kept only in this object.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using GuidelineViewDatas;
using CoreComponent.CoreViewServices;

[ViewModel(typeof(GuidelineDialogData))]
public class GuidelineDialogModel : ValidatingViewModel
{
    private readonly ViewModelCollection<GuidelineChapterViewModel> _chapters = [];
    private GuidelineChapterViewModel _selectedChapter;
    private string _name;
    private bool _isReadOnly;

    /// <summary>
    /// SelectedChapter is handed to the base class as an extra property to ignore when setting the
    /// dirty flag.
    /// </summary>
    protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => [nameof(SelectedChapter)];

    public GuidelineChapterViewModel SelectedChapter
    {
        get => _selectedChapter;
        set
        {
            // Compares by reference and calls no Validate; changing the selection only raises a
            // notification.
            if (!ReferenceEquals(_selectedChapter, value))
            {
                _selectedChapter = value;
                FirePropertyChanged(nameof(SelectedChapter));
            }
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

    /// <summary>
    /// Combines this model's base result with each chapter's own combined check, which also covers
    /// that chapter's links.
    /// </summary>
    public bool SelfAndChildrenAreValid => base.IsValid && Chapters.All(cur => cur.SelfAndChildrenAreValid);

    public override bool IsValid
    {
        get
        {
            PropagateDialogValidation();
            return base.IsValid;
        }
    }

    public ReadOnlyObservableCollection<GuidelineChapterViewModel> Chapters { get; private set; }

    /// <summary>
    /// Creates a new item in Chapters.  
    /// Add items to this collection using AddItemRequests.AddItemTo_ModelName_
    /// <param name="localInitialization">Create a child viewmodel instance only locally.</param>
    /// </summary>
    public GuidelineChapterViewModel CreateItemInChapters(bool localInitialization)
    {
        GuidelineChapterViewModel child;
        if (localInitialization)
        {
            child = new GuidelineChapterViewModel();
            child.InitNew(EntityId, this);
        }
        else
        {
            // Create a viewmodel instance and load the child data from the server  
            child = ViewModelService.InitViewModel<GuidelineChapterViewModel>(this, 0, null);
        }

        _chapters.Add(this, child);
        return child;
    }

    /// <summary>
    /// Remove an item from Chapters.
    /// </summary>
    public void RemoveItemFromChapters(GuidelineChapterViewModel item)
    {
        _ = _chapters.Remove(item);
    }

    public GuidelineDialogModel()
    {
        // Chapters wraps _chapters read-only, so the list changes only through this class.
        Chapters = new ReadOnlyObservableCollection<GuidelineChapterViewModel>(_chapters);
        ObserveChildren(_chapters);
    }

    protected override void Validate()
    {
        ValidateName();
        ValidateChapters();
        ValidateSelectedChapter();
        ValidateIsReadOnly();
    }

    private void ValidateName()
    {
        string result = null;

        SetValidationError(nameof(Name), result);
    }

    private void ValidateChapters()
    {
        string result = null;

        SetValidationError(nameof(Chapters), result);
    }

    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();
        children.AddRange(_chapters.Cast<ViewModel>());
        return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == nameof(Chapters))
        {
            _chapters.Add((GuidelineChapterViewModel)childViewModel);
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        var guidelineDialogData = (GuidelineDialogData)viewData;

        Name = guidelineDialogData.Name;
        _chapters.CopyFromViewDataCollection(this, guidelineDialogData.Chapters);

        // Runs after the chapters are loaded, so whatever positions arrive are turned into 1..n
        // and the list order follows them.
        UpdateChapterPositions();
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var guidelineDialogData = (GuidelineDialogData)viewData;
        guidelineDialogData.Name = Name;
        guidelineDialogData.Chapters = _chapters.GetViewDataCollection<GuidelineChapterViewData>();

        UpdateChaptersForSave(guidelineDialogData);
    }

    /// <summary>
    /// Updates the chapters list data by removing invalid chapters, so invalid chapters won't
    /// be saved. We know the chapters list is validated. Thus, invalid chapters should be ignored.
    /// </summary>
    /// <param name="guidelineDialogData">The GuidelineDialogData.</param>
    private void UpdateChaptersForSave(GuidelineDialogData guidelineDialogData)
    {
        // Matches entries to chapters by InstanceId and uses each chapter's IsValid, not
        // SelfAndChildrenAreValid; entries without a matching view model stay. ToList fixes the
        // matches before any removal.
        foreach (GuidelineChapterViewData invalidChapterData in guidelineDialogData.Chapters.Items.Where(cur =>
        {
            GuidelineChapterViewModel viewModel = Chapters.FirstOrDefault(cv => cv.InstanceId == cur.InstanceId);
            return viewModel != null && !viewModel.IsValid;
        }).ToList())
        {
            guidelineDialogData.Chapters.Items.Remove(invalidChapterData);
        }
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }

    internal void UpdateChapterPositions()
    {
        // An empty list has nothing to renumber.
        if (Chapters.Count == 0)
        {
            return;
        }

        long currentLoopPosition = 1;

        // ToList fixes the sorted order before Move changes the list; OrderBy is stable, so
        // chapters with equal Position keep their current relative order.
        foreach (GuidelineChapterViewModel guidelineChapterViewModel in Chapters.OrderBy(cur => cur.Position).ToList())
        {
            // Setting Position runs the chapter's Validate and notifies only when the number
            // actually changes.
            guidelineChapterViewModel.Position = currentLoopPosition;

            int oldIndex = _chapters.IndexOf(guidelineChapterViewModel);
            // Example: positions 3, 1, 7 at indices 0, 1, 2. The chapter at 1 stays 1 and moves
            // from index 1 to 0; the one at 3 becomes 2 and already sits at index 1; the one at 7
            // becomes 3 at index 2. Result: 1, 2, 3 in list order.
            if (oldIndex != guidelineChapterViewModel.Position - 1)
            {
                _chapters.Move(oldIndex, (int)guidelineChapterViewModel.Position - 1);
            }

            currentLoopPosition++;
        }
    }

    /// <summary>
    /// Returns false only for null; a chapter already in the list returns true unchanged. Otherwise
    /// the parent is set when it differs, and the chapter is appended at the end without changing
    /// any Position.
    /// </summary>
    internal bool AddChapter(GuidelineChapterViewModel newChapter)
    {
        if (newChapter is null)
        {
            return false;
        }

        if (Chapters.Contains(newChapter))
        {
            return true;
        }

        if (!ReferenceEquals(newChapter.ParentViewModel, this))
        {
            newChapter.SetParentViewModel(this);
        }

        _chapters.Add(newChapter);
        return true;
    }

    private void ValidateSelectedChapter()
    {
        string result = null;

        SetValidationError(nameof(SelectedChapter), result);
    }

    /// <summary>
    /// <see cref="IsReadOnly"/>.
    /// </summary>
    public bool IsReadOnly
    {
        // Set without Validate, and neither read from nor written to GuidelineDialogData in this
        // class.
        get => _isReadOnly;
        set
        {
            if (_isReadOnly != value)
            {
                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }
    }

    private void ValidateIsReadOnly()
    {
        string result = null;
        SetValidationError(nameof(IsReadOnly), result);
    }
}
