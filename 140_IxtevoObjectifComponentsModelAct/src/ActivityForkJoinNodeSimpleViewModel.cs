/*
 * Holds the display state of one activity fork/join node: z-order, expanded flag, position, size,
 * and a stereotype name and id. CopyFromViewData fills every property from an
 * ActivityForkJoinNodeSimpleViewData, the type named in the ViewModel attribute. Setters call
 * FirePropertyChanged only when a value actually changes. GetObservedEntityIds yields the node's
 * EntityId and stereotype id, where set, for the base ViewModel.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary> User Defined ViewModel class: ActivityForkJoinNodeSimpleViewModel. </summary>
	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityForkJoinNodeSimpleViewData ) )]
	public class ActivityForkJoinNodeSimpleViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		#region ZIndex
		private long _zIndex;

		/// <summary> ZIndex. </summary>
		public long ZIndex
		{
			get
			{
				return this._zIndex;
			}
			internal set
			{
				// Internal setters keep writes inside this assembly; writing the current value
				// again is a no-op with no notification.
				if ( this._zIndex != value )
				{
					this._zIndex = value;
					this.FirePropertyChanged( "ZIndex" );
				}
			}
		}
				
		#endregion // ZIndex
		#region IsExpanded
		private bool _isExpanded;

		/// <summary> IsExpanded. </summary>
		public bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}
			internal set
			{
				if ( this._isExpanded != value )
				{
					this._isExpanded = value;
					this.FirePropertyChanged( "IsExpanded" );
				}
			}
		}
				
		#endregion // IsExpanded
		#region Width
		private double _width;

		/// <summary> Width. </summary>
		public double Width
		{
			get
			{
				return this._width;
			}
			internal set
			{
				if ( this._width != value )
				{
					this._width = value;
					this.FirePropertyChanged( "Width" );
				}
			}
		}
				
		#endregion // Width
		#region X
		private double _x;

		/// <summary> X. </summary>
		public double X
		{
			get
			{
				return this._x;
			}
			internal set
			{
				if ( this._x != value )
				{
					this._x = value;
					this.FirePropertyChanged( "X" );
				}
			}
		}
				
		#endregion // X
		#region Y
		private double _y;

		/// <summary> Y. </summary>
		public double Y
		{
			get
			{
				return this._y;
			}
			internal set
			{
				// Y uses plain double comparison, so 0.0 and -0.0 count as equal while NaN never
				// equals itself and always notifies.
				if ( this._y != value )
				{
					this._y = value;
					this.FirePropertyChanged( "Y" );
				}
			}
		}
				
		#endregion // Y
		#region Height
		private double _height;

		/// <summary> Height. </summary>
		public double Height
		{
			get
			{
				return this._height;
			}
			internal set
			{
				if ( this._height != value )
				{
					this._height = value;
					this.FirePropertyChanged( "Height" );
				}
			}
		}
				
		#endregion // Height
		#region StereoTypeName
		private String _stereoTypeName = null;		

		/// <summary> StereoTypeName. </summary>
		public String StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}
			internal set
			{
				// Strings compare by content here, so only a different text, or a switch to or
				// from null, raises a notification.
				if ( this._stereoTypeName != value )
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged( "StereoTypeName" );
				}
			}
		}
				
		#endregion // StereoTypeName
		#region StereoTypeId
		private EntityId _stereoTypeId = null;
		/// <summary> StereoTypeId. </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}
			internal set
			{
				// The earlier id is saved because the field is overwritten before the comparison;
				// the new value is kept even when no notification follows.
				EntityId old =  this._stereoTypeId;
				this._stereoTypeId = value;
				// A change is reported for null to non-null, or when EqualsIgnoreVersion finds the
				// old and new ids different; null to null reports nothing.
				if( ( old == null && this._stereoTypeId != null ) ||
					( old != null && !old.EqualsIgnoreVersion( this._stereoTypeId ) ) )
				{
					this.FirePropertyChanged( "StereoTypeId" );
				}
			}
		}
		#endregion // StereoTypeId
		#region Constructor

		/// <summary> ActivityForkJoinNodeSimpleViewModel. </summary>
		public ActivityForkJoinNodeSimpleViewModel()
		{
		}

		#endregion // Constructor
		#region Inherited methods

		/// <summary> CopyFromViewData. </summary>
		protected override void CopyFromViewData( global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData )
		{
			// Any other ViewData subtype makes this cast throw InvalidCastException; a null
			// viewData passes the cast and fails at the first member access.
			global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityForkJoinNodeSimpleViewData data = (global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityForkJoinNodeSimpleViewData)viewData;
			// Assignments run one by one through the setters, so each changed property notifies
			// separately, in this order.
			this.ZIndex = data.ZIndex;
			this.IsExpanded = data.IsExpanded;
			this.Width = data.Width;
			this.X = data.X;
			this.Y = data.Y;
			this.Height = data.Height;
			this.StereoTypeName = data.StereoTypeName;
			this.StereoTypeId = data.StereoTypeId;
		}
		/// <summary> GetObservedEntityIds. </summary>
		protected override IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Lazy: values are read at enumeration time. Zero, one or two ids come out, e.g. only
			// StereoTypeId when EntityId is null but a stereotype is set.
			if( this.EntityId != null )
			{
				yield return this.EntityId;
			}
			if( this.StereoTypeId != null )
			{
				yield return this.StereoTypeId;
			}
		}

		#endregion // Inherited methods
	}
}
