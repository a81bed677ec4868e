/*
 * Presents one replication point read from a ReplicationPointViewData: a numeric id, a time, three
 * identifiers, a kind and a description. All values arrive through CopyFromViewData and the
 * setters are internal, so code outside this assembly can only read them. There are no children,
 * no validation and no write back to view data.
 */
using System;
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
	[ViewModel(typeof(ReplicationPointViewData))]
	public class ReplicationPointViewModel : ViewModel
	{
		private Int64 _replicationPointId;
		private DateTime _time;
		private Guid _uuid;
		private Guid _systemUuid;
		private Guid _sourceUuid;
		private ReplicationPointKind _kind;
		private string _description;

		public ReplicationPointViewModel()
		{
		}

		public Int64 ReplicationPointId
		{
			get
			{
				return _replicationPointId;
			}
            internal set
			{
				// Each setter compares before storing, so copying the same view data twice raises
				// no events the second time.
				if ( _replicationPointId != value)
				{
					long oldValue = _replicationPointId;
					_replicationPointId = value;
					FirePropertyChanged("ReplicationPointId");
				}
			}
		}

		public DateTime Time
		{
			get
			{
				return _time;
			}
            internal set
			{
				// DateTime equality compares ticks only, so a time that differs only in its Kind
				// counts as unchanged and is not stored.
				if ( _time != value)
				{
					DateTime oldValue = _time;
					_time = value;
					FirePropertyChanged("Time");
				}
			}
		}

		public Guid Uuid
		{
			get
			{
				return _uuid;
			}
            internal set
			{
				// Guid comparison is by value, so a separate Guid with the same value is not a
				// change.
				if ( _uuid != value)
				{
					Guid oldValue = _uuid;
					_uuid = value;
					FirePropertyChanged("Uuid");
				}
			}
		}

		public Guid SystemUuid
		{
			get
			{
				return _systemUuid;
			}
            internal set
			{
				if ( _systemUuid != value)
				{
					Guid oldValue = _systemUuid;
					_systemUuid = value;
					FirePropertyChanged("SystemUuid");
				}
			}
		}

		public Guid SourceUuid
		{
			get
			{
				return _sourceUuid;
			}
            internal set
			{
				if ( _sourceUuid != value)
				{
					Guid oldValue = _sourceUuid;
					_sourceUuid = value;
					FirePropertyChanged("SourceUuid");
				}
			}
		}

		public ReplicationPointKind Kind
		{
			get
			{
				return _kind;
			}
            internal set
			{
				if ( _kind != value)
				{
					ReplicationPointKind oldValue = _kind;
					_kind = value;
					FirePropertyChanged("Kind");
				}
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
            internal set
			{
				if ( _description != value)
				{
					string oldValue = _description;
					_description = value;
					FirePropertyChanged("Description");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ReplicationPointViewData ed = (ReplicationPointViewData)viewData;
			// Properties are assigned in declaration order, and each raises its own change event
			// only if its value differs.
			ReplicationPointId = ed.ReplicationPointId;
			Time = ed.Time;
			Uuid = ed.Uuid;
			SystemUuid = ed.SystemUuid;
			SourceUuid = ed.SourceUuid;
			Kind = ed.Kind;
			Description = ed.Description;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only the view model's own EntityId is observed, and only when it is set.
			if (EntityId != null) yield return EntityId;

		}
	}
}
