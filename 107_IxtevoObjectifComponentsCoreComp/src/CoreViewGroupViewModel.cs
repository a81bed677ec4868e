/*
 * Holds one view group's name, position, stereotype data and element-position id as bindable
 * properties filled from a CoreViewGroupViewData. CopyFromViewData pushes each data field through
 * the internal setters, so each property raises a change notification only when its value really
 * changes. GetObservedEntityIds then reports whichever of the model's own EntityId, stereotype id
 * and element-position id are set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(CoreViewGroupViewData))]
	public class CoreViewGroupViewModel : ViewModel
	{
		private EntityId _elementPositionId;
		private string _name;
		private long _position;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;

		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			internal set
			{
				// The old id is kept so the change test can compare against it; the field is
				// overwritten even when no notification follows.
				var oldValue = _elementPositionId;
				_elementPositionId = value;
				// Changes are judged by EqualsIgnoreVersion rather than by reference, so assigning
				// a different instance that EqualsIgnoreVersion calls equal raises no
				// notification.
				if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
				{
					FirePropertyChanged(nameof(ElementPositionId));
				}
			}
		}

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}		
		
		public long Position
		{
			get => _position;
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged(nameof(Position));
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
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged(nameof(StereoTypeId));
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
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}

		#region Copy ViewData into Model
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if any other ViewData subtype is passed in.
			var data = (CoreViewGroupViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;
		}
		#endregion
		
		/// <summary>
		/// Yields only non-null ids, own EntityId first, so a group without a stereotype or element
		/// position yields fewer than three.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}			
			
			if (ElementPositionId != null)
			{
				yield return ElementPositionId;
			}
		}
	}
}
