/*
 * Holds the display state of one activity decision node: z-order, expanded flag, position, size,
 * and a stereotype name and id. CopyFromViewData copies all of these from an
 * ActivityDecisionNodeSimpleViewData, the type given in the ViewModel attribute. Each setter calls
 * FirePropertyChanged only on a real change. GetObservedEntityIds then lists the node's own
 * EntityId and its stereotype id, skipping whichever is null.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary> User Defined ViewModel class: ActivityDecisionNodeSimpleViewModel. </summary>
	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDecisionNodeSimpleViewData ) )]
	public class ActivityDecisionNodeSimpleViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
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
				// Setters are internal, so only this assembly can write them; an unchanged value
				// is ignored and produces no notification.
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
				// Because NaN is never equal to itself, setting X to NaN fires a notification
				// every time, even when X is already NaN.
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
				// String != compares by value, so an equal string from a different source does not
				// trigger a notification.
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
				// The previous id is captured before the field is overwritten; the field always
				// takes the new value, whether or not a notification is raised.
				EntityId old =  this._stereoTypeId;
				this._stereoTypeId = value;
				// Fires for null to non-null, or when EqualsIgnoreVersion says old and new ids
				// differ; two nulls in a row stay silent.
				if( ( old == null && this._stereoTypeId != null ) ||
					( old != null && !old.EqualsIgnoreVersion( this._stereoTypeId ) ) )
				{
					this.FirePropertyChanged( "StereoTypeId" );
				}
			}
		}
		#endregion // StereoTypeId
		#region Constructor

		/// <summary> ActivityDecisionNodeSimpleViewModel. </summary>
		public ActivityDecisionNodeSimpleViewModel()
		{
		}

		#endregion // Constructor
		#region Inherited methods

		/// <summary> CopyFromViewData. </summary>
		protected override void CopyFromViewData( global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData )
		{
			// A ViewData of another type makes the cast throw InvalidCastException; a null
			// argument survives the cast and fails when ZIndex is read.
			global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDecisionNodeSimpleViewData data = (global::Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDecisionNodeSimpleViewData)viewData;
			// Every line raises its own notification through its setter, so observers may act
			// between steps while the node is only partly copied.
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
			// Deferred iterator, evaluated on enumeration: with both ids set it yields EntityId
			// then StereoTypeId; with neither set the sequence is empty.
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
