/*
 * Holds the layout of a diagram node: position, size, stacking order, expansion state and
 * stereotype data with an optional custom color, filled by CopyFromViewData through internal
 * setters. VisibleHeight is derived from IsExpanded, Height and CollapsedHeight, and a handler
 * added in the constructor re-raises it whenever IsExpanded or Height changes.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	[ViewModel(typeof(TestCaseNodeSimpleViewData))]
	public class TestCaseNodeSimpleViewModel : ViewModel
	{
		private long _zIndex;
		public long ZIndex
		{
			get
			{
				return _zIndex;
			}
			internal set
			{
				if (_zIndex == value) return;
				var oldValue = _zIndex;
				_zIndex = value;
				FirePropertyChanged("ZIndex");
			}
		}

		private bool _isExpanded;
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			internal set
			{
				if (_isExpanded == value) return;
				var oldValue = _isExpanded;
				_isExpanded = value;
				FirePropertyChanged("IsExpanded");
			}
		}

		private double _width;
		public double Width
		{
			get
			{
				return _width;
			}
			internal set
			{
				if (_width == value) return;
				var oldValue = _width;
				_width = value;
				FirePropertyChanged("Width");
			}
		}

		private double _x;
		public double X
		{
			get
			{
				return _x;
			}
			internal set
			{
				if (_x == value) return;
				var oldValue = _x;
				_x = value;
				FirePropertyChanged("X");
			}
		}

		private double _y;
		public double Y
		{
			get
			{
				return _y;
			}
			internal set
			{
				if (_y == value) return;
				var oldValue = _y;
				_y = value;
				FirePropertyChanged("Y");
			}
		}

		private double _height;
		public double Height
		{
			get
			{
				return _height;
			}
			internal set
			{
				if (_height == value) return;
				var oldValue = _height;
				_height = value;
				FirePropertyChanged("Height");
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if (_stereoTypeName == value) return;
				var oldValue = _stereoTypeName;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Only a new id, or one that differs ignoring version, raises StereoTypeId.
				if (
					(oldValue == null && _stereoTypeId != null)
					||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                )
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}


        public TestCaseNodeSimpleViewModel()
		{
			// VisibleHeight has no backing field, so bindings learn of its changes only through
			// this handler.
			PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height")
				{
					FirePropertyChanged("VisibleHeight");
				}
			};
		}

		/// <summary>
		/// Height used while the node is collapsed, 45 unless set; its setter notifies even when
		/// the value is unchanged.
		/// </summary>
		private double _collapsedHeight = 45;
		public double CollapsedHeight
		{
			get
			{
				return _collapsedHeight;
			}
			set
			{
				_collapsedHeight = value;
				FirePropertyChanged("CollapsedHeight");
			}
		}

		public double VisibleHeight
		{
			get
			{
				// Example: IsExpanded false and Height 200 give 45; IsExpanded true gives 200.
				return IsExpanded ? Height : CollapsedHeight;
			}
		}


		/// <summary>
		/// The cast throws for any other view data type; each setter skips notification for an
		/// unchanged value, so reloading identical data raises nothing.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (TestCaseNodeSimpleViewData)viewData;
			ZIndex = data.ZIndex;
			// IsExpanded and Height each trigger VisibleHeight when changed, so one load can raise
			// it twice.
			IsExpanded = data.IsExpanded;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeCustomColor = data.StereoTypeCustomColor;
		}

		/// <summary>
		/// Yields the node's own id and its stereotype id, each only when non-null.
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
		}

		private long? _stereoTypeCustomColor;
		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			internal set
			{
				// Lifted equality on the nullable value means null replaced by null returns early
				// without notifying.
				if (_stereoTypeCustomColor == value) return;
				var oldValue = _stereoTypeCustomColor;
				_stereoTypeCustomColor = value;
				FirePropertyChanged("StereoTypeCustomColor");
			}
		}
	}
}
