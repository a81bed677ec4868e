using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions
{
    /// <summary>
    /// Lets a type veto or question cut, copy and paste. IsValid chooses whether the extension
    /// applies, and Priority orders extensions for the same EntityType.
    /// </summary>
    public interface IClipboardExtension
    {
        /// <summary>
        /// Returns the type for which the extensions is defined.
        /// </summary>
        /// 
        /// <returns>
        /// Returns the type for which the extensions is defined.
        /// </returns>
        System.Type EntityType { get; }



        /// <summary>
        /// Returns the priority of the extension.
        /// </summary>
        /// 
        /// <returns>
        /// Returns the priority of the extension.
        /// </returns>
        int Priority { get; }



        /// <summary>
        /// Returns true if the extension operates on the given context element. IsValid can add/change/remove restrictions.
        /// <para>
        /// It can also change the context instance.
        /// </para>
        /// </summary>
        /// 
        /// <param name="session">
        /// Riasession.
        /// </param>
        /// 
        /// <param name="contextEntity">
        /// Context entity.
        /// </param>
        bool IsValid(RiaSession session, object contextEntity);



        /// <summary>
        /// Returns list of restriction items that should be either forbidden to be copied in the clipboard or for which 
        /// a decrision message should be popup to user in order to permit or not the copy.
        /// 
        /// It is possible \-\- with the usage of restriction item -\- to know which clipboard element is impacted by the cut/copy and why.
        /// </summary>
        /// 
        /// <returns>
        /// Restriction messages that should popup or ViewData containing error message that should be forbidden.
        /// </returns>
        ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement clipboardTarget,
            IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter);



        /// <summary>
        /// Returns list of restriction items that should be either forbidden to be moved in the clipboard or for which 
        /// a decrision message should be popup to user in order to permit or not the cut.
        /// 
        /// It is possible \-\- with the usage of restriction item -\- to know which clipboard element is impacted by the cut/Move and why.
        /// </summary>
        /// 
        /// <returns>
        /// Restriction messages that should popup or ViewData containing error message that should be forbidden.
        /// </returns>
        ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement clipboardTarget,
            IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter);



        /// <summary>
        /// Checks a paste target against the source elements grouped by owner element. isMove
        /// distinguishes cut from copy. The returned ViewData carries any restriction.
        /// </summary>
        ViewData ValidateTargetAndClipboardElements(RiaSession session, IElement target,
        IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove);
    }
}
