/*
 * Holds an activity's position, kind and stereotype hierarchy for binding, taken from an
 * ActivityInfoViewData. CopyFromViewData assigns the three values through the property setters, so
 * each value that differs runs Validate and then raises its change notification. CopyToViewData
 * writes back only Position and ActivityKind. Validate runs the three per-property checks in turn,
 * and each passes a null error text under its property name. The model observes only its own
 * EntityId.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ActivityInfoViewData))]

	public class ActivityInfoViewModel : ValidatingViewModel
	{
		public long Position
		{
			get { return _position; }
			set
			{
				// The setter acts only on a real change, so assigning the current position again
				// neither revalidates nor notifies. Validation runs before the notification, so
				// listeners see the updated error state when they react.
				if (_position != value)
				{
					var oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		public ActivityKind ActivityKind
		{
			get { return _activityKind; }
			set
			{
				if (_activityKind != value)
				{
					var oldValue = _activityKind;
					_activityKind = value;
					Validate();
					FirePropertyChanged("ActivityKind");
				}
			}
		}


		protected override void Validate()
		{
			ValidatePosition();
			ValidateActivityKind();
			ValidateStereoTypeHierarchy();
		}


		private void ValidatePosition()
		{
			string positionError = null;
			
			SetValidationError("Position", positionError);
		}
		private void ValidateActivityKind()
		{
			string activityKindError = null;
			
			SetValidationError("ActivityKind", activityKindError);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the framework hands over any other ViewData
			// type.
			ActivityInfoViewData activityInfoViewData = (ActivityInfoViewData)viewData;
			
			Position = activityInfoViewData.Position;
			ActivityKind = activityInfoViewData.ActivityKind;
			// The string setter compares by value, so a different string instance with the same
			// text raises no notification.
			StereoTypeHierarchy = activityInfoViewData.StereoTypeHierarchy;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ActivityInfoViewData activityInfoViewData = (ActivityInfoViewData)viewData;
			
			activityInfoViewData.Position = Position;
			activityInfoViewData.ActivityKind = ActivityKind;
		}

		/// <summary>
		/// This is an iterator: it yields nothing while EntityId is null and exactly one id
		/// otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		private void ValidateStereoTypeHierarchy()
		{
			string stereoTypeHierarchyError = null;
			
			SetValidationError("StereoTypeHierarchy", stereoTypeHierarchyError);
		}

		private long _position;
		private ActivityKind _activityKind;
		private string _stereoTypeHierarchy;
	}
}
