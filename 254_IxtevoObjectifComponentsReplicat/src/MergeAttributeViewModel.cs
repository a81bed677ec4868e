/*
 * Shows one named attribute value of an entity in a merge, as a name and value pair filled only
 * from a MergeAttributeViewData in CopyFromViewData. Its setters are internal and raise a change
 * event only when the string changes, and it has no children, no validation and no write back to
 * view data.
 */
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[ViewModel(typeof(MergeAttributeViewData))]
	public class MergeAttributeViewModel : ViewModel
	{
		private string _name;
		private string _value;

		public MergeAttributeViewModel()
		{
		}

		public string Name
		{
			get
			{
				return _name;
			}
            internal set
			{
				// String inequality here compares content, so copying in an equal string from
				// fresh view data raises no event.
				if ( _name != value)
				{
					string oldValue = _name;
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		public string Value
		{
			get
			{
				return _value;
			}
            internal set
			{
				if ( _value != value)
				{
					string oldValue = _value;
					_value = value;
					FirePropertyChanged("Value");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			MergeAttributeViewData ed = (MergeAttributeViewData)viewData;
			Name = ed.Name;
			Value = ed.Value;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;

		}
	}
}
