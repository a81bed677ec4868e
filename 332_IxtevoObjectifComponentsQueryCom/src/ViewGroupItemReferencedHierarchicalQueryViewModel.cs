/*
 * Describes one hierarchical query referenced from a view group and implements ITreeViewModel. It
 * exposes the query's name and icon, and its stereotype name, id and hierarchy string. It is
 * filled only through CopyFromViewData, whose internal setters notify listeners on each real
 * change. It limits command extensions to the hierarchical-query tree kind, and
 * GetObservedEntityIds yields its own id and the stereotype id when those are set.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    
    using QueryViewDatas = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

    [ViewModel(typeof( QueryViewDatas::ViewGroupItemReferencedHierarchicalQueryViewData) )]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedHierarchicalQueryViewModel : ViewModel, ITreeViewModel
    {
        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private byte[] _icon;

        private string _stereoTypeHierarchy;

        /// <summary>
        /// This is a fixed value, so whatever the data, only HierarchicalQueryTreeViewModel command
        /// extensions apply to this view model.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.HierarchicalQueryTreeViewModel; }
        }

        public string Name
        {
            get { return this._name; }
            internal set { 
                // The strings are compared by value, so assigning an equal name, or null over
                // null, raises nothing.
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
                // The id is stored even when unchanged; only an id that differs ignoring version,
                // or a first non-null id, raises StereoTypeId.
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
         }

        public byte[] Icon
        {
            get { return this._icon; }
            internal set { 
                // Arrays compare by reference, so a new array with identical bytes still counts as
                // a change and raises Icon.
                if (this._icon != value)
                {
                    this._icon = value; 
                    FirePropertyChanged("Icon"); 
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
            // View data of another type makes this cast throw InvalidCastException, and each
            // assignment below notifies on its own.
            var source = (QueryViewDatas::ViewGroupItemReferencedHierarchicalQueryViewData)viewData;

            this.Name = source.Name;
            this.StereoTypeName = source.StereoTypeName;
            this.StereoTypeId = source.StereoTypeId;
            this.StereoTypeHierarchy = source.StereoTypeHierarchy;
            this.Icon = source.Icon;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This yields zero, one or two ids, with the object's own id first.
            if (EntityId != null) { yield return EntityId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }
    }
}

#pragma warning restore 1591
