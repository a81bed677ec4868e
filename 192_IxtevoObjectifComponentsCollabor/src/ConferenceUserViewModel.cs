/*
 * Wraps one conference participant's full name, copied in from ConferenceUserViewData and out to
 * it again; the setter revalidates before notifying.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
	[ViewModel(typeof(ConferenceUserViewData))]
	public class ConferenceUserViewModel : ValidatingViewModel
	{

		private string _fullName;

		public string FullName
		{
			get
			{
				return _fullName;
			}
			set
			{
				if (_fullName != value)
				{
					_fullName = value;
					Validate();
					FirePropertyChanged("FullName");
				}
			}
		}

		protected override void Validate()
		{
			ValidateFullName();
		}

		/// <summary>
		/// Accepts any value, including null or empty, so this key is always cleared.
		/// </summary>
		private void ValidateFullName()
		{
			string errorMessage = null;
			SetValidationError("FullName", errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ConferenceUserViewData data = (ConferenceUserViewData)viewData;
			// Goes through the setter, so a changed name triggers Validate and a notification.
			FullName = data.FullName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ConferenceUserViewData data = ((ConferenceUserViewData)(viewData));
			data.FullName = FullName;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Nothing is yielded while EntityId is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


	}
}
