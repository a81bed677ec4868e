/*
 * Exposes one organization user for selection, filled from SelectOrganizationUserViewData. The
 * setters are internal, so code outside the assembly can only read the values, and each setter
 * raises PropertyChanged only on a real change. Nothing copies the values back into view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectOrganizationUserViewData))]
    public class SelectOrganizationUserViewModel : ViewModel
    {
        private string _name;
        private EntityId _databaseUserId;
        private string _stereoTypeHierarchy;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            // Compares ids with EqualsIgnoreVersion, so an id that differs only in version
            // replaces the field without raising an event. Going from null to null is silent, and
            // going from null to an id fires.
            internal set
            {
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Copies through the setters so that only changed values notify. The cast requires a
        /// SelectOrganizationUserViewData.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var selectOrganizationUserViewData = (SelectOrganizationUserViewData)viewData;
            Name = selectOrganizationUserViewData.Name;
            DatabaseUserId = selectOrganizationUserViewData.DatabaseUserId;
            StereoTypeHierarchy = selectOrganizationUserViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields this entry's own EntityId and then DatabaseUserId, skipping whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (DatabaseUserId != null)
                yield return DatabaseUserId;
        }
    }
}
