/*
 * Describes one query instance referenced from a view group and implements ITreeViewModel. It has
 * the same five display fields as the referenced hierarchical query: icon, name, stereotype name,
 * stereotype id and stereotype hierarchy. Values come in only through CopyFromViewData, and each
 * internal setter notifies on a real change. It reports the same command extension kind as the
 * hierarchical query item and observes its own id plus the stereotype id.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

    [ViewModel(typeof( QueryViewDatas::ViewGroupItemReferencedQueryInstanceViewData) )]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedQueryInstanceViewModel : ViewModel, ITreeViewModel
    {
        /// <summary>
        /// This is the same fixed kind as ViewGroupItemReferencedHierarchicalQueryViewModel uses,
        /// so both item types accept the same command extensions.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.HierarchicalQueryTreeViewModel; }
        }
		
        private byte[] _icon;

        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;

        public byte[] Icon
        {
            get { return this._icon; }
            // This is a reference comparison, so replacing the icon with an equal copy still
            // raises Icon.
            internal set { 
                if (this._icon != value)
                {
                    this._icon = value; 
                    FirePropertyChanged("Icon"); 
                 }
            }
         }

        public string Name
        {
            get { return this._name; }
            internal set { 
                // This is a value comparison, so setting an equal name, including null over null,
                // raises nothing.
                if (this._name != value)
                {
                    this._name = value; 
                    FirePropertyChanged("Name"); 
                 }
            }
         }

        public string StereoTypeName
        {
            get { return this._stereoTypeName; }
            internal set { 
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value; 
                    FirePropertyChanged("StereoTypeName"); 
                 }
            }
         }

        public EntityId StereoTypeId
        {
            get { return this._stereoTypeId; }
            internal set
            {
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                // Example: old null and new S gives an event; old S and new S at another version
                // gives none, though the field now holds the new version.
                if ((oldValue == null && this._stereoTypeId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
         }

        public string StereoTypeHierarchy
        {
            get { return this._stereoTypeHierarchy; }
            internal set { 
                if (this._stereoTypeHierarchy != value)
                {
                    this._stereoTypeHierarchy = value; 
                    FirePropertyChanged("StereoTypeHierarchy"); 
                 }
            }
         }
		
		protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (QueryViewDatas::ViewGroupItemReferencedQueryInstanceViewData)viewData;

            // Icon is copied first here, but each property notifies on its own, so listeners can
            // see up to five separate events from one copy.
            this.Icon = source.Icon;
            this.Name = source.Name;
            this.StereoTypeName = source.StereoTypeName;
            this.StereoTypeId = source.StereoTypeId;
            this.StereoTypeHierarchy = source.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This yields zero, one or two ids, and it skips an unset stereotype id.
            if (EntityId != null) { yield return EntityId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }
    }
}

#pragma warning restore 1591
