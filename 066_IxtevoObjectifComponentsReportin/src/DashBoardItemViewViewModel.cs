/*
 * Represents one view shown on a dashboard: its type name, position and group, its name and
 * context element, an optional calculation child, a ViewContent child and a status that tracks
 * loading and errors. CopyFromViewData creates the children through ViewModelFactory and makes
 * this object their parent. It then calls HandleErrors, which marks the item Failed and reports
 * the message when the data carries an error. The three action properties hand out delegates that
 * move any IDashboardItemStatus through the Loading, Loaded, Failed and Desynchronized states
 * around calculating and saving. GetChildren and AddChild keep the calculation in the parent-child
 * tree.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof (DashBoardItemViewViewData))]
    public class DashBoardItemViewViewModel: ValidatingViewModel, IDashboardItemStatus, IDashboardItemBundlable, IDashboardItem
    {
        /// <summary>
        /// Allows listing regardless of access rights.
        /// </summary>
        public override bool HasAccessRightsToBeListed()
        {
            return true;
        }

        /// <summary>
        /// Automatic refresh stays enabled for this item.
        /// </summary>
        public override bool IsAutoRefreshDisabled => false;

        public string DashBoardItemTypeName
        {
            get { return _dashBoardItemTypeName; }

            set
            {
                if (_dashBoardItemTypeName != value)
                {
                    _dashBoardItemTypeName = value;
                    Validate();
                    FirePropertyChanged (nameof(DashBoardItemTypeName));
                }
            }
        }
        private string _dashBoardItemTypeName;

        public long Position
        {
            get { return _position; }

            set
            {
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged (nameof(Position));
                }
            }
        }
        private long _position;

        public string GroupId
        {
            get { return _groupId; }

            set
            {
                if (_groupId != value)
                {
                    _groupId = value;
                    Validate();
                    FirePropertyChanged (nameof(GroupId));
                }
            }
        }
        private string _groupId;

        public string ContextElementName
        {
            get { return _contextElementName; }

            set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    Validate();
                    FirePropertyChanged (nameof(ContextElementName));
                }
            }
        }
        private string _contextElementName;

        public string Name
        {
            get { return _name; }

            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged (nameof(Name));
                }
            }
        }

        private string _name;

        public EntityId ContextElementId
        {
            get { return _contextElementId; }

            set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                // Announced when the id goes from null to a value or when EqualsIgnoreVersion sees
                // a different entity; a new version of the same entity is stored without a change
                // event.
                if (oldValue == null && _contextElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }
        private EntityId _contextElementId;

        /// <summary>
        /// Holds the error text received from the view data; a non-empty value leads HandleErrors
        /// and AfterCalculationAction to set the status to Failed.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }

            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    Validate();
                    FirePropertyChanged (nameof(ErrorMessage));
                }
            }
        }

        private string _errorMessage;

        public DashBoardItemViewViewModel()
        {

        }

        /// <summary>
        /// Runs each field check in turn; every check shown clears its error, so this view model
        /// carries no validation errors of its own.
        /// </summary>
        protected override void Validate ()
        {
            ValidateDashBoardItemTypeName();
            ValidatePosition();
            ValidateGroupId();
            ValidateContextElementName();
            ValidateName();
            ValidateContextElementId();
            ValidateErrorMessage();
            ValidateCalculation();
            ValidateItemStatus();
            ValidateDevianceBundleElementId();
            ValidateViewContent();
        }

        private void ValidateDashBoardItemTypeName ()
        {
            string error = null;
            SetValidationError (nameof(DashBoardItemTypeName), error);
        }

        private void ValidatePosition ()
        {
            string error = null;
            SetValidationError (nameof(Position), error);
        }

        private void ValidateGroupId ()
        {
            string error = null;
            SetValidationError (nameof(GroupId), error);
        }

        private void ValidateContextElementName ()
        {
            string error = null;
            SetValidationError (nameof(ContextElementName), error);
        }

        private void ValidateName ()
        {
            string error = null;
            SetValidationError (nameof(Name), error);
        }

        private void ValidateContextElementId ()
        {
            string error = null;
            SetValidationError (nameof(ContextElementId), error);
        }

        private void ValidateErrorMessage ()
        {
            string error = null;
            SetValidationError (nameof(ErrorMessage), error);
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dashBoardItemViewData = (DashBoardItemViewViewData) viewData;

            DashBoardItemTypeName = dashBoardItemViewData.DashBoardItemTypeName;
            Position = dashBoardItemViewData.Position;
            GroupId = dashBoardItemViewData.GroupId;
            ContextElementName = dashBoardItemViewData.ContextElementName;
            Name = dashBoardItemViewData.Name;
            ContextElementId = dashBoardItemViewData.ContextElementId;
            ErrorMessage = dashBoardItemViewData.ErrorMessage;
            // A missing calculation becomes null; otherwise ViewModelFactory.GetOrCreate supplies
            // the child with this object as parent, and the Calculation setter sets that parent
            // again.
            Calculation = dashBoardItemViewData.Calculation != null ? ViewModelFactory.GetOrCreate<DashBoardCalculationViewModel>(this, dashBoardItemViewData.Calculation) : null;

            // Unlike Calculation, a null ViewContent in the data leaves the current content in
            // place.
            if (dashBoardItemViewData.ViewContent != null)
                ViewContent = ViewModelFactory.GetOrCreate<ViewModel>(this, dashBoardItemViewData.ViewContent);

            // Runs last so that the error is reported under the freshly loaded Name.
            HandleErrors();
        }

        /// <summary>
        /// Acts only on a non-empty message; an empty message leaves ItemStatus as it was, so an
        /// earlier Failed status is not reset here.
        /// </summary>
        private void HandleErrors()
        {
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                ItemStatus = DashBoardItemStatus.Failed;
                DashboardErrorService.WriteViewErrorMessage(Name, ErrorMessage);
            }
        }

        /// <summary>
        /// ErrorMessage and ViewContent are read in but not written back; the calculation is
        /// written as its own view data, or as null when there is none.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            var dashBoardItemViewViewData = (DashBoardItemViewViewData) viewData;
            dashBoardItemViewViewData.DashBoardItemTypeName = DashBoardItemTypeName;
            dashBoardItemViewViewData.Position = Position;
            dashBoardItemViewViewData.GroupId = GroupId;
            dashBoardItemViewViewData.ContextElementName = ContextElementName;
            dashBoardItemViewViewData.Name = Name;
            dashBoardItemViewViewData.ContextElementId = ContextElementId;
            dashBoardItemViewViewData.Calculation = Calculation?.GetViewData<DashBoardCalculationViewData>();
        }

        /// <summary>
        /// Observes the item's own entity and its context element, each only when set.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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

        /// <summary>
        /// The 'new' modifier hides an inherited member of the same name, so code that reaches this
        /// object through the base type reads that member instead. The setter makes this object the
        /// parent of the assigned content.
        /// </summary>
        public new ViewModel ViewContent
        {
            get { return _viewContent; }

            set
            {
                if (_viewContent != value)
                {
                    _viewContent = value;
                    if (_viewContent != null)
                    {
                        _viewContent.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged (nameof(ViewContent));
                }

            }
        }
        private ViewModel _viewContent;

        public DashBoardCalculationViewModel Calculation
        {
            get { return _calculation; }

            set
            {
                if (_calculation != value)
                {
                    _calculation = value;
                    if (_calculation != null)
                    {
                        _calculation.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged (nameof(Calculation));
                }

            }
        }
        private DashBoardCalculationViewModel _calculation;

        private void ValidateCalculation()
        {
            string error = null;
            SetValidationError(nameof(Calculation), error);
        }

        /// <summary>
        /// Adds the calculation field to the list from the base class; this is how the calculation,
        /// held in its own field, is reported as a child.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
           
            children.Add(_calculation);
            return children;
        }

        /// <summary>
        /// A child arriving under the Calculation name is stored straight into the field, bypassing
        /// the setter, so neither Validate nor a change event runs. Every other child goes to the
        /// base class. In both cases the child's parent is set to this object.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if (propertyName == nameof(Calculation))
            {
                _calculation = (DashBoardCalculationViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);

        }

        /// <summary>
        /// Each read returns a new delegate that marks an item Desynchronized and gives it a fixed
        /// error message; it works on any IDashboardItemStatus, not only on this object.
        /// </summary>
        public Action<IDashboardItemStatus> AfterSaveAndNewAction
        {
            get
            {
                Action<IDashboardItemStatus> action = item =>
                                                      {
                                                          item.ItemStatus = DashBoardItemStatus.Desynchronized;
                                                          item.ErrorMessage = "DashBoard_Item_Exception_Desynchronized";
                                                      };
                return action;
            }
        }

        /// <summary>
        /// Returns a delegate that marks the item Loading before a calculation.
        /// </summary>
        public Action<IDashboardItemStatus> BeforeCalculationAction
        {
            get
            {
                Action<IDashboardItemStatus> action = (item =>
                                                      {
                                                          item.ItemStatus = DashBoardItemStatus.Loading;
                                                      });
                return action;
            }
        }

        /// <summary>
        /// Settles the status after a calculation: a non-empty error forces Failed, and any other
        /// status becomes Loaded. Example: Loading with no error ends as Loaded, Loading with an
        /// error ends as Failed, and an item already Failed with an empty error stays Failed.
        /// </summary>
        public Action<IDashboardItemStatus> AfterCalculationAction
        {
            get
            {
                Action<IDashboardItemStatus> action = (item =>
                                                      {
                                                          if (!string.IsNullOrEmpty(item.ErrorMessage))
                                                          {
                                                              item.ItemStatus = DashBoardItemStatus.Failed;
                                                          }

                                                          if (item.ItemStatus != DashBoardItemStatus.Failed)
                                                          {
                                                              item.ItemStatus = DashBoardItemStatus.Loaded;
                                                          }
                                                      });
                return action;
            }
        }

        /// <summary>
        /// Each change re-runs Validate and is announced, so bindings follow the loading state.
        /// </summary>
        public DashBoardItemStatus ItemStatus
        {
            get { return _itemStatus; }

            set
            {
                if (_itemStatus != value)
                {
                    _itemStatus = value;
                    Validate();
                    FirePropertyChanged (nameof(ItemStatus));
                }

            }
        }
        private DashBoardItemStatus _itemStatus;

        /// <summary>
        /// Uses the same version-ignoring change rule as ContextElementId.
        /// </summary>
        public EntityId DevianceBundleElementId
        {
            get { return _devianceBundleElementId; }

            set
            {
                var oldValue = _devianceBundleElementId;
                _devianceBundleElementId = value;
                Validate();
                if (oldValue == null && _devianceBundleElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_devianceBundleElementId))
                {
                    FirePropertyChanged(nameof(DevianceBundleElementId));
                }
            }
        }
        private EntityId _devianceBundleElementId;

        private void ValidateItemStatus()
        {
            string error = null;
            SetValidationError(nameof(ItemStatus), error);
        }

        private void ValidateDevianceBundleElementId()
        {
            string error = null;
            SetValidationError(nameof(DevianceBundleElementId), error);
        }

        private void ValidateViewContent()
        {
            string error = null;
            SetValidationError(nameof(ViewContent), error);
        }
    }
}
