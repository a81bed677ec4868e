/*
 * Builds JSON schema serializers and deserializers for a session by wiring fresh sets of property
 * resolvers, object factories, collection processors, entity identificators and deserialization
 * listeners. Serializers get only the bundle of files uploaded to a remote service, deserializers
 * only the bundle of downloadable files, with the other slot passed as null. Every call creates
 * new instances, so returned objects share nothing but the session and the bundles passed in.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public class JsonSchemaServiceFactory
    {
        /// <summary>
        /// The download slot is null, so this serializer's virtual resolver sees no downloadable
        /// files.
        /// </summary>
        public static JsonSchemaJsonSerializer CreateJsonSchemaJsonSerializer(RiaSession session, RemoteExtensionServiceUploadedFileBundle uploadedFilesOnRemoteService = null)
        {
            return new JsonSchemaJsonSerializer(CreateKnownPropertyResolvers(session, uploadedFilesOnRemoteService, null));
        }

        public static JsonSchemaJsonSerializer CreateJsonSchemaJsonSerializerWithCamelCaseFilter(RiaSession session, RemoteExtensionServiceUploadedFileBundle uploadedFilesOnRemoteService = null)
        {
            var result = CreateJsonSchemaJsonSerializer(session, uploadedFilesOnRemoteService);
            // Same serializer as above, with the key filter assigned after construction.
            result.PropertyKeyFilter = new JsonSchemaPropertyCamelCaseFilter();
            return result;
        }

        public static JsonSchemaJsonDeserializer CreateJsonSchemaJsonDeserializer(RiaSession session, RemoteExtensionServiceDownloadableFileBundle downloadableFilesOnRemoteService = null)
        {
            var propertyResolvers = CreateKnownPropertyResolvers(session, null, downloadableFilesOnRemoteService);
            var genericFactories = CreateKnownGenericFactories(session);
            // The same factory array goes both to the direct collection processor and to the
            // deserializer.
            var enumerablePropertyProcessors = CreateKnownEnumerablePropertyProcessors(session, genericFactories);
            var deserializationListeners = CreateKnownDeserializationListeners(session);
            // The identificators take no session; only the service holding them receives it.
            var entityIdentificationService = new EntityIdentificationService(session, CreateKnownEntityIdentificators());
            // Listeners are copied into a List and assigned through the initializer, after the
            // constructor has run.
            return new JsonSchemaJsonDeserializer(session, propertyResolvers, genericFactories, enumerablePropertyProcessors, entityIdentificationService) { Listeners = deserializationListeners.ToList() };
        }

        /// <summary>
        /// Either bundle may be null, and only the virtual resolver receives them; the array keeps
        /// the order written, so reordering entries changes the sequence the consumer receives.
        /// </summary>
        public static IPropertyResolver[] CreateKnownPropertyResolvers(RiaSession session, RemoteExtensionServiceUploadedFileBundle uploadedFilesOnRemoteService, RemoteExtensionServiceDownloadableFileBundle downloadableFilesOnRemoteService)
        {
            return new IPropertyResolver[]
            {
                new ClassPropertyResolver(),
                new WrapperInstanceClassPropertyResolver(),
                new WrapperExtensionsPropertyResolver(session),
                new UserDefinedPropertyResolver(session),
                new ArtifactPropertyResolver(session),
                new PropertyResolvers.VirtualPropertyResolver(session, uploadedFilesOnRemoteService, downloadableFilesOnRemoteService)
            };
        }

        private static IGenericFactory[] CreateKnownGenericFactories(RiaSession session)
        {
            return new IGenericFactory[]
            {
                new GenericElementFactory(),
                new GenericEntityWrapperFactory(session),
                new SimpleGenericFactory()
            };
        }

        private static IEnumerablePropertyProcessor[] CreateKnownEnumerablePropertyProcessors(RiaSession session, IGenericFactory[] genericFactories)
        {
            return new IEnumerablePropertyProcessor[]
            {
                new ArtifactEnumerablePropertyProcessor(session, new SubsetsAttributeEnumerablePropertyProcessor(session)),
                new ObjectifRelationshipEnumerablePropertyProcessor(session),
                new SubsetsAttributeEnumerablePropertyProcessor(session),
                new DirectEnumerablePropertyProcessor(genericFactories)
            };
        }

        private static IEntityIdentificator[] CreateKnownEntityIdentificators()
        {
            return new IEntityIdentificator[]
            {
                new EntityByIdIdentificator(),
                new EntityByIdentifierIdentificator(),
                new StereoTypeByNameIdentificator(),
                new StateByNameIdentificator(),
            };
        }

        private static IDeserializationListener[] CreateKnownDeserializationListeners(RiaSession session)
        {
            return new IDeserializationListener[]
            {
                new RevisorDeserializationListener(session),
                new LifecycleExtensionDeserializationListener(session),
                new SessionSaveDeserializationListener(session),
            };
        }
    }
}
