/*
 * Describes one query type that can be offered for selection: its name, id, localization key and
 * navigation property, plus a localized navigation property derived from them on load.
 * CopyFromViewData fills the plain values first and then computes the localized text. All setters
 * are internal and raise an event only on a real change.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(DetailQueryTypeViewData))]
	public class DetailQueryTypeViewModel : ViewModel
	{
		#region Members

		private string _name;
		private EntityId _queryTypeId;
		private string _localizationKey;
		private string _navigationProperty;
		private string _localizedNavigationProperty;


		#endregion

		#region Constructor

		public DetailQueryTypeViewModel()
		{ }

		#endregion

		#region Properties

		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public EntityId QueryTypeId
		{
			get
			{
				return _queryTypeId;
			}
			internal set
			{
				var oldValue = _queryTypeId;
				_queryTypeId = value;
				// The event fires only when the id differs with versions ignored; a change of
				// version alone stays silent.
				if ((oldValue == null && _queryTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_queryTypeId)))
				{
					FirePropertyChanged("QueryTypeId");
				}
			}
		}

		/// <summary>
		/// NavigationProperty and LocalizationKey must be set before SetLocalizedPropertyName runs,
		/// because it reads both.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (DetailQueryTypeViewData)viewData;
			NavigationProperty = typedViewData.NavigationProperty;
			Name = typedViewData.Name;
			QueryTypeId = typedViewData.QueryTypeId;
			LocalizationKey = typedViewData.LocalizationKey;
			SetLocalizedPropertyName();
		}

		public string LocalizationKey
		{
			get
			{
				return _localizationKey;
			}
			internal set
			{
				if (_localizationKey != value)
				{
					_localizationKey = value;
					FirePropertyChanged("LocalizationKey");
				}
			}
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Skips null ids, so it yields up to two ids, the own id first.
			if (EntityId != null) { yield return EntityId; }
			if (QueryTypeId != null) { yield return QueryTypeId; }
		}

		public string NavigationProperty
		{
			get
			{
				return _navigationProperty;
			}
			internal set
			{
				if (_navigationProperty != value)
				{
					_navigationProperty = value;
					FirePropertyChanged("NavigationProperty");
				}
			}
		}

		public string LocalizedNavigationProperty
		{
			get
			{
				return _localizedNavigationProperty;
			}
			internal set
			{
				if (_localizedNavigationProperty != value)
				{
					_localizedNavigationProperty = value;
					FirePropertyChanged("LocalizedNavigationProperty");
				}
			}
		}

		/// <summary>
		/// The GetLocalizedString extension turns the navigation property into text using the key
		/// as its receiver, and the result goes through the internal setter.
		/// </summary>
		private void SetLocalizedPropertyName()
		{
			LocalizedNavigationProperty = LocalizationKey.GetLocalizedString(NavigationProperty);
		}


		#endregion
	}
}
