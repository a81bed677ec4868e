/*
 * Holds one chapter as shown in the guideline pane: position, headline, subheadline, content, two
 * labels, and the chapter's links and references as child view models. Data arrives through
 * CopyFromViewData from GuidelinePaneChapterViewData, which also fills the two child collections.
 * The framework adds children through AddChild, keyed by property name, and gets them back through
 * GetChildren. Setters are internal and raise PropertyChanged only when the value actually
 * changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels
{
    [ViewModel(typeof(GuidelinePaneChapterViewData))]
    public class GuidelinePaneChapterViewModel : ViewModel
    {
        private long _position;
        private string _headline;
        private string _subheadline;
        private string _content;
        private string _elementLinkLabel;
        private string _linkLabel;
        /// <summary>
        /// These mutable collections are changed only by AddChild and CopyFromViewData; outside
        /// code sees them through the read-only wrappers made in the constructor.
        /// </summary>
        private readonly ViewModelCollection<GuidelinePaneLinkViewModel> _furtherLinks = new ViewModelCollection<GuidelinePaneLinkViewModel>();
        private readonly ViewModelCollection<GuidelinePaneReferenceItemViewModel> _references = new ViewModelCollection<GuidelinePaneReferenceItemViewModel>();

        #region Constructor
        public GuidelinePaneChapterViewModel()
        {
            // ReadOnlyObservableCollection wraps the inner collection rather than copying it, so
            // items added to _furtherLinks or _references appear in FurtherLinks and References
            // and raise their change events.
            this.FurtherLinks = new ReadOnlyObservableCollection<GuidelinePaneLinkViewModel>(_furtherLinks);
            this.References = new ReadOnlyObservableCollection<GuidelinePaneReferenceItemViewModel>(_references);
        }
        #endregion

        #region Properties

        public long Position
        {
            get
            {
                return _position;
            }
            internal set
            {
                // The equality check keeps a repeated copy of unchanged data from raising
                // PropertyChanged; the other string setters follow the same rule.
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        public string Headline
        {
            get
            {
                return _headline;
            }
            internal set
            {
                if (_headline != value)
                {
                    _headline = value;
                    FirePropertyChanged("Headline");
                }
            }
        }

        public string Subheadline
        {
            get
            {
                return _subheadline;
            }
            internal set
            {
                if (_subheadline != value)
                {
                    _subheadline = value;
                    FirePropertyChanged("Subheadline");
                }
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }
            internal set
            {
                if (_content != value)
                {
                    _content = value;
                    FirePropertyChanged("Content");
                }
            }
        }

        public ReadOnlyObservableCollection<GuidelinePaneLinkViewModel> FurtherLinks { get; private set; }

        public ReadOnlyObservableCollection<GuidelinePaneReferenceItemViewModel> References { get; private set; }

        public string ElementLinkLabel
        {
            get
            {
                return _elementLinkLabel;
            }
            internal set
            {
                if (_elementLinkLabel != value)
                {
                    _elementLinkLabel = value;
                    FirePropertyChanged("ElementLinkLabel");
                }
            }
        }

        public string LinkLabel
        {
            get
            {
                return _linkLabel;
            }
            internal set
            {
                if (_linkLabel != value)
                {
                    _linkLabel = value;
                    FirePropertyChanged("LinkLabel");
                }
            }
        }

        #endregion

        #region GetChildren

        /// <summary>
        /// The base children come first, then all links, then all references.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_furtherLinks.Cast<ViewModel>());
            result.AddRange(_references.Cast<ViewModel>());
            return result;
        }

        #endregion

        #region AddChildViewModel

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name picks the target collection; a child of the wrong type under
            // "FurtherLinks" or "References" makes the cast throw InvalidCastException.
            switch (propertyName)
            {
                case "FurtherLinks":
                    _furtherLinks.Add((GuidelinePaneLinkViewModel)childViewModel);
                    break;
                case "References":
                    _references.Add((GuidelinePaneReferenceItemViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set for every child, including those handed to the base
            // implementation.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if view data of another type is passed in.
            var viewdata = (GuidelinePaneChapterViewData)viewData;
            this.Position = viewdata.Position;
			this.Headline = viewdata.Headline;
			this.Subheadline = viewdata.Subheadline;
			this.Content = viewdata.Content;
			this.ElementLinkLabel = viewdata.ElementLinkLabel;
			this.LinkLabel = viewdata.LinkLabel;
			
			// This model is passed as the owner of the child view models built from the view data
			// collections.
			_furtherLinks.CopyFromViewDataCollection(this, viewdata.FurtherLinks);
			_references.CopyFromViewDataCollection(this, viewdata.References);

            // The label fallbacks run after the copy, so an empty or null label from the view data
            // is replaced by the localized default; e.g. an empty ElementLinkLabel becomes the
            // text for "GuidelinePane_Label_References".
            ElementLinkLabel = string.IsNullOrEmpty(this.ElementLinkLabel) ? LocalizationService.Localize("GuidelinePane_Label_References") : ElementLinkLabel;
            LinkLabel = string.IsNullOrEmpty(this.LinkLabel) ? LocalizationService.Localize("GuidelinePane_Label_FurtherLinks") : LinkLabel;
        }

        #endregion
        #region GetObservedEntityIds

        /// <summary>
        /// Yields this chapter's own EntityId when it is set, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
