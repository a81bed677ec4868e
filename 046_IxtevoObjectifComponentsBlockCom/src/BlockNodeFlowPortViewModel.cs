/*
 * Mirrors a flow port of a block node for display. CopyFromViewData casts the incoming view data
 * and pushes each value through a property setter, which stores it and raises a change
 * notification only when the value differs. The port's own id, its stereotype id and its type id
 * are reported as the entities to observe, so a change to any of them can reach this model. All
 * setters are internal, so code outside this assembly can only read the port, and the values shown
 * here come in through view data.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    
    [ViewModelAttribute(typeof(BlockNodeFlowPortViewData))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class BlockNodeFlowPortViewModel : ViewModel {
        
        private bool _in;
        
        private bool _out;
        
        private string _name;
        
        private string _stereoTypeName;
        
        private EntityId _stereoTypeId;
        
        private string _typeName;
        
        private EntityId _typeId;
        
        private string _stereoTypeHierarchy;
        
        public BlockNodeFlowPortViewModel() {
        }
        
        /// <summary>
        /// In and Out are independent flags: a port can carry both or neither, because nothing in
        /// this class ties them together.
        /// </summary>
        public bool In {
            get {
                return this._in;
            }
            internal set {
                if ((this._in != value)) {
                    this._in = value;
                    this.FirePropertyChanged("In");
                }
            }
        }
        
        public bool Out {
            get {
                return this._out;
            }
            internal set {
                if ((this._out != value)) {
                    this._out = value;
                    this.FirePropertyChanged("Out");
                }
            }
        }
        
        public string Name {
            get {
                return this._name;
            }
            internal set {
                if ((this._name != value)) {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Each assignment fires its own event as it is reached, so listeners see In updated before
        /// Name, and Name before the stereotype and type values. The cast throws
        /// InvalidCastException if the view data is not a BlockNodeFlowPortViewData.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            BlockNodeFlowPortViewData data = ((BlockNodeFlowPortViewData)(viewData));
            
            // Simple Property or Element Information
            this.In = data.In;
            this.Out = data.Out;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.TypeName = data.TypeName;
            this.TypeId = data.TypeId;
        }
        
        /// <summary>
        /// Yields up to three ids and skips the null ones; for example, a port with a stereotype
        /// but no type yields only its own id and the stereotype id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
            if ((this.TypeId != null)) {
                yield return this.TypeId;
            }
        }
        
        /// <summary>
        /// Unlike GetObservedEntityIds, this yields EntityId without a null check, so the sequence
        /// always has exactly one element, which may be null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            yield return this.EntityId;
        }
        
        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            internal set {
                if ((this._stereoTypeName != value)) {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        public EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            // The new id is stored unconditionally, but the event fires only when going from null
            // to an id, or when the old id does not match the new one ignoring version. Replacing
            // id A at version 1 with id A at version 2 updates the field without raising
            // StereoTypeId.
            internal set {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if (((oldValue == null) 
                            && (this._stereoTypeId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        public string TypeName {
            get {
                return this._typeName;
            }
            internal set {
                if ((this._typeName != value)) {
                    this._typeName = value;
                    this.FirePropertyChanged("TypeName");
                }
            }
        }
        
        public EntityId TypeId {
            get {
                return this._typeId;
            }
            // Follows the same rule as StereoTypeId: a change to the type id's version alone is
            // stored without raising TypeId.
            internal set {
                EntityId oldValue = this._typeId;
                this._typeId = value;
                if (((oldValue == null) 
                            && (this._typeId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._typeId) == false))) {
                    this.FirePropertyChanged("TypeId");
                }
            }
        }
        
        public string StereoTypeHierarchy {
            get {
                return this._stereoTypeHierarchy;
            }
            internal set {
                if ((this._stereoTypeHierarchy != value)) {
                    this._stereoTypeHierarchy = value;
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
    }
}
