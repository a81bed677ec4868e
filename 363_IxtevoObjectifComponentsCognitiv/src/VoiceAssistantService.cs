/*
 * Routes string-named voice assistant operations to their handlers and returns the resulting view
 * data. ExecuteCommand is the entry point, and its one recognized id leads to QueryVoiceAssistant,
 * which builds a new VoiceAssistantViewData through the view data factory.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices {
    public class VoiceAssistantService : IModelService {
        public global::Ixtevo.RiaFramework.RiaViewData.ViewData QueryVoiceAssistant(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.ViewData> inputViewDatas, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            // Only the session is passed on; the context entity, input view datas and filter are
            // ignored, so each call yields a fresh VoiceAssistantViewData whatever they hold.
            return ViewDataServiceFactory.InitViewData<VoiceAssistantViewData>(session, null, 0, null);
        }  

        public global::Ixtevo.RiaFramework.RiaViewData.ViewData ExecuteCommand(string operationId, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.ViewData> inputViewDatas, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            ViewData invokeResult = null;
            // The match is exact and case-sensitive, so "queryvoiceassistant" or a null id reaches
            // the exception branch instead of returning null.
            if (operationId == "QueryVoiceAssistant") {
                invokeResult = QueryVoiceAssistant(session, contextEntity, inputViewDatas, filter);
            } else {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return invokeResult;
        }
    }
}
