/*
 * Holds the display state of one use case node: position, size, stacking order, stereotype name,
 * id and custom colour, whether extension points are shown, and a use case id. CopyFromViewData
 * copies each of these from a UseCaseNodeSimpleViewData. Each setter raises a property change only
 * when the value differs, so a refresh with unchanged data notifies nothing. GetObservedEntityIds
 * lists the node's own id and its non-null stereotype and use case ids in that order.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(UseCaseNodeSimpleViewData))]
	public class UseCaseNodeSimpleViewModel : ViewModel
	{
		private long _zIndex;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private EntityId _useCaseId;
		private bool _extensionPointsVisible;
		private long? _stereoTypeCustomColor;

		public UseCaseNodeSimpleViewModel()
		{
		}

		public long ZIndex
		{
			get
			{
				return _zIndex;
			}
			internal set
			{
				// Value comparison on the long, so rewriting the same z-index stays silent.
				if (_zIndex != value)
				{
					_zIndex = value;
					FirePropertyChanged("ZIndex");
				}
			}
		}

		public double Width
		{
			get
			{
				return _width;
			}
			internal set
			{
				// Exact double comparison: any difference, however small (for example 100 versus
				// 100.0001), raises a notification.
				if (_width != value)
				{
					_width = value;
					FirePropertyChanged("Width");
				}
			}
		}

		public double X
		{
			get
			{
				return _x;
			}
			internal set
			{
				if (_x != value)
				{
					_x = value;
					FirePropertyChanged("X");
				}
			}
		}

		public double Y
		{
			get
			{
				return _y;
			}
			internal set
			{
				if (_y != value)
				{
					_y = value;
					FirePropertyChanged("Y");
				}
			}
		}

		public double Height
		{
			get
			{
				return _height;
			}
			internal set
			{
				if (_height != value)
				{
					_height = value;
					FirePropertyChanged("Height");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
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
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// Stored before comparing, so the field always takes the new id. An id that
				// differs only by version changes without a notification.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public EntityId UseCaseId
		{
			get
			{
				return _useCaseId;
			}
			// Private setter: only CopyFromViewData changes the use case id.
			private set
			{
				var oldValue = _useCaseId;
				_useCaseId = value;
				if (oldValue == null && _useCaseId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId))
				{
					FirePropertyChanged("UseCaseId");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// A ViewData of another type makes this cast throw before anything is copied.
			// UseCaseId is assigned last, after the display properties.
			UseCaseNodeSimpleViewData typedViewData = (UseCaseNodeSimpleViewData)viewData;
			ZIndex = typedViewData.ZIndex;
			Width = typedViewData.Width;
			X = typedViewData.X;
			Y = typedViewData.Y;
			Height = typedViewData.Height;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
			ExtensionPointsVisible = typedViewData.ExtensionPointsVisible;
			StereoTypeCustomColor = typedViewData.StereoTypeCustomColor;
			UseCaseId = typedViewData.UseCaseId;
		}

		/// <summary>
		/// Lazily yields up to three ids and skips nulls. With all three set, the order is own id,
		/// stereotype id, use case id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}

			if (UseCaseId != null)
			{
				yield return UseCaseId;
			}
		}
		public bool ExtensionPointsVisible
		{
			get
			{
				return _extensionPointsVisible;
			}
			internal set
			{
				// Toggling to the value already held raises nothing, so only real show or hide
				// changes reach bound views.
				if (_extensionPointsVisible != value)
				{
					_extensionPointsVisible = value;
					FirePropertyChanged("ExtensionPointsVisible");
				}
			}
		}
		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			internal set
			{
				// Nullable long comparison: setting null over a colour, or a colour over null,
				// notifies, but null over null does not.
				if (_stereoTypeCustomColor != value)
				{
					_stereoTypeCustomColor = value;
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}
	}
}
