/*
 * Holds the same four item properties as the other view-group item models, plus a child
 * CurrentElementStateViewModel. The child reaches this model by one of two paths. CopyFromViewData
 * gets it from ViewModelFactory.GetOrCreate and assigns it through the private setter, which sets
 * the parent link and notifies. AddChild writes it straight into the field without a notification
 * and then sets the parent link. GetChildren exposes the child for navigation, and
 * GetObservedEntityIds exposes the item's own id and its stereotype id.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Coherent view values and operations for entity type ViewGroupItemReferencedRequirementsDiagramViewData. 
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedRequirementsDiagramViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.None)]
    public class ViewGroupItemReferencedRequirementsDiagramViewModel : ViewModel 
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private CurrentElementStateViewModel _currentElementStateView;

        /// <inheritdoc/>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            // Returns the union of the Diagram and JsonBase flags; no other command extension kind
            // is included.
            get { return CommandExtensionKind.Diagram | CommandExtensionKind.JsonBase; }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.Name"/>
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeName"/>
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    var oldStereoTypeName = _stereoTypeName;
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeId"/>
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemViewData.StereoTypeHierarchy"/>
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldStereoTypeHierarchy = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="ViewGroupItemReferencedRequirementsDiagramViewData.CurrentElementStateView"/>
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            private set
            {
                // The child is compared by reference, so getting the same instance back from the
                // factory does nothing: no re-parenting and no event.
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        // The parent link is set before the notification, so handlers already find
                        // the new child attached to this model.
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }
        

        /// Constructor for the <see cref="ViewGroupItemReferencedRequirementsDiagramViewData"/> entity type.
        public ViewGroupItemReferencedRequirementsDiagramViewModel() 
        {
        }

        /// Method used to navigate child viewmodels.
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Appends this model's child after the children the base class returns, adding the
            // field as it stands.
            children.Add(_currentElementStateView);
            return children;
        }

        /// Adds a child view model to this view model.
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The known property name stores the child directly in the field, which skips the
            // setter and its change notification. Any other name is passed on to the base class.
            switch (propertyName)
            {
                case "CurrentElementStateView":
                    _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This runs after both branches, so every child passed to this method gets this model
            // as its parent, including a child handed to base.AddChild.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the properties of the specified view data to this ViewModel.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is of another type. The four simple values go
            // through the internal setters, so only values that differ raise notifications.
            var castViewData = (ViewGroupItemReferencedRequirementsDiagramViewData)viewData;
            Name = castViewData.Name;
            StereoTypeName = castViewData.StereoTypeName;
            StereoTypeId = castViewData.StereoTypeId;
            StereoTypeHierarchy = castViewData.StereoTypeHierarchy;
            // A null CurrentElementStateView in the data clears the child. Otherwise GetOrCreate
            // receives this model and the child's view data, and the setter sets the parent link
            // and notifies only if the instance it returns differs from the current one.
            CurrentElementStateView = castViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, castViewData.CurrentElementStateView) : null;

        }

        /// <summary>
        /// Returns the EntityIds of all entities that are observed by this ViewModel.
        /// </summary>
        /// <returns>The EntityIds of all entities that are observed by this ViewModel.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id and the stereotype id, skipping nulls. Ids belonging to the child
            // CurrentElementStateView are not part of this sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
