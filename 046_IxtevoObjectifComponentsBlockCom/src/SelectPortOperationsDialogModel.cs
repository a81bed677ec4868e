/*
 * Backs a dialog for choosing operations on a port in the context of a block and an optional
 * reference block. CopyFromViewData fills the names and ids, resolves the two block dialog models,
 * marks which of them is the reference block, and then rebuilds SubElements. SubElements is one
 * observable list that chains the operations of Block and then RefBlock. The ids use a
 * version-insensitive comparison when deciding whether to raise a change. Observation covers this
 * dialog's own id plus the block, type and stereotype ids that are set.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(SelectPortOperationsDialogData))]
    public class SelectPortOperationsDialogModel : ViewModel
    {
        private string _blockName;
        private string _typeName;
        private EntityId _blockId;
        private EntityId _typeId;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Its operations are added to SubElements after those of Block.
        /// </summary>
        private SelectBlockOperationsDialogModel _refBlock;
        private SelectBlockOperationsDialogModel _block;
        /// <summary>
        /// Stays null until CopyFromViewData calls InitSubElements. It is replaced on each copy
        /// rather than modified, so a reference read earlier keeps the old list.
        /// </summary>
        private ObservableCompositeList _subElements;
 
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        
        /// <summary>
        /// Builds a new composite list, adding Block's operations first and RefBlock's second, and
        /// skips a block that is null or has no operation list. With only RefBlock set, the list
        /// holds just its operations; with neither set, it is empty but not null.
        /// </summary>
        private void InitSubElements()
        {
            var compositeList = new ObservableCompositeList();
            if (_block != null && _block.BlockOperations != null)
            {
                compositeList.AddList(_block.BlockOperations);
            }
            if (_refBlock != null && _refBlock.BlockOperations != null)
            {
                compositeList.AddList(_refBlock.BlockOperations);
            }
            
            _subElements  = compositeList;
        }
        
        public string BlockName
        {
            get { return _blockName; }
            internal set
            {
                if (_blockName != value)
                {
                    _blockName = value;
                    FirePropertyChanged("BlockName");
                }
            }
        }
        public string TypeName
        {
            get { return _typeName; }
            internal set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    FirePropertyChanged("TypeName");
                }
            }
        }
        public EntityId BlockId
        {
            get { return _blockId; }
            // The new value is stored before the comparison, so the field always takes it. A
            // change is raised when the id goes from null to a value, or when the ids differ apart
            // from version. For example, replacing an id with the same id at a newer version
            // stores it silently.
            internal set
            {
                var oldValue = _blockId;
                _blockId = value;
                if ((oldValue == null && _blockId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_blockId)))
                {
                    FirePropertyChanged("BlockId");
                }
            }
        }
        public EntityId TypeId
        {
            get { return _typeId; }
            // Same rule as BlockId: the value is always stored, and the change fires only for a
            // null-to-value transition or an id that differs ignoring version.
            internal set
            {
                var oldValue = _typeId;
                _typeId = value;
                if ((oldValue == null && _typeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
                {
                    FirePropertyChanged("TypeId");
                }
            }
        }
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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
            get { return _stereoTypeId; }
            // Same version-insensitive rule as BlockId and TypeId. Assigning null over null raises
            // nothing.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public SelectBlockOperationsDialogModel RefBlock
        {
            get { return _refBlock; }
            // Compared by reference, so reassigning the held instance is silent. A non-null block
            // is made a child of this dialog.
            set
            {
                if (!ReferenceEquals(_refBlock, value))
                {
                    _refBlock = value;
                    if (_refBlock != null)
                        _refBlock.SetParentViewModel(this);
                    FirePropertyChanged("RefBlock");
                }
            }
        }
        public SelectBlockOperationsDialogModel Block
        {
            get { return _block; }
            // Same identity rule as RefBlock. Setting Block alone does not rebuild SubElements;
            // only CopyFromViewData does that.
            set
            {
                if (!ReferenceEquals(_block, value))
                {
                    _block = value;
                    if (_block != null)
                        _block.SetParentViewModel(this);
                    FirePropertyChanged("Block");
                }
            }
        }

        public SelectPortOperationsDialogModel()
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_refBlock);
            children.Add(_block);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "RefBlock":
                    // Direct field write: no change notification, IsRefBlock is left as it was,
                    // and SubElements is not rebuilt here.
                    _refBlock = (SelectBlockOperationsDialogModel)childViewModel;
                    break;
                case "Block":
                    _block = (SelectBlockOperationsDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Also set parent in childViewModel. Because child is defined in ViewData and there is no reference to it from parent (missing NOG between SelectPortOperationsDialogModel and other objects).
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// The plain values are copied first, and both blocks are resolved before their flags are
        /// set. InitSubElements runs last because it reads _block and _refBlock, so moving it
        /// earlier would chain stale or null operation lists.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectPortOperationsDialogData)viewData;
            BlockName = data.BlockName;
            TypeName = data.TypeName;
            BlockId = data.BlockId;
            TypeId = data.TypeId;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            RefBlock = (data.RefBlock != null ? ViewModelFactory.GetOrCreate<SelectBlockOperationsDialogModel>(this, data.RefBlock) : null);
            Block = (data.Block != null ? ViewModelFactory.GetOrCreate<SelectBlockOperationsDialogModel>(this, data.Block) : null);
            
            // If both view data entries resolve to the same instance, this sets the flag to true
            // and the Block branch below resets it, so it ends false.
            if (RefBlock != null)
            {
                RefBlock.IsRefBlock = true;
            }
            if (Block != null)
            {
                Block.IsRefBlock = false;
            }
            
            // Runs on every copy, giving SubElements a fresh list built from the blocks just
            // assigned.
            InitSubElements();
        }

        /// <summary>
        /// Yields up to four ids in a fixed order, skipping each one that is null, so a dialog with
        /// only BlockId set observes one id or two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (BlockId != null)
                yield return BlockId;
            if (TypeId != null)
                yield return TypeId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
    }
}
