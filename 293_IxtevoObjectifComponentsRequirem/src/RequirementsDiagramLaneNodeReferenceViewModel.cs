/*
 * Points one diagram lane entry at a node by its EntityId and carries an extra string used for
 * ordering references. Both properties validate on every effective assignment, and NodeId raises
 * its change event only when the target id really changes. The referenced node's id is reported
 * for observation alongside the reference's own.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementsDiagramLaneNodeReferenceViewData))]
	public class RequirementsDiagramLaneNodeReferenceViewModel : NodeReferenceViewModel
	{
		#region Fields

		EntityId _nodeId;
		string _nodeReferenceIntermediaryId;

		#endregion Fields

		#region Properties

		public override EntityId NodeId
		{
			get => _nodeId;
			set
			{
				var oldValue = _nodeId;
				_nodeId = value;
				// Validate runs on every assignment, even when the id is unchanged.
				Validate();
				// Raises a change when an id appears where there was none, or when
				// EqualsIgnoreVersion reports the old and new ids as different; null to null stays
				// silent.
				if ((oldValue == null && _nodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_nodeId)))
				{
					this.FirePropertyChanged(nameof(NodeId));
				}
			}
		}

		/// <summary>
		/// Reference which defines the order of node references (if their ViewData id isn't available)
		/// </summary>
		public string NodeReferenceIntermediaryId
		{
			get => _nodeReferenceIntermediaryId;
			set
			{
				// Plain string comparison, so the same text again neither validates nor notifies.
				if (_nodeReferenceIntermediaryId != value)
				{
					var oldValue = _nodeReferenceIntermediaryId;
					_nodeReferenceIntermediaryId = value;
					Validate();
					this.FirePropertyChanged(nameof(NodeReferenceIntermediaryId));
				}
			}
		}
		#endregion Properties
		#region Override Methods

		protected override void Validate()
		{
			ValidateNodeId();
			ValidateNodeReferenceIntermediaryId();
		}

		void ValidateNodeId()
		{
			string validationError = null;
			SetValidationError(nameof(NodeId), validationError);
		}

		void ValidateNodeReferenceIntermediaryId()
		{
			string validationError = null;
			SetValidationError(nameof(NodeReferenceIntermediaryId), validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramLaneNodeReferenceViewData)viewData;
			// Both values go through their setters, so each assignment validates and may raise a
			// change.
			NodeReferenceIntermediaryId = data.NodeReferenceIntermediaryId;
			NodeId = data.NodeId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementsDiagramLaneNodeReferenceViewData)viewData;
			// Only NodeId is written back.
			data.NodeId = NodeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// The target node is listed after the reference's own id when set.
			if (NodeId != null)
			{
				yield return NodeId;
			}
		}
		#endregion Override Methods
	}
}
