/*
 * Presents a referenced system process state machine as an item in a view group: its name,
 * stereotype name, stereotype id and hierarchy, plus a child view model for the current element
 * state. Every setter is internal or private, and the class defines CopyFromViewData but not
 * CopyToViewData. Values therefore enter through view data copied in, and are not written back by
 * this class. The attributes and the ValidCommandExtensionKinds override tie the item to generic
 * and generic-dynamic commands and to supplier extensions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ViewGroupItemReferencedSystemProcessStateMachineViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedSystemProcessStateMachineViewModel : ViewModel
    {
        #region Private Fields

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;

        #endregion

        #region Properties

        /// <summary>
        /// Limits command extensions on this item to supplier extensions.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.SupplierExtension; }
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new id is stored every time, but PropertyChanged fires only when the entity
                // differs ignoring version. A change from null to an id fires, while a
                // version-only change does not.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null) && (_stereoTypeId != null) ||
                    ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// A non-null new child is reparented to this item. The class is a plain ViewModel, so no
        /// validation runs.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            private set
            {
                if (!ReferenceEquals(_currentElementStateView, value))
                {
                    _currentElementStateView = value;

                    if (_currentElementStateView != null)
                        _currentElementStateView.SetParentViewModel(this);

                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        #endregion

        #region Constructors

        public ViewGroupItemReferencedSystemProcessStateMachineViewModel()
        {
        }

        #endregion

        #region Methods

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_currentElementStateView);

            return children;
        }

        /// <summary>
        /// The current-state child is stored without the setter, so no PropertyChanged is raised.
        /// Every child is then parented to this item.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        /// <summary>
        /// Each setter raises PropertyChanged only for a changed value. GetOrCreate supplies the
        /// state child for the nested view data, and null clears it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ViewGroupItemReferencedSystemProcessStateMachineViewData)viewData;
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            CurrentElementStateView = vd.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, vd.CurrentElementStateView) : null;
        }

        /// <summary>
        /// Observes this item's own id and, when set, the stereotype id. Null ids are skipped.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
    }
}
