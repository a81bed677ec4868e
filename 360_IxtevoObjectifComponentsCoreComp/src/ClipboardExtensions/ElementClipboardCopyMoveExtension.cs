/*
 * Generic clipboard handler for any entity that casts to IElement. Its int.MaxValue priority puts
 * it at the end of the factory's ascending order, so any other accepting extension with a lower
 * priority is chosen first. Copy and move both forward unchanged arguments to the drag-and-drop
 * model service, differing only in the operation id.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions
{
    public class ElementClipboardCopyMoveExtension : ClipboardExtensionBase<IElement>
    {
        public override int Priority => int.MaxValue;

        private static readonly string ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";
        private static readonly string CopyOperationId = "CopyEntity";
        private static readonly string MoveOperationId = "MoveEntity";

        public override ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, CopyOperationId, clipboardTarget, clipboardViewDatas, filter);
        }

        public override ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            return ModelServiceFactory.ExecuteCommand(session, ServiceId, MoveOperationId, clipboardTarget, clipboardViewDatas, filter);
        }

        /// <summary>
        /// Accepts any non-null entity that casts to IElement, so this extension matches every
        /// element target.
        /// </summary>
        public override bool IsValid(RiaSession session, object contextEntity)
        {
            return contextEntity != null && contextEntity.TryCastToIElement(out _);
        }
    }
}
