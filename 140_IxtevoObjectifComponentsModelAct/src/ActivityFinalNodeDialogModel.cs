/*
 * Keeps two child view models in step with ActivityFinalNodeDialogData: a BaseNodeDialogModel and
 * an ActivityFinalElementDialogModel. CopyFromViewData gets each child from ViewModelFactory, and
 * CopyToViewData turns each back into view data; null on either side means an empty slot. AddChild
 * and GetChildren reach the same two slots by property name. Every child that is attached gets
 * this model as its parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Links this model to ActivityFinalNodeDialogData, which is the type CopyFromViewData and
    /// CopyToViewData cast to.
    /// </summary>
    [ViewModel(typeof(ActivityFinalNodeDialogData))]
    public class ActivityFinalNodeDialogModel : ValidatingViewModel
    {
        #region Fields

        private BaseNodeDialogModel _baseNodeDialog;

        private ActivityFinalElementDialogModel _activityElement;

        #endregion

        #region Constructors

        public ActivityFinalNodeDialogModel()
        {
            
        }
        #endregion
        
        #region Properties
        public ActivityFinalElementDialogModel ActivityElement
        {
            get
            {
                return _activityElement;
            }
            set
            {
                // The check compares references, so assigning the same instance again does
                // nothing: no parent call, no validation, no notification.
                if (_activityElement != value)
                {
                    _activityElement = value;
                    // The parent is set before Validate and the notification, so listeners see a
                    // child that is already attached.
                    if (_activityElement != null)
                        _activityElement.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ActivityElement));
                }
            }
        }
        
        public BaseNodeDialogModel BaseNodeDialog
        {
            get
            {
                return _baseNodeDialog;
            }
            set
            {
                if (_baseNodeDialog != value)
                {
                    _baseNodeDialog = value;
                    if (_baseNodeDialog != null)
                        _baseNodeDialog.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(BaseNodeDialog));
                }
            }
        }
        #endregion

        #region Validation Method

        /// <summary>
        /// Replacing either child rechecks both slots. Each check passes null as the error under
        /// its property's name.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityElement();
            ValidateBaseNodeDialog();
        }

        private void ValidateActivityElement()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(ActivityElement), publicValidationError);
        }

        private void ValidateBaseNodeDialog()
        {
            string publicValidationError = null;    
            SetValidationError(nameof(BaseNodeDialog), publicValidationError);
        }

        #endregion

        #region Serialisation


        /// <summary>
        /// Base children come first, then the base node dialog, then the element. An empty slot is
        /// still appended, as a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_baseNodeDialog);
            children.Add(_activityElement);
            return children;
        }

        /// <summary>
        /// Writes the child straight into the backing field and skips the setters, so nothing is
        /// validated or raised here. Any other property name goes to the base class. A child of the
        /// wrong type makes the cast throw InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {          
            if (propertyName == nameof(BaseNodeDialog))
                _baseNodeDialog = (BaseNodeDialogModel) childViewModel;
            else if (propertyName == nameof(ActivityElement))
                _activityElement = (ActivityFinalElementDialogModel) childViewModel;
            else
                base.AddChild(childViewModel, propertyName);
            
            // Runs on every branch, including the base one, so each child added here gets this
            // model as parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// A viewData of another type makes the cast throw. Because the assignments go through the
        /// properties, each slot whose instance changes runs Validate and PropertyChanged, the base
        /// node dialog first.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificData = (ActivityFinalNodeDialogData)viewData;
            BaseNodeDialog = specificData.BaseNodeDialog != null ? ViewModelFactory.GetOrCreate<BaseNodeDialogModel>(this, specificData.BaseNodeDialog) : null;
            ActivityElement = specificData.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityFinalElementDialogModel>(this, specificData.ActivityElement) : null;
        }

        /// <summary>
        /// The reverse of CopyFromViewData: an empty slot is written as null, and otherwise the
        /// child's GetViewData result is stored.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var specificData = (ActivityFinalNodeDialogData) viewData;
            specificData.BaseNodeDialog = BaseNodeDialog != null ? BaseNodeDialog.GetViewData<BaseNodeDialogData>() : null;
            specificData.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityFinalElementDialogData>() : null;
        }
        #endregion

        #region Diagram Events

        /// <summary>
        /// Yields EntityId when it is set and nothing when it is null, so the sequence has zero or
        /// one item.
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
