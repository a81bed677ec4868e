using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Presentation model for one block interface node. It has the same geometry and stereotype
	/// rules as the block node, and it also supports the Remove command.
	/// </summary>
	[ViewModel(typeof (BlockInterfaceNodeSimpleViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class BlockInterfaceNodeSimpleViewModel : ViewModel
	{
		/// <summary>
		/// Height used while the node is collapsed. It is never overwritten by the view data.
		/// </summary>
		private double _collapsedHeight = 45;
		private long _zIndex;
		private bool _isExpanded;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private long? _stereoTypeCustomColor;

		public BlockInterfaceNodeSimpleViewModel()
		{
			// VisibleHeight is computed, so it is announced again whenever one of its inputs
			// changes.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "IsExpanded" || e.PropertyName == "Height" || e.PropertyName == "CollapsedHeight")
				{
					FirePropertyChanged("VisibleHeight");
				}
			};
		}

		/// <summary>
		/// Gets or sets ZIndex
		/// </summary>
		public long ZIndex
		{
			get { return _zIndex; }

			internal set
			{
				if (_zIndex != value)
				{
					_zIndex = value;
					FirePropertyChanged("ZIndex");
				}
			}
		}

		/// <summary>
		/// Gets or sets IsExpanded
		/// </summary>
		public bool IsExpanded
		{
			get { return _isExpanded; }

			internal set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		/// <summary>
		/// Gets or sets Width
		/// </summary>
		public double Width
		{
			get { return _width; }

			internal set
			{
				if (_width != value)
				{
					_width = value;
					FirePropertyChanged("Width");
				}
			}
		}

		/// <summary>
		/// Gets or sets X
		/// </summary>
		public double X
		{
			get { return _x; }

			internal set
			{
				if (_x != value)
				{
					_x = value;
					FirePropertyChanged("X");
				}
			}
		}

		/// <summary>
		/// Gets or sets Y
		/// </summary>
		public double Y
		{
			get { return _y; }

			internal set
			{
				if (_y != value)
				{
					_y = value;
					FirePropertyChanged("Y");
				}
			}
		}

		/// <summary>
		/// Gets or sets Height
		/// </summary>
		public double Height
		{
			get { return _height; }

			internal set
			{
				if (_height != value)
				{
					_height = value;
					FirePropertyChanged("Height");
				}
			}
		}

		/// <summary>
		/// Gets or sets the stereotype name
		/// </summary>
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

		/// <summary>
		/// Gets or sets the stereotype id
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }

			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;

				// A move from set to null raises a change event, because EqualsIgnoreVersion is
				// then passed null. A change only in version is stored without notifying.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Copies the target from the view data
		/// </summary>
		/// <param name="viewData">The view data</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The setters raise a change event only for values that differ, so a copy with the
			// same data raises nothing.
			BlockInterfaceNodeSimpleViewData riaViewData = (BlockInterfaceNodeSimpleViewData)viewData;

			ZIndex = riaViewData.ZIndex;
			IsExpanded = riaViewData.IsExpanded;
			Width = riaViewData.Width;
			X = riaViewData.X;
			Y = riaViewData.Y;
			Height = riaViewData.Height;
			StereoTypeName = riaViewData.StereoTypeName;
			StereoTypeId = riaViewData.StereoTypeId;
			StereoTypeCustomColor = riaViewData.StereoTypeCustomColor;
		}

		/// <summary>
		/// Obtains the entity ids required to observe data for this item.
		/// </summary>
		/// <returns>Enumeration of the entity ids</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			var entityId = EntityId;
			if (entityId != null)
			{
				yield return entityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		public double CollapsedHeight
		{
			get { return _collapsedHeight; }
			// This setter is public and always raises a change event, with no check for equality.
			set
			{
				_collapsedHeight = value;
				FirePropertyChanged("CollapsedHeight");
			}
		}

		/// <summary>
		/// A collapsed node reports CollapsedHeight. An expanded node reports Height. For example,
		/// with Height 120 and expanded, the result is 120.
		/// </summary>
		public double VisibleHeight
		{
			get
			{
				if (!IsExpanded)
				{
					return CollapsedHeight;
				}
				else
				{
					return Height;
				}
			}
		}

		public long? StereoTypeCustomColor
		{
			get { return _stereoTypeCustomColor; }

			internal set
			{
				if (_stereoTypeCustomColor != value)
				{
					_stereoTypeCustomColor = value;
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}
	}
}
