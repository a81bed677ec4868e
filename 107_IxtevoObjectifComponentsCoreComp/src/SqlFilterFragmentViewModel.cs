/*
 * Carries three type names for an SQL filter fragment, loaded from SqlFilterFragmentViewData. The
 * setters are internal and there is no CopyToViewData override, so the values only flow from view
 * data into the model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SqlFilterFragmentViewData))]
	public class SqlFilterFragmentViewModel : ViewModel
	{
		private string _conditionTypeName;
		private string _builderTypeFullName;
		private string _sessionContextTypeName;

		public SqlFilterFragmentViewModel()
		{
		}

		public string ConditionTypeName
		{
			get
			{
				return _conditionTypeName;
			}
			internal set
			{
				// Each setter raises its notice only when the string differs by ordinal
				// comparison, with null and empty counted as different.
				if (_conditionTypeName != value)
				{
					_conditionTypeName = value;
					FirePropertyChanged("ConditionTypeName");
				}
			}
		}

		public string BuilderTypeFullName
		{
			get
			{
				return _builderTypeFullName;
			}
			internal set
			{
				if (_builderTypeFullName != value)
				{
					_builderTypeFullName = value;
					FirePropertyChanged("BuilderTypeFullName");
				}
			}
		}

		public string SessionContextTypeName
		{
			get
			{
				return _sessionContextTypeName;
			}
			internal set
			{
				if (_sessionContextTypeName != value)
				{
					_sessionContextTypeName = value;
					FirePropertyChanged("SessionContextTypeName");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			SqlFilterFragmentViewData data = (SqlFilterFragmentViewData)viewData;
			// Values are assigned through the setters, so bound views get a notice for each one
			// that changed.
			ConditionTypeName = data.ConditionTypeName;
			BuilderTypeFullName = data.BuilderTypeFullName;
			SessionContextTypeName = data.SessionContextTypeName;
		}

		/// <summary>
		/// Only the inherited EntityId is observed, and only when it is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
