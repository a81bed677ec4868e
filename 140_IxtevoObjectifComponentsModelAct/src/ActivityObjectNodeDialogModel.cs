/*
 * Pairs a BaseNodeDialogModel with an ActivityObjectElementDialogModel as the two halves of one
 * node dialog, mirrored to and from an ActivityObjectNodeDialogData. Loading fetches or creates
 * each half through ViewModelFactory and assigns it through a setter that parents it, runs
 * Validate and notifies. Saving collects each half's own view data. IsValid first calls
 * PropagateDialogValidation, while SelfAndChildrenAreValid uses the base result and also requires
 * both halves to exist and be valid. Width and height come from the element half, which reads them
 * from its DialogSettings.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Registers ActivityObjectNodeDialogData as the matching view data; both copy methods cast
    /// their argument to it.
    /// </summary>
    [ViewModel(typeof(ActivityObjectNodeDialogData))]
    public class ActivityObjectNodeDialogModel :  ValidatingViewModel, IResizableDialogModel
    {
        #region Attributes

        private BaseNodeDialogModel? _baseNodeDialog;
        private ActivityObjectElementDialogModel? _activityElement;
        /// <summary>
        /// Kept outside the view data: neither copy method reads or writes it.
        /// </summary>
        private bool _isReadOnly;
        #endregion
        #region Constructors

        public ActivityObjectNodeDialogModel()
        {
        }

        #endregion
        #region Properties

        public BaseNodeDialogModel? BaseNodeDialog
        {
            get
            {
                return _baseNodeDialog;
            }
            set
            {
                // Reference equality: reassigning the held instance skips parenting, validation
                // and the notice.
                if (_baseNodeDialog != value)
                {
                    var oldValue = _baseNodeDialog;

                    _baseNodeDialog = value;
                    if (_baseNodeDialog != null)
                    {
                        _baseNodeDialog.SetParentViewModel(this);
                    }

                    // Runs before the notice so handlers see the updated errors.
                    Validate();

                    FirePropertyChanged(nameof(BaseNodeDialog));
                }
            }
        }

        public ActivityObjectElementDialogModel? ActivityElement
        {
            get
            {
                return _activityElement;
            }
            set
            {
                if (_activityElement != value)
                {
                    var oldValue = _activityElement;

                    _activityElement = value;
                    if (_activityElement != null)
                    {
                        _activityElement.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(ActivityElement));
                }
            }
        }


        #endregion
        #region Methods

        /// <summary>
        /// Refreshes three entries; each check passes null, so this model itself never records an
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateBaseNodeDialog();
            ValidateActivityElement();
            ValidateIsReadOnly();
        }


        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Neither child may be null: with BaseNodeDialog set and ActivityElement null this
                // is false whatever errors are recorded.
                return base.IsValid
                       && ActivityElement != null
                       && ActivityElement.SelfAndChildrenAreValid
                       && BaseNodeDialog != null
                       && BaseNodeDialog.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Called on every read, then the base result is returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateBaseNodeDialog()
        {
            string? validationError = null;



            SetValidationError(nameof(BaseNodeDialog), validationError);
        }

        private void ValidateActivityElement()
        {
            string? validationError = null;



            SetValidationError(nameof(ActivityElement), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            // Null children are added as null entries.
            result.Add(_baseNodeDialog);
            result.Add(_activityElement);

            return result;
        }

        /// <summary>
        /// Sets the backing field directly, so no Validate or notice runs; unmatched names go to
        /// the base class, and every child is parented.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(BaseNodeDialog))
            {
                _baseNodeDialog = (BaseNodeDialogModel)childViewModel;
            }
            else if (propertyName == nameof(ActivityElement))
            {
                _activityElement = (ActivityObjectElementDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectNodeDialogData)viewData;

            // The setters run in this order, base half first; a null in the view data clears that
            // half.
            BaseNodeDialog = typedViewData.BaseNodeDialog != null ? ViewModelFactory.GetOrCreate<BaseNodeDialogModel>(this, typedViewData.BaseNodeDialog) : null;
            ActivityElement = typedViewData.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityObjectElementDialogModel>(this, typedViewData.ActivityElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectNodeDialogData)viewData;

            // A missing half is written back as default.
            typedViewData.BaseNodeDialog = BaseNodeDialog != null ? BaseNodeDialog.GetViewData<BaseNodeDialogData>() : default;
            typedViewData.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityObjectElementDialogData>() : default;
        }

        /// <summary>
        /// Yields only this model's EntityId, when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


        #endregion
        /// <summary>
        /// Passes null; IsReadOnly has no rule.
        /// </summary>
        private void ValidateIsReadOnly()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(IsReadOnly), validationError);
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // No Validate call here, only the notice.
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;

                    _isReadOnly = value;

                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        /// <summary>
        /// Example: with ActivityElement set and its DialogSettings Width 600, this returns 600;
        /// with either one missing it returns 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _activityElement?.GetCustomWidth() ?? default;
        }

        /// <summary>
        /// Same path as GetCustomWidth, for the height.
        /// </summary>
        public long GetCustomHeight()
        {
            return _activityElement?.GetCustomHeight() ?? default;
        }
        
    }
}
