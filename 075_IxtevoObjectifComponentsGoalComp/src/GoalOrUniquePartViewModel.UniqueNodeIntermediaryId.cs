/*
 * Adds UniqueNodeIntermediaryId to the unique-part view model as a string property. Its setter, on
 * a real change only, stores the value, reruns Validate and raises a change notification, and its
 * validator records a null error.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	public partial class GoalOrUniquePartViewModel
	{
		public override string UniqueNodeIntermediaryId {
			get {
				return _uniqueNodeIntermediaryId;
			}
			set {
				if (_uniqueNodeIntermediaryId != value)
				{
					var oldValue = _uniqueNodeIntermediaryId;
					
					_uniqueNodeIntermediaryId = value;
					
					Validate();
					FirePropertyChanged("UniqueNodeIntermediaryId");
					
				}
			}
		}

		private string _uniqueNodeIntermediaryId;

		private void ValidateUniqueNodeIntermediaryId()
		{
			string validationError = null;
			
			SetValidationError("UniqueNodeIntermediaryId", validationError);
		}
	}

}
