/*
 * Represents a system query as a tree node, loaded from a SystemQueryViewData by CopyFromViewData
 * through internal setters that raise PropertyChanged only on a real change. StereoTypeId is
 * compared with EqualsIgnoreVersion, so a version bump alone stays silent. The model observes its
 * own id and its stereotype id, and offers only the CreateDevianceCommand command extension, with
 * its own EntityId as the deviance context.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(SystemQueryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class SystemQueryViewModel
        : ViewModel
        , ITreeViewModel
    {
        #region Fields

        string _name;

        string _stereoTypeName;

        EntityId _stereoTypeId;

        string _stereoTypeHierarchy;

        byte[] _icon;

        #endregion

        /// <summary>
        /// Limits the command extensions available on this node to creating a deviance.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.CreateDevianceCommand; }
        }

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
                var prevColumnValue = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies when an id appears where there was none, or when the stereotype differs
                // apart from version.
                if ((prevColumnValue == null && _stereoTypeId != null) || (prevColumnValue != null && !prevColumnValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var systemQueryViewData = (SystemQueryViewData)viewData;
            Name = systemQueryViewData.Name;
            StereoTypeName = systemQueryViewData.StereoTypeName;
            StereoTypeId = systemQueryViewData.StereoTypeId;
            StereoTypeHierarchy = systemQueryViewData.StereoTypeHierarchy;
            Icon = systemQueryViewData.Icon;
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

        /// <summary>
        /// Yields only the ids that are non-null, at most two.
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
        }

        /// <summary>
        /// The deviance command gets exactly one context id, this query's own EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return EntityId;
        }

        public byte[] Icon
        {
            get { return _icon; }
            internal set
            {
                // Arrays are compared by reference, so a new array with the same bytes still
                // raises a notification.
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged("Icon");
                }
            }
        }
    }
}
