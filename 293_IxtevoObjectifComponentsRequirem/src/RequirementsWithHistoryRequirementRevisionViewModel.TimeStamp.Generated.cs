using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	partial class RequirementsWithHistoryRequirementRevisionViewModel
	{
		/// <summary>
		/// The setter is internal, skips Validate, and raises both "TimeStamp" and "Item[]" only
		/// when the value changes.
		/// </summary>
		private DateTime _timeStamp;
		///<summary>
		///Gets or sets a value of DateTime for the property TimeStamp.
		///</summary>
		public DateTime TimeStamp
		{
			get { return _timeStamp; }
			internal set
			{
				if (_timeStamp != value)
				{
					_timeStamp = value;
					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Called last by Validate in the main file; it always clears the error for TimeStamp.
		/// </summary>
		private void ValidateTimeStamp()
		{
			string errorMessage = null;
			SetValidationError(nameof(TimeStamp), errorMessage);
		}
	}
}
