/*
 * Holds a mapping's Name and IsInUse flag. Both setters ignore equal values and re-run Validate
 * before raising PropertyChanged. CopyFromViewData reads both members from ReqIfMappingViewData,
 * while CopyToViewData writes Name back.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(ReqIfMappingViewData))]
	public class ReqIfMappingViewModel : ValidatingViewModel
	{
		string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		public ReqIfMappingViewModel()
		{
		}
		/// <summary>
		/// Name is assigned before IsInUse, so a load that changes both validates and notifies
		/// twice, with Name first.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (ReqIfMappingViewData)viewData;

			Name = vd.Name;
			IsInUse = vd.IsInUse;
		}

		/// <summary>
		/// Observes its own EntityId, or nothing when that is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		/// <summary>
		/// Checks Name, then IsInUse, each time either property changes.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateIsInUse();
		}

		void ValidateName()
		{
			const string message = null;
			SetValidationError(nameof(Name), message);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			((ReqIfMappingViewData)viewData).Name = Name;
		}

		bool _isInUse;

		public bool IsInUse
		{
			get
			{
				return _isInUse;
			}
			set
			{
				if (_isInUse != value)
				{
					_isInUse = value;
					Validate();
					FirePropertyChanged(nameof(IsInUse));
				}
			}
		}

		void ValidateIsInUse()
		{
			const string message = null;
			SetValidationError(nameof(IsInUse), message);
		}
	}
}
