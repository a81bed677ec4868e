/*
 * Mirrors a flow property of a block node as display state. Every value, including the In and Out
 * flags and the stereotype and type ids, is pushed in through CopyFromViewData via internal
 * setters. Each setter raises PropertyChanged only on an actual change, so copying identical data
 * again stays silent. The class derives from plain ViewModel and runs no validation. The
 * stereotype and type ids, when present, join its own id in the observed entities.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Links this view model to BlockNodeFlowPropertyViewData, the type CopyFromViewData casts to.
    /// </summary>
    [ViewModel(typeof(BlockNodeFlowPropertyViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class BlockNodeFlowPropertyViewModel : ViewModel
    {
        private bool _in;
        private bool _out;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _typeName;
        private EntityId _typeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// In and Out are independent flags; nothing here prevents both, or neither, from being
        /// true.
        /// </summary>
        public bool In
        {
            get
            {
                return _in;
            }
            internal set
            {
                if (_in != value)
                {
                    _in = value;
                    this.FirePropertyChanged("In");
                }
            }
        }

        public bool Out
        {
            get
            {
                return _out;
            }
            internal set
            {
                if (_out != value)
                {
                    _out = value;
                    this.FirePropertyChanged("Out");
                }
            }
        }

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
                    this.FirePropertyChanged("Name");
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
                    this.FirePropertyChanged("StereoTypeName");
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
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Fires on a move from null to non-null, or when a non-null old id fails
                // EqualsIgnoreVersion against the new one. The field is assigned either way, so a
                // new id that EqualsIgnoreVersion treats as equal is stored without a
                // notification.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Copies all eight values through the setters, each notifying on its own change. This
        /// class does not override CopyToViewData.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast: any other view data type throws InvalidCastException.
            var data = (BlockNodeFlowPropertyViewData)viewData;
            In = data.In;
            Out = data.Out;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            TypeName = data.TypeName;
            TypeId = data.TypeId;
        }

        /// <summary>
        /// Yields its own EntityId, StereoTypeId and TypeId in that order, skipping nulls. A flow
        /// property with no type id yields at most two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
            if (this.TypeId != null)
            {
                yield return this.TypeId;
            }
        }

        /// <summary>
        /// Yields this view model's own EntityId with no null check. The reference view models
        /// instead yield the referenced diagram's id.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return EntityId;
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
            internal set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    this.FirePropertyChanged("TypeName");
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
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Same assign-then-compare pattern as StereoTypeId, with no validation step.
        /// </summary>
        public EntityId TypeId
        {
            get
            {
                return _typeId;
            }
            internal set
            {
                var oldValue = _typeId;
                _typeId = value;
                if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
                {
                    this.FirePropertyChanged("TypeId");
                }
            }
        }
    }
}
