/*
 * Represents one parent-stereotype entry under a CachedFormCommandsViewModel, holding only a name
 * and an entity-or-wrapper type copied from its view data. As an ICachedUserDefinedCommandInfo, it
 * reads most command settings from that parent view model and uses its own two values to restrict
 * a create-with-form command to one entity type and stereotype. The parent adds these entries
 * through AddChild or CreateItemInCreateWithFormParentStereotypes, which set ParentViewModel. The
 * command members depend on that parent link being in place.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedCreateWithFormParentStereotypeData))]
    public class CachedCreateWithFormParentStereotypeModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel, ICachedUserDefinedCommandInfo
    {
        private string _name;
        private string _entityOrWrapperType;

        #region Properties

        /// <summary>
        /// Gets the value indicating whether <see cref="ViewModel.FirePropertyChanged" /> should be triggered by the backing field
        /// accessors </summary>
        protected override bool DisableFirePropertyChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="Name" /> property </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                // Strings compare by value here, so assigning equal text leaves the field
                // untouched and raises no change notification.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="EntityOrWrapperType" /> property </summary>
        public string EntityOrWrapperType
        {
            get
            {
                return _entityOrWrapperType;
            }
            internal set
            {
                if (_entityOrWrapperType != value)
                {
                    _entityOrWrapperType = value;
                    FirePropertyChanged("EntityOrWrapperType");
                }
            }
        }

        #endregion // Properties

        #region Contructors

        /// <summary>
        /// Creates a new <see cref="CachedCreateWithFormParentStereotypeModel" /> instance </summary>
        public CachedCreateWithFormParentStereotypeModel()
            : base()
        {
        }

        #endregion // Contructors

        #region Methods

        /// <summary>
        /// Copies the properties from the ViewData instance with the specified ID to this ViewModel instance </summary>
        /// <param name="viewData"> ViewData instance that holds the new values for this ViewModel instance </param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes any other view data
            // type.
            CachedCreateWithFormParentStereotypeData CachedCreateWithFormParentStereotypeData = (CachedCreateWithFormParentStereotypeData)viewData;
            Name = CachedCreateWithFormParentStereotypeData.Name;
            EntityOrWrapperType = CachedCreateWithFormParentStereotypeData.EntityOrWrapperType;
        }

        /// <summary>
        /// Gets the <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </summary>
        /// <returns> <see cref="EntityId" /> instances that determine the entities this <see cref="ViewModel" /> observes </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this entry's own id is observed; the parent's ContextStereoTypeId and other ids
            // are observed by the parent itself. A null EntityId yields an empty sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion // Methods

        #region ICachedUserDefinedCommandInfo Members

        /// <summary>
        /// Comparing the nullable result with true gives false when there is no parent of the
        /// expected type, instead of throwing.
        /// </summary>
        public bool IsTopLevelCommandInContextMenu => (this.ParentViewModel as CachedFormCommandsViewModel)?.CreateCommandIsTopLevelCommandInContextMenu == true;

        public string RequiredStereoTypeId
        {
            get
            {
                // The entry's own EntityId serves as the required stereotype id, unlike the
                // parent, which uses its ContextStereoTypeId.
                return this.EntityId.Id;
            }
        }

        public long? CommandContextId
        {
            get
            {
                CachedFormCommandsViewModel parent = this.ParentViewModel as CachedFormCommandsViewModel;
                // The context comes from the parent form's EntityId, not this entry's, so entries
                // under the same form share one context id.
                if (parent == null || parent.EntityId == null)
                {
                    return null;
                }

                return parent.EntityId.ContextId;
            }
        }

        /// <summary>
        /// Builds the command from the parent's form entity, type, context stereotype, form name
        /// and create-command menu settings. Only AvailableForEntityType and AvailableForStereoType
        /// come from this entry. For example, a form with entries named "A" and "B" yields two
        /// commands that differ only in AvailableForStereoType.
        /// </summary>
        public IUserDefinedViewModelCommand CreateCommand()
        {
            CachedFormCommandsViewModel parent = this.ParentViewModel as CachedFormCommandsViewModel;
            if (parent == null)
            {
                // Without a CachedFormCommandsViewModel parent there are no form settings to copy,
                // so callers get null instead of a command.
                return null;
            }

            CachedStereoTypeViewModel stereoTypeParent = parent.ParentViewModel as CachedStereoTypeViewModel;
            List<string> parentStereotypeChain = stereoTypeParent == null
                ? new List<string>()
                : stereoTypeParent.StereoTypeHierarchy.Split(new[] { '|' }).ToList();

            byte[] fallbackIcon = null;
            // Localizations are deserialized from the parent's CreateCommandLocalizations string
            // each time, so each call returns a new command instance.
            return new UserDefinedCreateWithFormCommand(parent.EntityId, parent.EntityOrWrapperType, parent.ContextStereoTypeId)
            {
                FormName = parent.FormName,
                IsTopLevelCommandInContextMenu = parent.CreateCommandIsTopLevelCommandInContextMenu,
                ContextMenuGroupName = parent.CreateCommandContextMenuGroupName,
                Weight = parent.CreateCommandContextMenuWeight,
                Icon = parent.CreateCommandIcon,
                FallbackIcon = fallbackIcon,
                Localizations = UserDefinedCommandLocalizations.DeserializeCommandLocalizations(parent.CreateCommandLocalizations),
                AvailableForEntityType = this.EntityOrWrapperType,
                AvailableForStereoType = this.Name
            };
        }

        #endregion // ICachedUserDefinedCommandInfo Members
    }
}
