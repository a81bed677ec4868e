/*
 * Holds a context element, by name and id, together with an ordered collection of
 * AvailablePatternViewModel children offered for it. The private ViewModelCollection is the only
 * writable store. Callers see it through the read-only AvailablePatterns wrapper and change it
 * with CreateItemInAvailablePatterns and RemoveItemFromAvailablePatterns. Loading and saving copy
 * the two context fields and convert the child collection to and from view data. GetChildren and
 * AddChild let the framework walk and rebuild the hierarchy by property name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(AvailablePatternsViewData))]
    public class AvailablePatternsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing store for AvailablePatterns. It is readonly, so the wrapper built in the
        /// constructor stays attached to this same instance.
        /// </summary>
        private readonly ViewModelCollection<AvailablePatternViewModel> _availablePatterns = new ViewModelCollection<AvailablePatternViewModel>();

        public AvailablePatternsViewModel()
        {
            this.AvailablePatterns = new ReadOnlyObservableCollection<AvailablePatternViewModel>(this._availablePatterns);
        }

        public ReadOnlyObservableCollection<AvailablePatternViewModel> AvailablePatterns { get; private set; }

        /// <summary>
        /// With localInitialization true, the child is built here and InitNew receives this model's
        /// EntityId and this model as parent. Otherwise ViewModelService creates it. Either way the
        /// new item is appended and returned for the caller to fill in.
        /// </summary>
        public AvailablePatternViewModel CreateItemInAvailablePatterns(bool localInitialization)
        {
            AvailablePatternViewModel availablePatternViewModel;
            if (localInitialization)
            {
                availablePatternViewModel = new AvailablePatternViewModel();
                availablePatternViewModel.InitNew(EntityId, this);
            }
            else
            {
                availablePatternViewModel = ViewModelService.InitViewModel<AvailablePatternViewModel>(this);
            }

            this._availablePatterns.Add(this, availablePatternViewModel);
            return availablePatternViewModel;
        }

        public void RemoveItemFromAvailablePatterns(AvailablePatternViewModel item)
        {
            this._availablePatterns.Remove(item);
        }

        protected override void Validate()
        {
            this.ValidateAvailablePatterns();
            this.ValidateContextElementName();
            this.ValidateContextElementId();
        }

        private void ValidateAvailablePatterns()
        {
            string instMessage = null;
            this.SetValidationError("AvailablePatterns", instMessage);
        }

        /// <summary>
        /// Appends the pattern items after whatever the base class returns, so walks over the
        /// hierarchy reach each item.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_availablePatterns.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Only "AvailablePatterns" is handled here; any other property name goes to the base
        /// class. The parent link is set after the switch, so it applies to both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AvailablePatterns":
                    this._availablePatterns.Add((AvailablePatternViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The context name and id go through their setters before the collection is synced, so
        /// their validation and notifications run first.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AvailablePatternsViewData availablePatternsViewData = (AvailablePatternsViewData)viewData;
            this.ContextElementName = availablePatternsViewData.ContextElementName;
            this.ContextElementId = availablePatternsViewData.ContextElementId;
            this._availablePatterns.CopyFromViewDataCollection(this, availablePatternsViewData.AvailablePatterns);
        }

        /// <summary>
        /// Sets the view data's context fields and assigns its pattern list from
        /// GetViewDataCollection over the current items.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            AvailablePatternsViewData availablePatternsViewData = (AvailablePatternsViewData)viewData;
            availablePatternsViewData.ContextElementName = this.ContextElementName;
            availablePatternsViewData.ContextElementId = this.ContextElementId;
            availablePatternsViewData.AvailablePatterns = this._availablePatterns.GetViewDataCollection<AvailablePatternViewData>();
        }

        /// <summary>
        /// Yields the model's id and the context element's id, each only when it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }

        private string _contextElementName;

        public string ContextElementName
        {
            get
            {
                return this._contextElementName;
            }
            set
            {
                if (this._contextElementName != value)
                {
                    string contextElementName = this._contextElementName;
                    this._contextElementName = value;
                    this.Validate();
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        private EntityId _contextElementId;

        public EntityId ContextElementId
        {
            get
            {
                return this._contextElementId;
            }
            // This setter has no equality guard, so Validate runs on every assignment. The
            // notification fires only when the id changes ignoring version. For example, replacing
            // an id with the same id at another version stores it without notifying.
            set
            {
                EntityId contextElementId = this._contextElementId;
                this._contextElementId = value;
                this.Validate();
                if (((contextElementId == null) && (this._contextElementId != null)) || ((contextElementId != null) && !contextElementId.EqualsIgnoreVersion(this._contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        private void ValidateContextElementName()
        {
            string instMessage = null;
            this.SetValidationError("ContextElementName", instMessage);
        }

        private void ValidateContextElementId()
        {
            string instMessage = null;
            this.SetValidationError("ContextElementId", instMessage);
        }
    }
}
