/*
 * Holds the client-side state of a stereotype aggregation entry: the parent stereotype's id, name
 * and icon, plus a BuildIn flag. CopyFromViewData loads these from a StereoTypeAggregationViewData
 * through the property setters, so each assignment reruns Validate and may raise a change
 * notification. CopyToViewData writes values back into the same view data type.
 * GetObservedEntityIds exposes the non-null ids to the base class.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof(StereoTypeAggregationViewData))]
	public class StereoTypeAggregationViewModel : ValidatingViewModel
	{
		#region Fields

		private EntityId    _parentStereoTypeId;
		private string      _parentStereoTypeName;
		private byte[]      _parentStereoTypeIcon;
		private bool        _buildIn;

		#endregion Fields

		#region Public Properties

		public EntityId ParentStereoTypeId
		{
			get
			{
				return _parentStereoTypeId;
			}
			set
			{
				EntityId oldValue = _parentStereoTypeId;
				_parentStereoTypeId = value;
				// Unlike the name, icon and flag setters, this one stores and validates on every
				// assignment, even an unchanged one, and only then decides whether to notify.
				Validate();
				// Null to null raises nothing and null to an id raises; from a non-null id it
				// raises only when EqualsIgnoreVersion reports a difference, so the same id with
				// another version is stored silently.
				if (oldValue == null &&  _parentStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_parentStereoTypeId) )
				{
					FirePropertyChanged("ParentStereoTypeId");
				}
			}
		}

		public string ParentStereoTypeName
		{
			get
			{
				return _parentStereoTypeName;
			}
			set
			{
				if (_parentStereoTypeName != value)
				{
					string oldValue = _parentStereoTypeName;
					_parentStereoTypeName = value;
					Validate();
					FirePropertyChanged("ParentStereoTypeName");
				}
			}
		}

		public byte[] ParentStereoTypeIcon
		{
			get
			{
				return _parentStereoTypeIcon;
			}
			set
			{
				// Arrays compare by reference, so a new array with identical bytes still counts as
				// a change and fires the notification.
				if (_parentStereoTypeIcon != value)
				{
					byte[] oldValue = _parentStereoTypeIcon;
					_parentStereoTypeIcon = value;
					Validate();
					FirePropertyChanged("ParentStereoTypeIcon");
				}
			}
		}

		#endregion Public Properties

		#region Constructors

		public StereoTypeAggregationViewModel()
			: base()
		{
		}

		#endregion Constructors

		#region Private Methods

		/// <summary>
		/// Runs all four per-property validators; every setter calls this after storing its value.
		/// </summary>
		protected override void Validate()
		{
			ValidateParentStereoTypeId();
			ValidateParentStereoTypeName();
			ValidateParentStereoTypeIcon();
			ValidateBuildIn();
		}

		#endregion Private Methods

		#region Protected Methods

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Direct cast, so any other ViewData type throws InvalidCastException.
			StereoTypeAggregationViewData realViewData = (StereoTypeAggregationViewData)viewData;

			// Assigns through the setters rather than the fields, so every step triggers Validate
			// and possibly a notification, with BuildIn set last.
			ParentStereoTypeId = realViewData.ParentStereoTypeId;
			ParentStereoTypeName = realViewData.ParentStereoTypeName;
			ParentStereoTypeIcon = realViewData.ParentStereoTypeIcon;
			BuildIn = realViewData.BuildIn;
		}

		/// <summary>
		/// This method is used by the framework to copy the state of the view model to the RiaFramework.RiaViewData. This method can be used when the View Model is
		/// send to the server.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			StereoTypeAggregationViewData realViewData = (StereoTypeAggregationViewData)viewData;
			realViewData.BuildIn = BuildIn;
			realViewData.ParentStereoTypeId = ParentStereoTypeId;
			realViewData.ParentStereoTypeName = ParentStereoTypeName;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Lazily yields the view model's own id first, then the parent stereotype id, skipping
			// nulls; with both null the sequence is empty.
			if (EntityId != null)
				yield return EntityId;
			if (ParentStereoTypeId != null)
				yield return ParentStereoTypeId;
		}

		#endregion Protected Methods

		private void ValidateParentStereoTypeId()
		{
			string message = null;
			SetValidationError("ParentStereoTypeId", message);
		}

		private void ValidateParentStereoTypeName()
		{
			string message = null;
			SetValidationError("ParentStereoTypeName", message);
		}

		private void ValidateParentStereoTypeIcon()
		{
			string message = null;
			SetValidationError("ParentStereoTypeIcon", message);
		}
		public bool BuildIn
		{
			get
			{
				return _buildIn;
			}
			set
			{
				if (_buildIn != value)
				{
					bool oldValue = _buildIn;
					_buildIn = value;
					Validate();
					FirePropertyChanged("BuildIn");
				}
			}
		}

		private void ValidateBuildIn()
		{
			string message = null;
			SetValidationError("BuildIn", message);
		}
	}
}
