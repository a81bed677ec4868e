/*
 * Holds a display copy of one ReqIF exchange record. CopyFromViewData fills in the source tool id,
 * name, creation time, mapping name, mapping id and description from a ReqIfExchangeInfoViewData.
 * Each setter raises its change notification only when the value really differs.
 * GetObservedEntityIds reports the model's own entity and, when set, the linked mapping, so
 * changes to both entities are tracked.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof (ReqIfExchangeInfoViewData))]
    public class ReqIfExchangeInfoViewModel : ViewModel
    {
        private string _sourceToolId;
        private string _name;
        /// <summary>
        /// Compared with EqualsIgnoreVersion rather than by reference, so an id that differs only
        /// in its version counts as unchanged.
        /// </summary>
        private EntityId _reqIfMappingId;
        private DateTime _creationTime;
        private string _reqIfMappingName;
        private string _description;

        public string SourceToolId
        {
            get { return _sourceToolId; }

            // Setters are internal, so code outside this assembly cannot assign these values and
            // they are normally filled from view data.
            internal set
            {
                if (_sourceToolId != value)
                {
                    _sourceToolId = value;
                    FirePropertyChanged("SourceToolId");
                }
            }
        }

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

        public EntityId ReqIfMappingId
        {
            get { return _reqIfMappingId; }

            internal set
            {
                var oldValue = _reqIfMappingId;
                _reqIfMappingId = value;
                // Fires when going from null to an id, or when the old id differs ignoring
                // version. Going from null to null stays silent, and the new value is stored in
                // every case.
                if ((oldValue == null && _reqIfMappingId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_reqIfMappingId)))
                {
                    FirePropertyChanged("ReqIfMappingId");
                }
            }
        }

        public DateTime CreationTime
        {
            get { return _creationTime; }

            internal set
            {
                if (_creationTime != value)
                {
                    _creationTime = value;
                    FirePropertyChanged("CreationTime");
                }
            }
        }

        public ReqIfExchangeInfoViewModel()
        {
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ReqIfExchangeInfoViewData) viewData;
            SourceToolId = vd.SourceToolId;
            Name = vd.Name;
            CreationTime = vd.CreationTime;
            ReqIfMappingName = vd.ReqIfMappingName;
            // The mapping id is assigned after its name, so a listener reacting to ReqIfMappingId
            // already sees the matching ReqIfMappingName.
            ReqIfMappingId = vd.ReqIfMappingId;
            Description = vd.Description;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // A null mapping id is skipped, so observers only receive real ids.
            if (ReqIfMappingId != null)
            {
                yield return ReqIfMappingId;
            }
        }

        public string ReqIfMappingName
        {
            get { return _reqIfMappingName; }

            internal set
            {
                if (_reqIfMappingName != value)
                {
                    _reqIfMappingName = value;
                    FirePropertyChanged("ReqIfMappingName");
                }
            }
        }

        public string Description
        {
            get { return _description; }

            internal set
            {
                if (_description != value)
                {
                    _description = value;
                    FirePropertyChanged("Description");
                }
            }
        }
    }
}
