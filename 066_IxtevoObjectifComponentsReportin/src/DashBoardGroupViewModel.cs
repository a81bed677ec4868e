/*
 * Presents one dashboard group: its position, id, localized name and size, plus a read-only list
 * of the dashboard items that belong to it. CopyFromViewData loads the scalar values, localizes
 * the name and then calls InitDashBoardItems. InitDashBoardItems pulls the KPIs, charts and views
 * from the parent DashBoardWindowModel whose GroupId matches and which pass a read-access check.
 * The items live in a private ViewModelCollection exposed only through a
 * ReadOnlyObservableCollection wrapper, so outside code sees changes but cannot add or remove
 * items. Every setter re-runs Validate before raising its change notification.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof (DashBoardGroupViewData))]
    public class DashBoardGroupViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Returns true unconditionally; read-access checks are made per item in
        /// InitDashBoardItems.
        /// </summary>
        public override bool HasAccessRightsToBeListed()
        {
            return true;
        }

        /// <summary>
        /// Wraps _dashBoardItems and is assigned once in the constructor; the private setter keeps
        /// the wrapper and its backing collection paired.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<RiaFramework.RiaViewModel.ViewModel> DashBoardItems { get;
            private set; }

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

        public long GroupSize
        {
            get { return _groupSize; }

            set
            {
                if (_groupSize != value)
                {
                    _groupSize = value;
                    // GroupSizeAsEnum is computed from GroupSize, so bindings on it are told to
                    // refresh as well; for example, setting 2 makes GroupSizeAsEnum the
                    // DashBoardGroupSize value whose number is 2.
                    FirePropertyChanged(nameof(GroupSizeAsEnum));
                    Validate();
                    FirePropertyChanged (nameof(GroupSize));
                }
            }
        }
        private long _groupSize;

        /// <summary>
        /// Backing store for DashBoardItems; only InitDashBoardItems changes it, by clearing it and
        /// refilling it.
        /// </summary>
        private readonly RiaFramework.RiaViewModel.ViewModelCollection<RiaFramework.RiaViewModel.ViewModel> _dashBoardItems = new RiaFramework.RiaViewModel.ViewModelCollection<RiaFramework.RiaViewModel.ViewModel>();

        public DashBoardGroupViewModel()
        {
            DashBoardItems = new System.Collections.ObjectModel.ReadOnlyObservableCollection<RiaFramework.RiaViewModel.ViewModel>(_dashBoardItems);
        }


        /// <summary>
        /// Null when there is no parent view model or the parent is not a DashBoardWindowModel.
        /// </summary>
        public DashBoardWindowModel DashBoard => ParentViewModel as DashBoardWindowModel;

        /// <summary>
        /// Runs every field check in turn; each check shown clears its error, so this view model
        /// never carries a validation error.
        /// </summary>
        protected override void Validate ()
        {
            ValidatePosition();
            ValidateGroupId();
            ValidateName();
            ValidateGroupSize();
            ValidateDashBoardItems();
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

        private void ValidateName ()
        {
            string error = null;
            SetValidationError (nameof(Name), error);
        }

        /// <summary>
        /// A plain cast, so a GroupSize with no matching enum member still yields that number as an
        /// enum value.
        /// </summary>
        public DashBoardGroupSize GroupSizeAsEnum => (DashBoardGroupSize)GroupSize;

        private void ValidateGroupSize()
        {
            string error = null;
            SetValidationError(nameof(GroupSize), error);
        }

        /// <summary>
        /// Each property is set through its setter, so Validate runs and a change event is raised
        /// for every value that differs.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            var dashDoardGroup = (DashBoardGroupViewData) viewData;

            Position = dashDoardGroup.Position;
            GroupId = dashDoardGroup.GroupId;
            Name = dashDoardGroup.Name;
            GroupSize = dashDoardGroup.GroupSize;

            // Name is first assigned raw and then replaced with its localized text, so a
            // translated name raises a second Name change.
            Name = LocalizationManager.Instance.LocalizeString(Name);

            // Items are rebuilt last, once GroupId holds the loaded value that they are filtered
            // by.
            InitDashBoardItems();
        }

        /// <summary>
        /// Rebuilds the list from the parent's KPI, chart and view collections, in that order,
        /// keeping only items whose GroupId equals this group's. Without a DashBoardWindowModel
        /// parent, the list is left empty after the Clear.
        /// </summary>
        internal void InitDashBoardItems()
        {
            _dashBoardItems.Clear();
            if(!(ParentViewModel is DashBoardWindowModel dashBoardWindowModel))
                return;
            foreach (var dashBoardItemKPIViewModel in dashBoardWindowModel.DashBoardKPIs.Where(c => c.GroupId==GroupId))
            {
                // A KPI or chart needs a context element the user can read; one without a context
                // element is dropped.
                if (dashBoardItemKPIViewModel.ContextElementId != null && dashBoardItemKPIViewModel.ContextElementId.HasAccessKind(RiaFramework.RiaAccessScopes.AccessKind.Read))
                    _dashBoardItems.Add(dashBoardItemKPIViewModel);
            }
            foreach (var dashBoardItemChartViewModel in dashBoardWindowModel.DashBoardCharts.Where(c => c.GroupId==GroupId))
            {
                if (dashBoardItemChartViewModel.ContextElementId != null && dashBoardItemChartViewModel.ContextElementId.HasAccessKind(RiaFramework.RiaAccessScopes.AccessKind.Read))
                    _dashBoardItems.Add(dashBoardItemChartViewModel);
            }
            // View items without a context element are kept; one whose context element the user
            // may not read is left out.
            foreach (var dashBoardItemViewViewModel in dashBoardWindowModel.DashBoardViews.Where(c => c.GroupId==GroupId))
            {
                if (dashBoardItemViewViewModel.ContextElementId == null || dashBoardItemViewViewModel.ContextElementId.HasAccessKind(RiaFramework.RiaAccessScopes.AccessKind.Read))
                    _dashBoardItems.Add(dashBoardItemViewViewModel);
            }
        }


        /// <summary>
        /// Writes back the four scalar values; the item list is not written here.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            var dashBoardGroup = (DashBoardGroupViewData) viewData;
            dashBoardGroup.Position = Position;
            dashBoardGroup.GroupId = GroupId;
            dashBoardGroup.Name = Name;
            dashBoardGroup.GroupSize = GroupSize;
        }

        /// <summary>
        /// Yields this group's own id when it has one, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateDashBoardItems()
        {
            string error = null;
            SetValidationError(nameof(DashBoardItems), error);
        }
    }
}
