using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(ViewGroupItemReferencedGoalDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedGoalDiagramViewModel : ViewModel
    {

        private string _name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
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

        private string _stereoTypeName;
        /// <summary>
        /// Gets or sets the name of the stereo type.
        /// </summary>
        /// <value>The name of the stereo type.</value>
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

        private EntityId _stereoTypeId;
        /// <summary>
        /// Gets or sets the stereo type id.
        /// </summary>
        /// <value>The stereo type id.</value>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                      (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        /// <summary>
        /// Gets or sets the stereo type hierarchy.
        /// </summary>
        /// <value>The stereo type hierarchy.</value>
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

        private CurrentElementStateViewModel _currentElementStateView;
        /// <summary>
        /// Gets the current element state view. (CurrentElementState)
        /// </summary>
        /// <value>The current element state view.</value>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                        _currentElementStateView.SetParentViewModel(this);
                    
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroupItemReferencedGoalDiagramViewModel"/> class.
        /// </summary>
        public ViewGroupItemReferencedGoalDiagramViewModel()
        {
        }

        /// <summary>
        /// Gets the children of the viewmodel, used for managing parenting for the framework.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <returns>A list of ViewModels that are children of this ViewModel.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(_currentElementStateView);
            return viewModels;
        }


        /// <summary>
        /// Add a child. That is, defines the local attribute for the child, determined by the given property name.
        /// No actual assigment takes place, but the parent of the child will be set.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <param name="childViewModel">The child view model to add.</param>
        /// <param name="propertyName">The name of the property to connect the child to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel) childViewModel;
            }
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from a datamodel, that is, from a ViewData instance. This copy must be done
        /// so that any ViewData reference is not leaked to the ViewModel.
        /// (The ViewModel must have it's own copy of the values in the ViewData.)
        /// This method also takes control over possible parenting of ViewModels.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <param name="viewData">The ViewData to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var goalViewGroupItemReferencedGoalDiagramViewData = (ViewGroupItemReferencedGoalDiagramViewData) viewData;
            Name = goalViewGroupItemReferencedGoalDiagramViewData.Name;
            StereoTypeName = goalViewGroupItemReferencedGoalDiagramViewData.StereoTypeName;
            StereoTypeId = goalViewGroupItemReferencedGoalDiagramViewData.StereoTypeId;
            StereoTypeHierarchy = goalViewGroupItemReferencedGoalDiagramViewData.StereoTypeHierarchy;
            CurrentElementStateView = goalViewGroupItemReferencedGoalDiagramViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, goalViewGroupItemReferencedGoalDiagramViewData.CurrentElementStateView) : null;
            }

        /// <summary>
        /// Gets the ids of all observed entities. This is used to determine which to query metadata for
        /// and then what viewmodel should observe the metadata.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <returns>IEnumerable&lt;EntityId&gt;.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
             yield return EntityId;
            if (StereoTypeId != null)
             yield return StereoTypeId;
        }

        #region Extension points

        /// <summary>
        /// Gets the valid command extension kinds.
        /// </summary>
        /// <value>The valid command extension kinds.</value>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.DiagramEditingOfSemanticElement | CommandExtensionKind.SemanticTreeNode; }
        }


        #endregion Extension points
    }
}
