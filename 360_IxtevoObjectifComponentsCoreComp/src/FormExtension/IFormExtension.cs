using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension
{
    /// <summary>
    /// Per-workflow customisation of create and edit forms. All members receive the context entity
    /// together with the tag of the calling create or edit function.
    /// </summary>
    public interface IFormExtension
    {
        /// <summary>
        /// Returns a workflow specific template IElement for a create[X] or createdefault[X] method
        /// </summary>
        /// 
        /// <param name="session">
        /// Current RiaSession.
        /// </param>
        /// 
        /// <param name="contextEntity">
        /// Context entity.
        /// </param>
        /// 
        /// <param name="contextTag">
        /// Function or context tag of the create/createdefault/isallowedcreateoperation method
        /// </param>
        object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag);

        /// <summary>
        /// Returns a workflow specific StereoTypeRestriction for a create[X] or createdefault[X] method
        /// </summary>
        /// 
        /// <param name="session">
        /// Current RiaSession.
        /// </param>
        /// 
        /// <param name="context">
        /// Context.
        /// </param>
        /// 
        /// <param name="contextTag">
        /// Function or context tag of the create/createdefault/isallowedcreateoperation method
        /// </param>
        IStereoType GetStereoTypeRestriction(RiaSession session, object contextEntity, string contextTag);

        /// <summary>
        /// Returns a list of properties that needs to be always requested for a create[X] or createdefault[X] method
        /// </summary>
        /// 
        /// <param name="session">
        /// Current RiaSession.
        /// </param>
        /// 
        /// <param name="context">
        /// Context.
        /// </param>
        /// 
        /// <param name="contextTag">
        /// Function or context tag of the create/createdefault/isallowedcreateoperation method
        /// </param>
        IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, object contextEntity, string contextTag);


        /// <summary>
        /// Returns a list of properties that needs to be always requested for a edit[X] method
        /// </summary>
        /// 
        /// <param name="session">
        /// Current RiaSession.
        /// </param>
        /// 
        /// <param name="context">
        /// Context.
        /// </param>
        /// 
        /// <param name="contextTag">
        /// Function or context tag of the edit[X] method
        /// </param>
        IEnumerable<RequestedProperty> GetAlwaysRequestedPropertiesForEdit(RiaSession session, object contextEntity, string contextTag);



        /// <summary>
        /// Allows behaviour after RiaSession.QueryViewDataWithRequestedProperties is performed.
        /// 
        /// This method is meant to post-process the queryPropertiesViewData.
        /// </summary>
        /// 
        /// <param name="session">
        /// Current RiaSession.
        /// </param>
        /// 
        /// <param name="context">
        /// Context.
        /// </param>
        /// 
        /// <param name="contextTag">
        /// Function or context tag of the create/createdefault/isallowedcreateoperation method
        /// </param>
        void AfterQueryFormDialog(RiaSession session, object contextEntity, string contextTag, ViewData queryPropertiesViewData);
    }
}
