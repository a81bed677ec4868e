/*
 * Maps a node reference inside an activity lane between its view data and a bindable view model.
 * CopyFromViewData fills the properties through their setters, and CopyToViewData writes them back
 * into the same view data type. Each setter stores the value, runs Validate and raises a property
 * change. The group element reference is a child view model that this object becomes parent of.
 * GetObservedEntityIds reports the reference's own id and the referenced node id, so both can be
 * watched for changes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Ties this view model to ActivityLaneNodeReferenceViewData, the type that both copy methods
    /// cast the incoming ViewData to; any other view data type makes those casts throw.
    /// </summary>
    [ViewModelAttribute(typeof (ActivityLaneNodeReferenceViewData))]
    public class ActivityLaneNodeReferenceViewModel : NodeReferenceViewModel
    {
        public ActivityLaneNodeReferenceViewModel()
        {
        }
        /// <summary>
        /// The new id is always stored and validated, but PropertyChanged is raised only when the
        /// identity changes. A new version of the same entity is kept silently.
        /// </summary>
        public override EntityId NodeId
        {
            get { return _nodeId; }
            set
            {
                var oldValue = _nodeId;
                _nodeId = value;
                Validate();
                // Two nulls count as equal, so nothing fires. An old null with a non-null new
                // value counts as different and fires. Otherwise EqualsIgnoreVersion decides, so
                // ids differing only in version do not fire.
                bool hasEqualIdentities = oldValue == null && _nodeId == null || oldValue != null && oldValue.EqualsIgnoreVersion(_nodeId);
                if (!(hasEqualIdentities))
                {
                    this.FirePropertyChanged("NodeId");
                }
            }
        }
        /// <summary>
        /// Assigns through the public setters rather than the fields, so each value is validated
        /// and raises its own change notification as it is loaded.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ActivityLaneNodeReferenceViewData)viewData;
            NodeId = data.NodeId;
            NodeReferenceIntermediaryId = data.NodeReferenceIntermediaryId;
            // The factory gets this instance as parent and may return an existing view model for
            // the same view data. A null reference in the data clears the property.
            ModelActivityGroupElementReference = data.ModelActivityGroupElementReference != null ? ViewModelFactory.GetOrCreate<ActivityLaneNodeReferenceSemanticViewModel>(this, data.ModelActivityGroupElementReference) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ActivityLaneNodeReferenceViewData)viewData;
            data.NodeId = NodeId;
            data.ModelActivityGroupElementReference = ModelActivityGroupElementReference != null ? ModelActivityGroupElementReference.GetViewData<ActivityLaneNodeReferenceSemanticViewData>() : null;
        }
        /// <summary>
        /// Yields zero, one or two ids: the reference's own EntityId, then the node it points at,
        /// skipping whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (NodeId != null)
            {
                yield return NodeId;
            }
        }
        /// <summary>
        /// Each validator currently passes a null error to SetValidationError, which clears any
        /// error recorded for that property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateNodeId();
            ValidateNodeReferenceIntermediaryId();
            ValidateModelActivityGroupElementReference();
        }
        public string NodeReferenceIntermediaryId
        {
            get { return _nodeReferenceIntermediaryId; }
            set
            {
                if (_nodeReferenceIntermediaryId != value)
                {
                    string oldValue = _nodeReferenceIntermediaryId;
                    _nodeReferenceIntermediaryId = value;
                    Validate();
                    this.FirePropertyChanged("NodeReferenceIntermediaryId");
                }
            }
        }
        private void ValidateNodeReferenceIntermediaryId()
        {
            string validationError = null;
            SetValidationError("NodeReferenceIntermediaryId", validationError);
        }
        private void ValidateNodeId()
        {
            string validationError = null;
            SetValidationError("NodeId", validationError);
        }
        public ActivityLaneNodeReferenceSemanticViewModel ModelActivityGroupElementReference
        {
            get { return _modelActivityGroupElementReference; }
            set
            {
                if (_modelActivityGroupElementReference != value)
                {
                    _modelActivityGroupElementReference = value;
                    if (_modelActivityGroupElementReference != null)
                    {
                        _modelActivityGroupElementReference.SetParentViewModel(this);
                    }
                    Validate();
                    this.FirePropertyChanged("ModelActivityGroupElementReference");
                }
            }
        }
        private void ValidateModelActivityGroupElementReference()
        {
            string validationError = null;
            SetValidationError("ModelActivityGroupElementReference", validationError);
        }
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_modelActivityGroupElementReference);
            return children;
        }
        /// <summary>
        /// Assigns the field directly, bypassing the setter, so no validation or PropertyChanged
        /// happens here. The parent link is set afterwards for every child, including those handed
        /// to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ModelActivityGroupElementReference")
            {
                _modelActivityGroupElementReference = (ActivityLaneNodeReferenceSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        private EntityId _nodeId;
        private string _nodeReferenceIntermediaryId;
        private ActivityLaneNodeReferenceSemanticViewModel _modelActivityGroupElementReference;
    }
}
