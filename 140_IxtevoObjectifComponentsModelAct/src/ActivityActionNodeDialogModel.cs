/*
 * Presents an activity action node in an edit dialog as a parent view model with two children, a
 * BaseNodeDialogModel and an ActivityActionElementDialogModel. CopyFromViewData builds those
 * children from the dialog's view data through ViewModelFactory, and CopyToViewData writes their
 * view data back; a null child on either side stays null. The child setters and AddChild both make
 * this model the child's parent, but only the setters rerun Validate and raise a change
 * notification. Custom width and height are taken from the activity element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Windows;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityActionNodeDialogData))]
    public class ActivityActionNodeDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        #region BaseNodeDialog

        private BaseNodeDialogModel _baseNodeDialog;

        public ActivityActionNodeDialogModel()
        {

            // Runs the property validators once, so SetValidationError has been called for every
            // property before any child is assigned.
            Validate();
        }


        protected override void Validate()
        {
            ValidateActivityElement();
            ValidateBaseNodeDialog();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// True only when this model is valid and both children exist and report themselves and
        /// their children valid; a missing child makes it false. Because the call goes to
        /// base.IsValid, the override below and its PropagateDialogValidation call are skipped
        /// here.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid && ActivityElement != null && ActivityElement.SelfAndChildrenAreValid && BaseNodeDialog != null && BaseNodeDialog.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Each read runs PropagateDialogValidation first, so the inherited result is read
                // only after that call.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var activityActionNodeDialogViewData = (ActivityActionNodeDialogData)viewData;
            // A null entry in the view data clears the matching child. Each assignment goes
            // through its setter, so every changed child triggers Validate and a notification.
            BaseNodeDialog = activityActionNodeDialogViewData.BaseNodeDialog != null ? ViewModelFactory.GetOrCreate<BaseNodeDialogModel>(this, activityActionNodeDialogViewData.BaseNodeDialog) : null;
            ActivityElement = activityActionNodeDialogViewData.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityActionElementDialogModel>(this, activityActionNodeDialogViewData.ActivityElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var activityActionNodeDialogViewData = (ActivityActionNodeDialogData)viewData;
            activityActionNodeDialogViewData.BaseNodeDialog = BaseNodeDialog != null ? BaseNodeDialog.GetViewData<BaseNodeDialogData>() : null;
            activityActionNodeDialogViewData.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityActionElementDialogData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region ActivityElement

        private ActivityActionElementDialogModel _activityElement;

        public ActivityActionElementDialogModel ActivityElement
        {
            get { return _activityElement; }
            // The parent link is set and Validate rerun before FirePropertyChanged, so listeners
            // see the new child already attached. The previous child is not touched.
            set
            {
                if (_activityElement != value)
                {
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

        public BaseNodeDialogModel BaseNodeDialog
        {
            get { return _baseNodeDialog; }
            set
            {
                if (_baseNodeDialog != value)
                {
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

        private void ValidateActivityElement()
        {
            // The error is null whatever the child is, even null; a missing child only shows up in
            // SelfAndChildrenAreValid.
            string validationError = null;            
            SetValidationError(nameof(ActivityElement), validationError);
        }
        private void ValidateBaseNodeDialog()
        {
            string validationError = null;            
            SetValidationError(nameof(BaseNodeDialog), validationError);
        }
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrenList = base.GetChildren();
            childrenList.Add(_baseNodeDialog);
            childrenList.Add(_activityElement);

            return childrenList;
        }

        /// <summary>
        /// Stores the child by exact property name directly in its field, bypassing the setter, so
        /// neither Validate nor a notification runs. Every child, including one handed to the base,
        /// then gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "BaseNodeDialog")
            {
                _baseNodeDialog = (BaseNodeDialogModel)childViewModel;
            }            
            else if (propertyName == "ActivityElement")
            { 
                _activityElement = (ActivityActionElementDialogModel)childViewModel; 
            } 
            else 
            { 
                base.AddChild(childViewModel, propertyName); 
            }

            childViewModel.SetParentViewModel(this);   
        }

        #endregion ActivityElement

        #region IsReadOnly

        private bool _isReadOnly;

        /// <summary>
        /// Only raises a notification: it runs no validation and is not copied to or from view
        /// data.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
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
            string validationError = null;

            
            SetValidationError(nameof(IsReadOnly), validationError);
        }

        #endregion
        public long GetCustomWidth()
        {
            // Gives 0 when there is no activity element, otherwise whatever the element reports;
            // GetCustomHeight follows the same rule.
            return ActivityElement?.GetCustomWidth() ?? 0;

        }

        public long GetCustomHeight()
        {
            return ActivityElement?.GetCustomHeight() ?? 0;

        }
    }
}
