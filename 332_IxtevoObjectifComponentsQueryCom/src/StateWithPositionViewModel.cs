/*
 * A view model for a state with an icon, position, name and context element, filled from
 * StateWithPositionViewData; its setters are internal, so only this assembly can change them. Each
 * setter raises a change notification only when the value differs. GetObservedEntityIds reports
 * both the entity and the context element.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof (StateWithPositionViewData))]
    public class StateWithPositionViewModel : ViewModel
    {
        private byte[] _icon;

        public byte[] Icon
        {
            get { return this._icon; }
            internal set
            {
                // Compares array references, not contents: a new array with identical bytes still
                // raises a notification.
                if (this._icon != value)
                {
                    this._icon = value;
                    this.FirePropertyChanged(nameof (Icon));
                }
            }
        }

        private long _position;

        public long Position
        {
            get { return this._position; }
            internal set
            {
                if (this._position != value)
                {
                    this._position = value;
                    this.FirePropertyChanged(nameof (Position));
                }
            }
        }

        private string _name;

        public string Name
        {
            get { return this._name; }
            internal set
            {
                if (this._name != value)
                {
                    this._name = value;
                    this.FirePropertyChanged(nameof (Name));
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type; since each value goes
        /// through its setter, only fields that differ raise events.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StateWithPositionViewData withPositionViewData = (StateWithPositionViewData)viewData;
            this.Icon = withPositionViewData.Icon;
            this.Position = withPositionViewData.Position;
            this.Name = withPositionViewData.Name;
            this.ContextElementId = withPositionViewData.ContextElementId;
        }

        /// <summary>
        /// Yields zero, one or two ids, skipping whichever of EntityId and ContextElementId is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
            if (this.ContextElementId != null)
                yield return this.ContextElementId;
        }

        public StateWithPositionViewModel()
        {
        }

        private EntityId _contextElementId;

        public EntityId ContextElementId
        {
            get { return this._contextElementId; }
            // The new value is stored unconditionally; only the notification depends on the
            // comparison below.
            internal set
            {
                EntityId oldValue = this._contextElementId;
                this._contextElementId = value;
                // EqualsIgnoreVersion means an id that differs only in version raises no event;
                // null to null raises none, null to a value raises one.
                if ((oldValue == null && this._contextElementId != null ||
                     (oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextElementId))))
                    FirePropertyChanged(nameof (ContextElementId));
            }
        }
    }
}
