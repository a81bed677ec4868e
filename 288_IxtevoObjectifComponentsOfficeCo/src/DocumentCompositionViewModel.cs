/*
 * Holds one chapter entry on the client side and moves it to and from a
 * DocumentCompositionViewData. Each property setter stores a value and raises a change
 * notification only when the new value differs from the current one by !=. CopyFromViewData
 * assigns all four values, so only the ones that changed notify. CopyToViewData writes all four
 * back, and GetObservedEntityIds returns the ids this view model watches.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// One chapter of a document: the document it sits in (client element), the document it shows
    /// (server element) and its position among the document's children.
    /// </summary>
    [ViewModel(typeof(DocumentCompositionViewData))]
    public class DocumentCompositionViewModel : ViewModel
    {
        private EntityId _clientElementId;
        private EntityId _serverElementId;
        private long _position;
        private EntityId _elementPositionId;

        public EntityId ClientElementId
        {
            get { return _clientElementId; }
            set
            {
                if (_clientElementId != value)
                {
                    _clientElementId = value;
                    FirePropertyChanged("ClientElementId");
                }
            }
        }

        public EntityId ServerElementId
        {
            get { return _serverElementId; }
            set
            {
                if (_serverElementId != value)
                {
                    _serverElementId = value;
                    FirePropertyChanged("ServerElementId");
                }
            }
        }

        /// <summary>
        /// Position is kept as a plain number. The setter does no range check and does not move the
        /// other chapters.
        /// </summary>
        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// The record that stores Position on the server; a new chapter has none until it is saved.
        /// </summary>
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            internal set
            {
                if (_elementPositionId != value)
                {
                    _elementPositionId = value;
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. This view model
            // therefore only works with the type named in its ViewModel attribute.
            var data = (DocumentCompositionViewData) viewData;
            ClientElementId = data.ClientElementId;
            ServerElementId = data.ServerElementId;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (DocumentCompositionViewData) viewData;
            data.ClientElementId = ClientElementId;
            data.ServerElementId = ServerElementId;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped. A chapter with a server element but no saved position record
            // yields two ids: its own and the shown document's. ClientElementId is never yielded.
            if (EntityId != null) yield return EntityId;
            if (ServerElementId != null) yield return ServerElementId;
            if (ElementPositionId != null) yield return ElementPositionId;
        }
    }
}
