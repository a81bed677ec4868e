/*
 * Read-only projection of ActivityInitialNodeSimpleViewData: CopyFromViewData copies in the layout
 * values, stereotype name and stereotype id, which are exposed through internal setters. The
 * setters only store a value and fire a property-changed notification when it differs. There is no
 * validation and no child view model. The node's own entity and its stereotype are reported as
 * observed ids.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary>
	/// Binds to ActivityInitialNodeSimpleViewData, the type CopyFromViewData casts to; any other
	/// view data type makes that cast throw InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(ActivityInitialNodeSimpleViewData))]
	public class ActivityInitialNodeSimpleViewModel : ViewModel
	{
	    private long _zIndex;
		public long ZIndex
		{
			get { return _zIndex; }
			// The internal setter lets code outside this assembly read the value but not assign
			// it; an equal value raises nothing.
			internal set
            {
                if (_zIndex != value)
                {
                    _zIndex = value;
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
		}

		private bool _isExpanded;
		public bool IsExpanded
		{
			get { return _isExpanded; }
			internal set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
		}

		private double _width;
		public double Width
		{
			get { return _width; }
			internal set
            {
                if (_width != value)
                {
                    _width = value;
                    FirePropertyChanged(nameof(Width));
                }
            }
		}

		private double _x;
		public double X
		{
			get { return _x; }
			// Exact double comparison: NaN never equals itself, so assigning NaN again still
			// notifies.
			internal set
            {
                if (_x != value)
                {
                    _x = value;
                    FirePropertyChanged(nameof(X));
                }
            }
		}

		private double _y;
		public double Y
		{
			get { return _y; }
			internal set
            {
                if (_y != value)
                {
                    _y = value;
                    FirePropertyChanged(nameof(Y));
                }
            }
		}

		private double _height;
		public double Height
		{
			get { return _height; }
			internal set
            {
                if (_height != value)
                {
                    _height = value;
                    FirePropertyChanged(nameof(Height));
                }
            }
		}

		private string _stereoTypeName;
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

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
            {
                // The id is always stored, but the notification fires only when it differs
                // ignoring version, so an id that changes only its version updates silently.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
		}

		public ActivityInitialNodeSimpleViewModel()
		{
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Each value goes through its setter, so only the values that actually differ raise
			// notifications.
			var castedViewData = (ActivityInitialNodeSimpleViewData) viewData;
			ZIndex = castedViewData.ZIndex;
			IsExpanded = castedViewData.IsExpanded;
			Width = castedViewData.Width;
			X = castedViewData.X;
			Y = castedViewData.Y;
			Height = castedViewData.Height;
			StereoTypeName = castedViewData.StereoTypeName;
			StereoTypeId = castedViewData.StereoTypeId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the node's own entity and then its stereotype, skipping any that are null.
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
