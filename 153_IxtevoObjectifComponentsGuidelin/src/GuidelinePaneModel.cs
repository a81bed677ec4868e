/*
 * Serves as the root model of the guideline pane. It holds the chapters as child view models and
 * records which one is selected as SelectedChapterPosition. CopyFromViewData fills the chapters,
 * makes sure one is selected, and takes that chapter's position. It then subscribes to each
 * chapter so that later selection changes update the position. SubElements is a composite list
 * built once over the read-only chapter collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels
{
    [ViewModel(typeof(GuidelinePaneData))]
    public class GuidelinePaneModel : ViewModel
    {
        private long _selectedChapterPosition;
        /// <summary>
        /// Sub-elements start with elements first, then types via yellow pages, until the setter
        /// changes the criteria.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ElementsFirstThenTypesViaYellowPages;
        private ObservableCompositeList _subElements;
        private readonly ViewModelCollection<GuidelinePaneChapterViewModel> _chapters = new ViewModelCollection<
            GuidelinePaneChapterViewModel>();
    
        #region Constructor
        public GuidelinePaneModel()
        {
            // The wrapper has to exist before InitSubElements, which adds Chapters to the
            // composite list; swapping these two lines would hand it a null list.
            this.Chapters = new ReadOnlyObservableCollection<GuidelinePaneChapterViewModel>(this._chapters);
            this.InitSubElements();

            // The field starts at 0, so this assignment raises PropertyChanged and leaves the pane
            // on position 1 until data arrives.
            this.SelectedChapterPosition = 1;
        }
        #endregion
        #region Properties

        public long SelectedChapterPosition
        {
            get
            {
                return _selectedChapterPosition;
            }
            set
            {
                if (_selectedChapterPosition != value)
                {
                    _selectedChapterPosition = value;
                    FirePropertyChanged("SelectedChapterPosition");
                }
            }
        }

        /// <summary>
        /// There is no setter; the list is created once in the constructor.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public ReadOnlyObservableCollection<GuidelinePaneChapterViewModel> Chapters { get; private set; }

        /// <summary>
        /// The header text is localized again on each read.
        /// </summary>
        public string Name
        {
            get
            {
                return LocalizationService.Localize("ContentPaneHeader_GuidelinePane");
            }
        }

        #endregion
        #region InitSubElements

        private void InitSubElements()
        {
            // Chapters is the only list added to the composite list here.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(this.Chapters);
        }

        #endregion

        #region GetChildren

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(this._chapters.Cast<ViewModel>());
            return result;
        }

        #endregion

        #region AddChildViewModel

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Chapters":
                    // A child that is not a GuidelinePaneChapterViewModel makes this cast throw.
                    this._chapters.Add((GuidelinePaneChapterViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            } 
            // The parent is set for every child, whichever branch took it.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if view data of another type is passed in.
            var guidelinePaneData = (GuidelinePaneData)viewData;

            this._chapters.CopyFromViewDataCollection(this, guidelinePaneData.Chapters);

            // Selection has to be fixed before the handlers are attached, so setting IsSelected
            // here does not pass through Chapter_PropertyChanged; SelectedChapterPosition is
            // therefore taken from the selected chapter directly.
            EnsureSelectedChapter();
            // With no chapters there is no selected chapter, so SelectedChapterPosition keeps its
            // previous value.
            var selectedChapter = Chapters.FirstOrDefault(cur => cur.IsSelected);
            if (selectedChapter != null)
            {
                SelectedChapterPosition = selectedChapter.Position;
            }
            AttachToChapters();
        }
        #endregion

        #region AttachToChapters (UI)
        private void AttachToChapters()
        {
            foreach (var chapter in Chapters)
            {
                // Removing the handler before adding it keeps a chapter that survives several
                // CopyFromViewData calls from being subscribed twice.
                chapter.PropertyChanged -= Chapter_PropertyChanged;
                chapter.PropertyChanged += Chapter_PropertyChanged;
            }
        }

        private void Chapter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a chapter becoming selected updates the position; deselection is ignored, so
            // the last selected position stays.
            if (e.PropertyName == nameof(GuidelinePaneChapterViewModel.IsSelected))
            {
                var chapter = (GuidelinePaneChapterViewModel)sender;
                if (chapter.IsSelected)
                {
                    SelectedChapterPosition = chapter.Position;
                }
            }
        }
        #endregion
        #region EnsureSelectedChapter
        private void EnsureSelectedChapter()
        {
            // An empty chapter list leaves the selection untouched.
            if (Chapters.Count == 0)
            {
                return;
            }

            // we have at least one chapter
            bool noChapterIsSelected = Chapters.All(cur => !cur.IsSelected);
            if (noChapterIsSelected)
            {
                // The chapter with the smallest position is selected, e.g. positions 3, 1, 2
                // select the one at 1; with equal positions the first in collection order wins.
                var firstPosition = Chapters.Min(cur => cur.Position);
                var firstTab = Chapters.First(cur => cur.Position == firstPosition);
                firstTab.IsSelected = true;
            }
        }
        #endregion
        #region GetObservedEntityIds

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the pane's own EntityId when it is set, otherwise nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
