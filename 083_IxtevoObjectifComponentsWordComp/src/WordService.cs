/*
 * Static facade over one private WordService instance that holds the office service client, the
 * current document info, its context info and a cache of element context info per type name. Init
 * must succeed before the forwarding methods are used, because they dereference the client and
 * document info it stores. Faults reported by the client are passed on through the static
 * OnCommuicationFaulted event.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeClient;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.RiaFramework.RiaViewData;
using OfficeServices = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    public class WordService
    {
        public delegate void CommuicationFaultedEventHandler();

        private static readonly WordService _instance = new WordService();

        /// <summary>
        /// Cache keyed by full type name, filled on first request; Init does not clear it, so
        /// entries stay across re-initialisation.
        /// </summary>
        private readonly Dictionary<string, ElementContextInfo> _elementContextInfos =
            new Dictionary<string, ElementContextInfo>();

        private bool _isInitialized;

        private static WordService Instance => _instance;

        public static bool IsInitialized => Instance._isInitialized;

        private OfficeServiceClient OfficeServiceClient { get; set; }
        private OfficeServices.OfficeDocumentInfo OfficeDocumentInfo { get; set; }
        private DocumentContextInfo DocumentContextInfo { get; set; }
        private Dictionary<string, ElementContextInfo> ElementContextInfos => _elementContextInfos;

        public static OfficeServiceClient ServiceClient => Instance.OfficeServiceClient;

        public static OfficeServices.OfficeDocumentInfo DocumentInfo => Instance.OfficeDocumentInfo;

        public static DocumentContextInfo ContextInfo => Instance.DocumentContextInfo;

        /// <summary>
        /// Replaces the document info and client before trying the connection. On success it
        /// subscribes to fault events, then loads the context info or sets it to null, which the
        /// bookmark view models check before they use it.
        /// </summary>
        public static bool Init(OfficeServices.OfficeDocumentInfo ofDocumentInfo, bool loadContextInfo)
        {
            Instance.OfficeDocumentInfo = ofDocumentInfo;

            Instance.OfficeServiceClient = new OfficeServiceClient();
            // On failure the document info and client are already replaced and IsInitialized
            // is reset to false.
            if (!Instance.OfficeServiceClient.Init(ofDocumentInfo))
            {
                Instance._isInitialized = false;
                return false;
            }

            // Each successful Init subscribes to its own new client.
            Instance.OfficeServiceClient.OnCommuicationFaulted += OfficeServiceClient_OnCommuicationFaulted;

            if (loadContextInfo)
            {
                Instance.DocumentContextInfo =
                    ServiceClient.GetDocumentContextInfo(DocumentInfo.EntityId, DocumentInfo.ContextStereoTypeName);
            }
            else
            {
                Instance.DocumentContextInfo = null;
            }

            Instance._isInitialized = true;

            return true;
        }

        /// <summary>
        /// Fetches from the service only for a name not yet cached; later calls return the stored
        /// entry without contacting the service.
        /// </summary>
        public static OfficeServices.ElementContextInfo EnsureElementContextInfoExists(string contextElementFullName)
        {
            if (!Instance.ElementContextInfos.ContainsKey(contextElementFullName))
            {
                AddElementContextInfo(contextElementFullName, ServiceClient.GetContextElementInfo(contextElementFullName));
            }

            return Instance.ElementContextInfos[contextElementFullName];
        }
        
        public static bool TryGetElementContextInfo(string contextElementFullName, out ElementContextInfo elementContextInfo)
        {
            return Instance.ElementContextInfos.TryGetValue(contextElementFullName, out elementContextInfo);
        }

        public static void AddElementContextInfo(string contextElementFullName, OfficeServices.ElementContextInfo elementContextInfo)
        {
            // The indexer adds a new entry or replaces an existing one for the same name.
            Instance.ElementContextInfos[contextElementFullName] = elementContextInfo;
        }

        
        public static string Localize(string value)
        {
            return ServiceClient.Localize(value);
        }

        public static void CheckConnection(out bool isConnectedToClient, out bool isConnectedToServer)
        {
            ServiceClient.CheckConnection(out isConnectedToClient, out isConnectedToServer);
        }

        
        public static void RestartClient()
        {
            ServiceClient.RestartClient();
        }

        public static void EnsureSystemIsOpen()
        {
            ServiceClient.EnsureSystemIsOpen(DocumentInfo.SystemId);
        }

        public static event CommuicationFaultedEventHandler OnCommuicationFaulted;
        private static void OfficeServiceClient_OnCommuicationFaulted()
        {
            // Forwards a client fault to subscribers of the static event, and does nothing if
            // there are none.
            OnCommuicationFaulted?.Invoke();
        }
    }
}
