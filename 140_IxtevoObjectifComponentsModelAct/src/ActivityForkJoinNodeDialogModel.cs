/*
 * Combines two child dialog view models, BaseNodeDialog and ActivityElement, into one dialog model
 * kept in step with an ActivityForkJoinNodeDialogData. CopyFromViewData fetches or creates each
 * child through ViewModelFactory and assigns it through its setter. The setter makes this model
 * the child's parent, revalidates and raises a change notice. CopyToViewData asks each child for
 * its own view data. Validity can be read through IsValid, which first calls
 * PropagateDialogValidation, or through SelfAndChildrenAreValid, which also needs both children
 * present and valid; the custom dialog size is taken from ActivityElement.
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
    /// The ViewModel attribute ties this type to ActivityForkJoinNodeDialogData, the type both copy
    /// methods cast their argument to, so a view data of another type makes those casts throw.
    /// </summary>
    [ViewModel(typeof(ActivityForkJoinNodeDialogData))]
    public class ActivityForkJoinNodeDialogModel :  ValidatingViewModel, IResizableDialogModel
    {
        #region Attributes

        private BaseNodeDialogModel? _baseNodeDialog;
        private ActivityForkJoinElementDialogModel? _activityElement;
        /// <summary>
        /// Not read from or written to the view data; only the IsReadOnly setter changes it.
        /// </summary>
        private bool _isReadOnly;
        #endregion
        #region Constructors

        public ActivityForkJoinNodeDialogModel()
        {
        }

        #endregion
        #region Properties

        public ActivityForkJoinElementDialogModel? ActivityElement
        {
            get
            {
                return _activityElement;
            }
            set
            {
                // Reference comparison, so assigning the instance already held does nothing: no
                // parent link, no validation and no notice.
                if (_activityElement != value)
                {
                    var oldValue = _activityElement;

                    _activityElement = value;
                    // A null value is stored as is, and the child being replaced is not detached
                    // here.
                    if (_activityElement != null)
                    {
                        _activityElement.SetParentViewModel(this);
                    }

                    // Validation runs before the notice, so handlers of the change already see the
                    // error state that goes with the new child.
                    Validate();

                    FirePropertyChanged(nameof(ActivityElement));
                }
            }
        }

        public BaseNodeDialogModel? BaseNodeDialog
        {
            get
            {
                return _baseNodeDialog;
            }
            set
            {
                if (_baseNodeDialog != value)
                {
                    var oldValue = _baseNodeDialog;

                    _baseNodeDialog = value;
                    if (_baseNodeDialog != null)
                    {
                        _baseNodeDialog.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(BaseNodeDialog));
                }
            }
        }


        #endregion
        #region Methods

        /// <summary>
        /// Recomputes the entry of each of the three properties; every check passes null to
        /// SetValidationError, so none of them records an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityElement();
            ValidateBaseNodeDialog();
            ValidateIsReadOnly();
        }


        /// <summary>
        /// Reads base.IsValid and so skips the PropagateDialogValidation step that IsValid
        /// performs; a missing child makes the result false even when no error is recorded.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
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
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateActivityElement()
        {
            string? validationError = null;



            SetValidationError(nameof(ActivityElement), validationError);
        }

        private void ValidateBaseNodeDialog()
        {
            string? validationError = null;



            SetValidationError(nameof(BaseNodeDialog), validationError);
        }

        /// <summary>
        /// The fields are added as they are, so a missing child becomes a null entry in the list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.Add(_baseNodeDialog);
            result.Add(_activityElement);

            return result;
        }

        /// <summary>
        /// Attaches a child by property name without going through the setters, so neither Validate
        /// nor a change notice runs. Names other than the two children go to the base class, and
        /// every child, those included, gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(BaseNodeDialog))
            {
                _baseNodeDialog = (BaseNodeDialogModel)childViewModel;
            }
            else if (propertyName == nameof(ActivityElement))
            {
                _activityElement = (ActivityForkJoinElementDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityForkJoinNodeDialogData)viewData;

            // Both assignments use the setters, so each changed child is parented, validated and
            // announced; a null in the view data clears that child.
            BaseNodeDialog = typedViewData.BaseNodeDialog != null ? ViewModelFactory.GetOrCreate<BaseNodeDialogModel>(this, typedViewData.BaseNodeDialog) : null;
            ActivityElement = typedViewData.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityForkJoinElementDialogModel>(this, typedViewData.ActivityElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityForkJoinNodeDialogData)viewData;

            typedViewData.BaseNodeDialog = BaseNodeDialog != null ? BaseNodeDialog.GetViewData<BaseNodeDialogData>() : default;
            typedViewData.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityForkJoinElementDialogData>() : default;
        }

        /// <summary>
        /// Only this model's own id is observed, and only when it is set; the children's ids are
        /// not yielded here.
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
        /// Passes null, so IsReadOnly never carries a validation error.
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
                // Unlike the child setters this one does not call Validate; it only stores the
                // flag and notifies.
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;

                    _isReadOnly = value;

                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        /// <summary>
        /// Delegates to ActivityElement; with no element the result is 0, the default of long.
        /// </summary>
        public long GetCustomWidth()
        {
            return _activityElement?.GetCustomWidth() ?? default;
        }

        public long GetCustomHeight()
        {
            return _activityElement?.GetCustomHeight() ?? default;
        }
        
    }
}
