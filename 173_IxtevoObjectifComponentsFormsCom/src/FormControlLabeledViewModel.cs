/*
 * Holds the state of a form control that carries caption labels, each tied to a location around
 * the control. CopyFromViewData and CopyToViewData keep that state in step with a
 * FormControlLabeledViewData. Each public setter here stores a changed value, reruns Validate and
 * then raises PropertyChanged, so validation state is current before listeners are told. Labels
 * live in a private collection that is exposed only read-only; they enter it through
 * CreateItemInLabels, GetOrCreateLabel or AddChild and leave through RemoveItemFromLabels. The
 * left and right shared-size-group names are regenerated at random after each load from view data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(FormControlLabeledViewData))]
    public class FormControlLabeledViewModel : FormControlViewModel, IFormControlLabeledView
    {
        /// <summary>
        /// Names of the shared size groups for the left and right labels; GenerateSharedSizeGroups
        /// replaces them with random names at the end of every CopyFromViewData.
        /// </summary>
        private string mLeftLabelSharedSizeGroup;
        private string mRightLabelSharedSizeGroup;
        private ControlSizingKind mControlSizing;
        /// <summary>
        /// A single Random serves all instances, so controls created in quick succession draw from
        /// one sequence rather than each seeding a generator of its own.
        /// </summary>
        private static readonly Random SharedSizeGroupRandomizer = new Random();

        /// <summary>
        /// Prepends the two shared-size-group property names to the base class's list. An override
        /// further down the hierarchy must concat this result in turn, as the memo control does, or
        /// these names drop out of the list.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            get
            {
                return new[]
                           {
                               "LeftLabelSharedSizeGroup", "RightLabelSharedSizeGroup"
                           }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).
                    ToArray();
            }
        }

        public string LeftLabelSharedSizeGroup
        {
            get
            {
                return this.mLeftLabelSharedSizeGroup;
            }
            set
            {
                // Setting an equal value does nothing: no validation and no notification.
                if (this.mLeftLabelSharedSizeGroup != value)
                {
                    string oldValue = this.mLeftLabelSharedSizeGroup;
                    this.mLeftLabelSharedSizeGroup = value;
                    // Validate runs before the notification, so handlers that read validation
                    // state see it for the new value.
                    Validate();
                    FirePropertyChanged("LeftLabelSharedSizeGroup");
                }
            }
        }
        /// <summary>
        /// Backing store for Labels; only this class adds to it or removes from it, because outside
        /// code sees only the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<FormControlLabelViewModel> mLabels = new ViewModelCollection<FormControlLabelViewModel>();

        public FormControlLabeledViewModel()
        {
            // The wrapper passes on additions and removals as change events but gives consumers no
            // way to modify the collection.
            Labels = new ReadOnlyObservableCollection<FormControlLabelViewModel>(this.mLabels);
            // Goes through the property setter, so the default ControlAndLabels is validated and
            // announced like any later change.
            this.ControlSizing = ControlSizingKind.ControlAndLabels;
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so each name is SharedSizeGroup_ followed by a
        /// nine-digit number from 100000000 to 999999998, e.g. SharedSizeGroup_482913057. The two
        /// sides are drawn separately and match only by chance.
        /// </summary>
        public void GenerateSharedSizeGroups()
        {
            LeftLabelSharedSizeGroup = String.Format("SharedSizeGroup_{0}", SharedSizeGroupRandomizer.Next(100000000, 999999999));
            RightLabelSharedSizeGroup = String.Format("SharedSizeGroup_{0}", SharedSizeGroupRandomizer.Next(100000000, 999999999));
        }

        /// <summary>
        /// Runs the base checks first, then one check per property of this class; each of these
        /// helpers passes a null error for its property key.
        /// </summary>
        protected override void Validate()
        {
            base.Validate();

            ValidateLeftLabelSharedSizeGroup();
            ValidateRightLabelSharedSizeGroup();
            ValidateLabels();
            ValidateControlSizing();
        }

        private void ValidateLabelCaption()
        {
            String strError = null;
            SetValidationError("LabelCaption", strError);
        }

        private void ValidateLabelSharedSizeGroup()
        {
            String strError = null;
            SetValidationError("LabelSharedSizeGroup", strError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);
            // The cast throws InvalidCastException if the method is handed any other ViewData
            // type.
            var source = (FormControlLabeledViewData)viewData;
            LeftLabelSharedSizeGroup = source.LeftLabelSharedSizeGroup;
            RightLabelSharedSizeGroup = source.RightLabelSharedSizeGroup;
            ControlSizing = source.ControlSizing;
            // Rebuilds the label view models from the view-data labels, with this control passed
            // as their owner.
            this.mLabels.CopyFromViewDataCollection(this, source.Labels);
            // Runs after the copy, so the group names just read from source are replaced by
            // freshly generated ones in this view model.
            GenerateSharedSizeGroups();
        }
        
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);
            var dest = (FormControlLabeledViewData)viewData;
            dest.LeftLabelSharedSizeGroup = LeftLabelSharedSizeGroup;
            dest.RightLabelSharedSizeGroup = RightLabelSharedSizeGroup;
            dest.ControlSizing = ControlSizing;
            // Builds a new view-data collection from the current labels and assigns it to the
            // destination.
            dest.Labels = this.mLabels.GetViewDataCollection<FormControlLabelViewData>();
        }
        
        /// <summary>
        /// Yields this control's own EntityId first, when it has one, then whatever the base class
        /// observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            foreach (EntityId entityId in base.GetObservedEntityIds())
                yield return entityId;
        }

        private void ValidateLabelTextAlignment()
        {
            String strError = null;
            SetValidationError("LabelTextAlignment", strError);
        }

        private void ValidateLabelVisibility()
        {
            String strError = null;
            SetValidationError("LabelVisibility", strError);
        }
        
        public string RightLabelSharedSizeGroup
        {
            get
            {
                return this.mRightLabelSharedSizeGroup;
            }
            set
            {
                if (this.mRightLabelSharedSizeGroup != value)
                {
                    string oldValue = this.mRightLabelSharedSizeGroup;
                    this.mRightLabelSharedSizeGroup = value;
                    Validate();
                    FirePropertyChanged("RightLabelSharedSizeGroup");
                }
            }
        }
        private void ValidateLeftLabelSharedSizeGroup()
        {
            String strError = null;
            SetValidationError("LeftLabelSharedSizeGroup", strError);
        }

        private void ValidateLeftLabelVisibility()
        {
            String strError = null;
            SetValidationError("LeftLabelVisibility", strError);
        }

        private void ValidateRightLabelSharedSizeGroup()
        {
            String strError = null;
            SetValidationError("RightLabelSharedSizeGroup", strError);
        }

        [CustomizableCollection("Location")]
        public ReadOnlyObservableCollection<FormControlLabelViewModel> Labels { get; private set; }

        /// <summary>
        /// The explicit interface implementation hands out the same read-only collection, typed as
        /// IFormControlLabelView.
        /// </summary>
        IEnumerable<IFormControlLabelView> IFormControlLabeledView.Labels { get { return Labels; } }

        /// <summary>
        /// With localInitialization the label is constructed here and initialised with this
        /// control's EntityId and this control as owner; otherwise ViewModelService.InitViewModel
        /// builds it. In both cases the label is added to the backing collection together with this
        /// control and then returned.
        /// </summary>
        public FormControlLabelViewModel CreateItemInLabels(bool localInitialization)
        {
            var viewModel = localInitialization
                                ? new FormControlLabelViewModel()
                                : ViewModelService.InitViewModel<FormControlLabelViewModel>(this);
            if (localInitialization)
            {
                viewModel.InitNew(EntityId, this);
            }
            this.mLabels.Add(this, viewModel);
            return viewModel;
        }
        public void RemoveItemFromLabels(FormControlLabelViewModel item)
        {
            this.mLabels.Remove(item);
        }

        private void ValidateLabels()
        {
            String strError = null;
            SetValidationError("Labels", strError);
        }

        /// <summary>
        /// Appends the labels to the base children list, so code that walks the view-model tree
        /// reaches them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(this.mLabels.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Receives children by property name: Labels goes into the backing collection and any
        /// other name goes to the base. In both branches this control then becomes the child's
        /// parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Labels":
                    this.mLabels.Add((FormControlLabelViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Returns the first label at the requested location. Only when none exists does it create
        /// one, give it that location and its defaults, and add it to Labels. For example, a memo
        /// control (whose GetInitialVisibleLabel is Left) asked for Left with no label there gets a
        /// new left-aligned label that is made visible.
        /// </summary>
        public FormControlLabelViewModel GetOrCreateLabel(LabelLocationKind location)
        {
            var label = Labels.FirstOrDefault(l => l.Location == location);

            if (label == null)
            {
                // No label exist in this location, we must create  it
                label = CreateItemInLabels(true);
                label.Location = location;

                switch (location)
                {
                    case LabelLocationKind.Right:
                        label.TextAlignment = LabelTextAlignmentKind.Right;
                        break;
                    case LabelLocationKind.Left:
                    case LabelLocationKind.Top: 
                    case LabelLocationKind.Bottom:
                        label.TextAlignment = LabelTextAlignmentKind.Left;
                        break;

                    default:
                        // latest LabelLocationKind added to enum must be added to switch
                        throw new ArgumentOutOfRangeException("location", // it's name of parameter, it seems to be recommended to pass this as first parameter
                                                              "Unknown LabelLocationKind: " + location);
                }

                // Right and bottom labels of a top-aligned control get vertically centred text.
                if ((location == LabelLocationKind.Bottom || location == LabelLocationKind.Right) &&
                    VerticalAlignment == VerticalAlignmentKind.Top)
                {
                    label.TextVerticalAlignment = LabelTextVerticalAlignmentKind.Center;
                }

                // Only the location returned by GetInitialVisibleLabel starts visible; any other
                // new label keeps its default visibility.
                if (GetInitialVisibleLabel == location)
                {
                    label.Visibility = VisibilityKind.Visible;
                }
            }
            return label;
        }

        /// <summary>
        /// Returns Right here, and subclasses may override it. Returning null would match no
        /// location, so no new label would be made visible.
        /// </summary>
        virtual public LabelLocationKind? GetInitialVisibleLabel => LabelLocationKind.Right;

        /// <summary>
        /// Each read returns a new list.
        /// </summary>
        public override List<string> FrequentlyUsedCollectionProperties => new List<string>() { "Labels.Left" };

        public override string DefaultPropertyFromCollectionProperties => "Labels.Left";

        [CustomizableProperty(PropertyGroupKind.Common)]
        public ControlSizingKind ControlSizing
        {
            get
            {
                return mControlSizing;
            }
            set
            {
                if (mControlSizing != value)
                {
                    ControlSizingKind oldValue = mControlSizing;
                    mControlSizing = value;
                    Validate();
                    FirePropertyChanged("ControlSizing");
                }
            }
        }

        private void ValidateControlSizing()
        {
            String strError = null;
            SetValidationError("ControlSizing", strError);
        }
    }
}
