namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// A revision entity: a copy of an entity at a revision point. Revisions are not tracked as
    /// changes of the session and are written only in the session modes that allow it.
    /// </summary>
    public interface IRevision
    {
        /// <summary>
        /// The id of the revision row itself; OriginalId is the id of the entity it copies.
        /// </summary>
        long Id { get; }

        Guid Uuid { get; }

        Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind { get; }

        long OriginalId { get; }

        long RevisionPointId { get; }

        long ContextRevisionPointId { get; set; }

        bool DeletedRevisionStub { get; set; }
    }

    /// <summary>
    /// An entity that stands for a model element: its stereotype and its place in the element
    /// hierarchy decide its context and the access the user has to it.
    /// </summary>
    public interface IElementEntity
    {
        string ElementId { get; }

        string StereoTypeId { get; }

        /// <summary>
        /// The element's place in the element hierarchy, from which its context is found.
        /// </summary>
        string ElementHierarchyId { get; }
    }

    /// <summary>
    /// Lifecycle hooks that the persistence layer calls on an entity that implements it.
    /// </summary>
    public interface IEntityLifecycle
    {
        void OnEntityLoad();

        void OnEntitySave();

        void OnEntityUpdate();

        void OnEntityDelete();
    }

    /// <summary>
    /// An extension that hooks itself onto an entity or wrapper type when the entity service
    /// starts (it calls <see cref="SetExtensionDelegates"/> on every implementation found).
    /// </summary>
    public interface IEntityExtension
    {
        EntityExtensionType GetExtensionType();

        void SetExtensionDelegates();
    }

    /// <summary>
    /// Turns an exception of the persistence layer into the exception the service reports.
    /// </summary>
    public interface IPersistenceExceptionConverter
    {
        Exception CreateException(Exception ex);
    }

    /// <summary>
    /// A wrapper that gives a generic entity the shape of a domain type.
    /// </summary>
    public interface IDomainEntityWrapper
    {
        object GetInstance();
    }

    /// <summary>
    /// A model service: executes the operations of one service id for the client.
    /// </summary>
    public interface IModelService
    {
        ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter);
    }

    /// <summary>
    /// A server component's start-up code; the host calls Initialize once when it starts.
    /// </summary>
    public interface IComponentInitializer
    {
        void Initialize();
    }

    /// <summary>
    /// The product's handling of password resets and failed logins, handed to the web service.
    /// </summary>
    public interface IUserCredentialService
    {
        bool RequestPasswordReset(string login);

        void LogFailedLoginAttempt(string login, ConnectedApplicationClientInfo connectedApplicationClientInfo, long loginAttemptId);
    }

    /// <summary>
    /// A view-data service that reads its view data from entities.
    /// </summary>
    public interface IEntityViewDataService
    {
        Type ViewDataType { get; }

        Type EntityType { get; }
    }

    /// <summary>
    /// The marker of the session kind a view-data service is written for.
    /// </summary>
    public interface IRiaSession
    {
    }

    /// <summary>
    /// An element whose text is kept in the similarity search of the quality assessment.
    /// </summary>
    public interface ISimilaritySearchElement
    {
        /// <summary>
        /// The properties whose values make up the search string; a change of another property
        /// leaves the index as it is.
        /// </summary>
        IEnumerable<string> ObservedSimilaritySearchPropertyNames { get; }

        string GetSimilaritySearchString();

        string GetContentString();
    }
}
