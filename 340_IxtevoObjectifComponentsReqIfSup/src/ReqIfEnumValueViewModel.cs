/*
 * Mostly read-only view model for one enumeration value, holding a Name and a Guid Uuid. Both
 * setters are internal and ignore equal values. Data arrives through CopyFromViewData, and code
 * outside this assembly can change the name only through SetName.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(ReqIfEnumValueViewData))]
	public class ReqIfEnumValueViewModel : ViewModel
	{
		string _name;

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		System.Guid _uuid;

		public System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
			internal set
			{
				if (_uuid != value)
				{
					_uuid = value;
					FirePropertyChanged(nameof(Uuid));
				}
			}
		}
		public ReqIfEnumValueViewModel()
		{
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (ReqIfEnumValueViewData)viewData;

			Name = vd.Name;
			Uuid = vd.Uuid;
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Null or empty names become "NoName". Whitespace is kept, so SetName(" ") stores a single
		/// space.
		/// </summary>
		public void SetName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = "NoName";
			}
			Name = name;
		}
	}
}
