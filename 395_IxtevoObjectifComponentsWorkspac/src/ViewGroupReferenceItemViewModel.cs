/*
 * Holds one reference item: its Position, the entity id of an element position, and a list of
 * referenced element view models of any ViewModel type. The values and the list are loaded from
 * and written back to ViewGroupReferenceItemViewData. The list is exposed read-only and is
 * reported as children. The item observes both its own entity and the referenced position entity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof(ViewGroupReferenceItemViewData))]
	public class ViewGroupReferenceItemViewModel : ValidatingViewModel
	{
		private long _position;
		private EntityId _elementPositionId;
		/// <summary>
		/// Typed as plain ViewModel, so the referenced elements can be of mixed view model types.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _referencedElements = new ViewModelCollection<ViewModel>();

		public ViewGroupReferenceItemViewModel()
		{
			ReferencedElements = new ReadOnlyObservableCollection<ViewModel>(_referencedElements);
			// The backing collection itself, not the read-only wrapper, is handed to
			// ObserveChildren.
			ObserveChildren(_referencedElements);
		}

		public ReadOnlyObservableCollection<ViewModel> ReferencedElements { get; private set; }

		protected override void Validate()
		{
			ValidateReferencedElements();
			ValidatePosition();
			ValidateElementPositionId();
		}

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_referencedElements.Cast<ViewModel>());
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ReferencedElements")
			{
				_referencedElements.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupReferenceItemViewData) viewData;
			Position = viewDataCast.Position;
			ElementPositionId = viewDataCast.ElementPositionId;
			_referencedElements.CopyFromViewDataCollection(this, viewDataCast.ReferencedElements);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataCast = (ViewGroupReferenceItemViewData) viewData;
			viewDataCast.Position = Position;
			viewDataCast.ElementPositionId = ElementPositionId;
			// Uses the ViewData base type because the collection holds untyped ViewModel items.
			viewDataCast.ReferencedElements =_referencedElements.GetViewDataCollection<ViewData>();
		}

		/// <summary>
		/// Yields zero, one or two ids: none for an unsaved item with no position id, and two for a
		/// saved item that references a position.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}

			if (ElementPositionId != null)
			{
				yield return ElementPositionId;
			}
		}


		public long Position
		{
			get { return _position; }
			set
			{
				if(_position != value)
				{
				    var _ = _position;
					_position = value;				    
				    Validate();
					FirePropertyChanged("Position");
				}
			}
		}


		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			set
			{
				// The new value is always stored and validated, even when it is unchanged. A
				// notification is raised only when the value goes from null to non-null, or when
				// the old id does not match the new one under EqualsIgnoreVersion. For example,
				// two ids that differ only in version raise no notification, and setting null over
				// null raises none.
				var oldValElementPositionId = _elementPositionId;
				_elementPositionId = value;
				Validate();
				if(( oldValElementPositionId == null && _elementPositionId != null )
				   || ( oldValElementPositionId != null && !oldValElementPositionId.EqualsIgnoreVersion( _elementPositionId ) ))
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		private void ValidatePosition()
		{
			string errorMessage = null;
			SetValidationError("Position", errorMessage);
		}

		private void ValidateElementPositionId()
		{
			string errorMessage = null;
			SetValidationError("ElementPositionId", errorMessage);
		}

		/// <summary>
		/// Replaces rather than appends: after Clear and Add, the collection holds just the given
		/// element.
		/// </summary>
		public void SetReferencedElement( ViewModel referencedElement )
		{
			_referencedElements.Clear();
			_referencedElements.Add( referencedElement );
		}

		private void ValidateReferencedElements()
		{
			string errorMessage = null;
			SetValidationError("ReferencedElements", errorMessage);
		}
	}
}
