/*
 * Holds the display data of a tree item that references a customized view type: its name,
 * stereotype name, id and hierarchy, and an icon. CopyFromViewData fills these from the matching
 * view data, and each internal setter raises PropertyChanged only when the value actually changes.
 * GetObservedEntityIds reports both the item's own entity id and its stereotype id, so a change to
 * either entity can trigger binding updates. Only right-click command extensions are offered.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// Provides access to TreeQuery 'ViewGroupItemReferencedCustomizedViewType'.
    /// </summary>
    [ViewModel(typeof(ViewGroupItemReferencedCustomizedViewTypeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ViewGroupItemReferencedCustomizedViewTypeViewModel : ViewModel, ITreeViewModel
    {
        #region Private fields
        /// <summary>
        /// Backing fields are set only through the internal setters, so every change from
        /// CopyFromViewData goes through their change checks.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private byte[] _icon;
        private string _stereoTypeHierarchy;
        #endregion Private fields

        /// <summary>
        /// The valid command extensions for this view model.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                // Limits command extensions to right-click ones.
                return CommandExtensionKind.RightClickExtensions;
            }
        }

        #region Public properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // String comparison is by value, so assigning an equal string raises no
                // notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the stereotype name.
        /// </summary>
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

        /// <summary>
        /// Gets the StereoType EntityId.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The new id is always stored, even when no notification follows, so the field can
                // hold a different version of the same entity.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Versions are ignored: replacing an id with another version of the same entity
                // fires nothing, and null to null fires nothing.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Gets the Icon.
        /// </summary>
        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            internal set
            {
                // Arrays are compared by reference, so a new array with identical bytes still
                // raises a notification.
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// Gets the StereoTypeHierarchy.
        /// </summary>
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
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        #endregion Public properties

        /// <summary>
        /// Copies the data from the given view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ViewGroupItemReferencedCustomizedViewTypeViewData)viewData;
            // Each assignment goes through its setter, so only the properties whose values differ
            // from the current ones notify the view.
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            Icon = vd.Icon;
        }


        #region BindingUpdateRecipe
        /// <summary>
        /// Gets the entity ids which have an effect on this ViewModel and for which
        /// binding updates should be issued to the UI if the entity id changes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing for an id that is null, so the sequence may be empty or hold one or
            // two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Observing the stereotype id as well lets a change to the referenced stereotype
            // refresh this item's bindings, e.g. its name or icon.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion BindingUpdateRecipe
    }
}
