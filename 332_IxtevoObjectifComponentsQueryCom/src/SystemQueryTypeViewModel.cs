/*
 * Holds the read-only display state of a system query type, loaded from a SystemQueryTypeViewData
 * by CopyFromViewData. All setters are internal, so only this assembly, in practice the load,
 * changes values, and each setter raises PropertyChanged only on a real change. The four EntityId
 * properties are compared with EqualsIgnoreVersion, so a new version of the same entity does not
 * notify. GetObservedEntityIds gives the framework every non-null id this model depends on.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

	/// <summary>
	/// Declares that this model is bound to SystemQueryTypeViewData and supports both Dynamic and
	/// Generic extended commands.
	/// </summary>
	[ViewModel(typeof(SystemQueryTypeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemQueryTypeViewModel : ViewModel
    {
        #region Fields

        string _name;

        string _stereoTypeName;

        EntityId _stereoTypeId;

        EntityId _detailQueryTypeId;

        string _stereoTypeHierarchy;

        string _contextStereoTypeName;

        EntityId _contextStereoTypeId;

        string _contextElementFullName;

        #endregion

        #region Properties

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
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        /// <summary>
        /// Every value passes through its setter, so a reload raises notifications only for the
        /// properties that actually differ.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var systemQueryTypeViewData = (SystemQueryTypeViewData)viewData;
            Name = systemQueryTypeViewData.Name;
            StereoTypeName = systemQueryTypeViewData.StereoTypeName;
            StereoTypeId = systemQueryTypeViewData.StereoTypeId;
            DetailQueryTypeId = systemQueryTypeViewData.DetailQueryTypeId;
            StereoTypeHierarchy = systemQueryTypeViewData.StereoTypeHierarchy;
            ContextElementFullName = systemQueryTypeViewData.ContextElementFullName;
            ContextStereoTypeName = systemQueryTypeViewData.ContextStereoTypeName;
            ContextStereoTypeId = systemQueryTypeViewData.ContextStereoTypeId;
        }

        /// <summary>
        /// Yields up to four ids, in a fixed order, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (DetailQueryTypeId != null)
            {
                yield return DetailQueryTypeId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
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
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The previous id is kept so that the change check can run after the new value is
                // stored.
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies when an id appears where there was none, or when the old id differs
                // from the new one apart from version. Null to null stays silent.
                if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public EntityId DetailQueryTypeId
        {
            get { return _detailQueryTypeId; }
            internal set
            {
                var oldDetailQueryTypeId = _detailQueryTypeId;
                _detailQueryTypeId = value;
                // Same change rule as StereoTypeId: an id that differs only by version does not
                // notify.
                if ((oldDetailQueryTypeId == null && _detailQueryTypeId != null) || (oldDetailQueryTypeId != null && !oldDetailQueryTypeId.EqualsIgnoreVersion(_detailQueryTypeId)))
                {
                    FirePropertyChanged("DetailQueryTypeId");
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
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public string ContextElementFullName
        {
            get { return _contextElementFullName; }
            internal set
            {
                if (_contextElementFullName != value)
                {
                    _contextElementFullName = value;
                    FirePropertyChanged("ContextElementFullName");
                }
            }
        }

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            internal set
            {
                var oldContextStereoTypeId = _contextStereoTypeId;
                _contextStereoTypeId = value;
                // Same version-insensitive change rule as the other id properties.
                if ((oldContextStereoTypeId == null && _contextStereoTypeId != null) || (oldContextStereoTypeId != null && !oldContextStereoTypeId.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }
    }
}
