/*
 * Leaf project node for the export dialog tree. It holds a name, a stereotype name, a stereotype
 * id and a hierarchy string, filled from ExportOrganizationDialogProjectViewData, and it reports
 * its own id and its stereotype id as observed entities.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    [ViewModel(typeof(ExportOrganizationDialogProjectViewData))]
    public class ExportOrganizationDialogProjectViewModel : ViewModel
    {
        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Has no child collections, so unlike the organization node nothing is set up here and
        /// GetChildren keeps its base behavior.
        /// </summary>
        public ExportOrganizationDialogProjectViewModel()
        {
        }

        public string Name
        {
            get
            {
                return _name;
            }
            // Internal setter; PropertyChanged fires only when the string differs.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // The new id is stored before comparing. The event fires for null to non-null, or when
            // the old id differs from the new one ignoring version, so a version-only change is
            // stored without notification.
            internal set
            {
                EntityId old = _stereoTypeId;
                _stereoTypeId = value;
                // For example, setting the same stereotype at a later version leaves no
                // PropertyChanged, while switching to a different stereotype raises one.
                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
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
        /// Copies the four scalars in this order; each assignment notifies only on an actual
        /// change.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExportOrganizationDialogProjectViewData data = (ExportOrganizationDialogProjectViewData)viewData;
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Yields the node's own id and then the stereotype id, leaving out either while null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
