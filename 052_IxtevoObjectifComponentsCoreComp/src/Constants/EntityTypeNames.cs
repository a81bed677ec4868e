using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    public static class EntityTypeNames
    {
        // from all dependencies:
        public const String AbstractDiagram = "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram";
        /// <summary>
        /// Activity and ModelActivity further down are separate names with different values.
        /// </summary>
        public const String Activity = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        public const String ActivityPort = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort";
        /// <summary>
        /// Value ends in IActor while the member name omits the I, a pattern repeated for Class,
        /// Package, State, StereoType, UseCase and others.
        /// </summary>
        public const String Actor = "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";
        public const String Artifact = "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
        public const String AvailableHierarchicalQueryForStereotype = "Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype";
        public const String ArtifactRelationship = "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship";
        /// <summary>
        /// Points to IClass, not to a type named Class.
        /// </summary>
        public const String Class = "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass";
        public const String ConfigurableAiAssistant = "Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant";
        public const String CustomizedViewType = "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType";
        public const String DatabaseUser = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
        public const String DependsRelationship = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
        public const String DirectoryProduct = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";
        public const String Document = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";
        public const String DocumentTemplate = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate";
        /// <summary>
        /// DomainElement and DomainDependency both resolve to I-prefixed names.
        /// </summary>
        public const String DomainElement = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement";
        public const String DomainDependency = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency";
        /// <summary>
        /// Element maps to IElement; its counterpart in EntityRevisionTypeNames, ElementRevision,
        /// likewise ends in IElementRevision.
        /// </summary>
        public const String Element = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        public const String ElementAccess = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccess";
        public const String ElementGroup = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup";
        public const String ElementGroupItem = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem";
        public const String Extension = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension";
        public const String ExtensionSchema = "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema";
        public const String FileProduct = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
        public const String Form = "Ixtevo.Objectif.Components.EntityComponent.Entities.Form";
        public const String Glossary = "Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary";
        public const String GlossaryEntry = "Ixtevo.Objectif.Components.EntityComponent.Entities.GlossaryEntry";
        /// <summary>
        /// HierarchicalQuery also has a revision name, HierarchicalQueryRevision, in
        /// EntityRevisionTypeNames; AvailableHierarchicalQueryForStereotype is a separate entity
        /// name.
        /// </summary>
        public const String HierarchicalQuery = "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery";
        public const String ModelActivity = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity";
        public const String MultiReview = "Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview";
        public const String Newsfeed = "Ixtevo.Objectif.Components.EntityComponent.Entities.Newsfeed";
        public const String Organization = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
        public const String Package = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        public const String Pattern = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern";
        public const String Project = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        public const String ProjectGroup = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
        /// <summary>
        /// ProjectUser pairs with ProjectUserRevision among the revision names, while Project and
        /// ProjectGroup have no revision constant there.
        /// </summary>
        public const String ProjectUser = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
        /// <summary>
        /// QueryInstance and QueryType each have a matching revision name; QueryInstanceReference
        /// does not.
        /// </summary>
        public const String QueryInstance = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance";
        public const String QueryInstanceReference = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference";
        public const String QueryType = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType";
        public const String ResourcePool = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";
        public const String Review = "Ixtevo.Objectif.Components.EntityComponent.Entities.Review";
        public const String SourceFile = "Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile";
        public const String State = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
        /// <summary>
        /// StereoType keeps the capital T of IStereoType, while
        /// AvailableHierarchicalQueryForStereotype writes it in lowercase; exact casing matters
        /// because ordinary string equality is case sensitive.
        /// </summary>
        public const String StereoType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
        /// <summary>
        /// UseCase is the last I-prefixed value; User and ViewGroup below name types without the
        /// prefix.
        /// </summary>
        public const String UseCase = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        public const String User = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
        public const String ViewGroup = "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup";
    }
}
