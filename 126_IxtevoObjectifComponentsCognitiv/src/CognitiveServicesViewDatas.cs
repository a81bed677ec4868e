/*
 * Declares the serializable view data that the cognitive services component exchanges through the
 * RiaViewData framework: voice utterances with intent predictions, quality assessment results, and
 * the setup and use of configurable AI assistants. Every class derives from ViewData, uses one
 * shared DataContract namespace and carries its data in auto-properties marked DataMember, so the
 * classes hold no logic and each property becomes a wire member named after it. Data travels as
 * trees: roots such as VoiceAssistantViewData, QualityAssessmentOutputViewData and
 * ConfigurableAiAssistantDialogData hold child view data in single properties or
 * ViewDataCollection members. No property has an initializer, so every reference member, each
 * collection included, is null until a producer assigns it or the serializer fills it.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas
{

  using System;

  using System.Collections.Generic;

  using System.Runtime.Serialization;

  using Ixtevo.RiaFramework.RiaViewData;


    /// <remarks>
    /// AdditionalTrigger doesn't exist because none of this request's command refers to this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class VoiceAssistantViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// A plain string with no length or content rule in this class; null is a legal value when it
      /// is assigned and after deserialization.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Utterance { get; set;}

      /// <summary>
      /// A single child rather than a collection, and null until a result is assigned, so readers
      /// must test it before walking on to its PredictionItems.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildView]
      public CognitiveServicesViewDatas.IntentRecognitionPredictionResultViewData IntentRecognitionPrediction { get; set;}

    }


    /// <remarks>
    /// Happens to always be available along with its parent CognitiveServicesComponent.IntentRecognitionPredictionResultViewData
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class IntentRecognitionPredictionItemViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Name, Uuid, StereoTypeName, StereoTypeId and TimeStamp recur with the same names and types
      /// on both quality assessment item classes. The classes share no base type beyond ViewData,
      /// so changing one of these members here does not change the others.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public System.Guid Uuid { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeName { get; set;}

      /// <summary>
      /// StereoTypeName and StereoTypeId are independent auto-properties with nothing linking them,
      /// so a producer that sets one has to set the other or a consumer sees a name that does not
      /// match the id.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set;}

      /// <summary>
      /// DateTime is a value type, so a TimeStamp that is never assigned still serializes, holding
      /// DateTime's default, rather than being left out.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public DateTime TimeStamp { get; set;}

      /// <summary>
      /// Only the package name is carried, with no id beside it, so this member alone cannot
      /// identify the package.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ParentPackageName { get; set;}

    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because none of the intent recognition change events is ever used to trigger view data updates.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class IntentRecognitionPredictionResultViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The class does not derive the four flags below from Message or from PredictionItems; the
      /// producer sets each one.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Message { get; set;}

      /// <summary>
      /// IsTypeKnown, IsNameKnown, IsContextKnown and IsProvidedCommand are separate bools that
      /// default to false, so a flag the producer never set reads the same as a negative answer.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool IsTypeKnown { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool IsNameKnown { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool IsContextKnown { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool IsProvidedCommand { get; set;}

      /// <summary>
      /// Null until assigned; an assigned but empty collection is a different state from null, and
      /// consumers that iterate must handle both.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.IntentRecognitionPredictionItemViewData> PredictionItems { get; set;}

    }


    /// <remarks>
    /// Happens to always be available along with its parent CognitiveServicesComponent.QualityAssessmentItemViewData
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class QualityAssessmentSimilarityItemViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Shares most members with QualityAssessmentItemViewData but adds PercentageScore and
      /// DiscrepancyTextExcerpts and has no collection of its own, so the similarity level does not
      /// nest any further.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public System.Guid Uuid { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeName { get; set;}

      /// <summary>
      /// Image bytes travel inline. DataContractSerializer writes a byte array as base64 text,
      /// which grows it by a third: a 3,000-byte icon becomes 4,000 characters, repeated for every
      /// element that carries one.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public byte[] CurrentStateIcon { get; set;}

      /// <summary>
      /// CurrentStateName, CurrentStateId and CurrentStateIcon describe one state but are set
      /// independently; nothing in the class keeps them consistent.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string CurrentStateName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public DateTime TimeStamp { get; set;}

      /// <summary>
      /// A long with no range check here, so values outside 0 to 100 are neither clamped nor
      /// rejected when assigned.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public long PercentageScore { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Identifier { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string QualifiedTechnicalName { get; set;}

      /// <summary>
      /// Set beside PercentageScore by the producer; the class does not compute it from the score.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool HasInconsistentPercentageScore { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string SimilaritySearchString { get; set;}

      /// <summary>
      /// The nested lists serialize as an array of string arrays. An inner list can be null or
      /// empty regardless of the outer one, so readers must check both levels.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public List<List<string>> DiscrepancyTextExcerpts { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Description { get; set;}

    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because none of the Quality Assessment change events is ever used to trigger view data updates.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class QualityAssessmentItemViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The identity and state members at the top mirror QualityAssessmentSimilarityItemViewData
      /// by name and type.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public System.Guid Uuid { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public byte[] CurrentStateIcon { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string CurrentStateName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public DateTime TimeStamp { get; set;}

      /// <summary>
      /// Each checked element owns its similar elements. Because the similarity items carry no
      /// collection, the tree under QualityAssessmentOutputViewData is at most three levels deep:
      /// output, checked element, similar element.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.QualityAssessmentSimilarityItemViewData> SimilarElements { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Identifier { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string QualifiedTechnicalName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool HasInconsistentPercentageScore { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string SimilaritySearchString { get; set;}

      /// <summary>
      /// SubClauses and the other List&lt;string&gt; members here are not ViewDataCollection and
      /// carry no child view attribute; they serialize as string arrays inside this item.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public List<string> SubClauses { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> Conjunctions { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> FuzzyWords { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> UnknownEntities { get; set;}

      /// <summary>
      /// ModalVerb and SentenceExtent are single strings, unlike the lists around them, so each
      /// element carries at most one value for each.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ModalVerb { get; set;}

      /// <summary>
      /// Passivity of the sentence is a bool, while the description's is the long
      /// DescriptionPassivePercentage, so the two members are not directly comparable.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool IsPassiveSentence { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string SentenceExtent { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> RewordingSuggestions { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> RefinementSuggestions { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Description { get; set;}

      /// <summary>
      /// NameContainsErrors and NameImproved are set separately; the class ties neither to the
      /// other, so a present NameImproved does not by itself imply the flag is true.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool NameContainsErrors { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string NameImproved { get; set;}

      /// <summary>
      /// A single string, whereas DescriptionUnknownEntities is a list, so any number of
      /// contradictions has to fit into one text.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string DescriptionContradictions { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool DescriptionContainsErrors { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public long DescriptionPassivePercentage { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool DescriptionIsShort { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public List<string> DescriptionUnknownEntities { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string IncompleteList { get; set;}

    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because none of the Quality Assessment change events is ever used to trigger view data updates.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class QualityAssessmentOutputViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Root of a quality assessment result. Every checked element is reached only through this
      /// collection, which is null until assigned.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.QualityAssessmentItemViewData> CheckedElements { get; set;}

    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because there is no change event for updating this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class QualityAssessmentOutputSettingsDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The only member of this dialog data. As a bool it defaults to false, so an instance
      /// deserialized without this member reads as false.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool AutomaticallyOpenQualityAssessmentOutput { get; set;}

    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because there are currently no change events for this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class ConfigurableAiAssistantDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The dialog state mixes three kinds of member: the assistant's own texts, current
      /// selections held as name and EntityId pairs, and Available collections listing the choices.
      /// The class does not check that a selection is among the listed choices.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Description { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      /// <summary>
      /// Types are carried as full-name strings, so renaming a type changes the values that must
      /// match here, and the compiler does not notice.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ContextEntityOrWrapperTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ContextElementStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ConfigurableAiAssistantTypeFullName { get; set;}

      /// <summary>
      /// These bools default to false, so a producer that leaves them unset yields a dialog that
      /// reports both as false.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool AiAssistantStorageLocationCanBeChanged { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public bool CanUserPromptsBeAppended { get; set;}

      /// <summary>
      /// Uses the same element types as AvailableAiAssistantsAndExtensionSchemasViewData, so
      /// collections built for that view data can be assigned here without conversion.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableAiAssistantViewData> AvailableAiAssistants { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableExtensionSchemaViewData> AvailableExtensionSchemas { get; set;}

      /// <summary>
      /// RequestContextSchemaName and RequestContextSchemaId are a name and id pair with no link in
      /// the class; set them together.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string RequestContextSchemaName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId RequestContextSchemaId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetEntityOrWrapperTypeFullName { get; set;}

      /// <summary>
      /// Member names, and so wire names, are case-sensitive: RShip here and Rship in
      /// TargetRshipStereoTypeName and TargetRshipStereoTypeId below must each be matched as
      /// written.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string RShipEntityOrWrapperTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string AiAssistantStorageLocationName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetRshipStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetElementStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId AiAssistantStorageLocationId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId TargetRshipStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId TargetElementStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ConfiguredInstruction { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string GenerationTargetLanguage { get; set;}
      
      /// <summary>
      /// Prompts is a child view collection like the others and, like them, is null until assigned.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.ConfigurableAiAssistantDialogPromptViewData> Prompts { get; set;}
      
      [System.Runtime.Serialization.DataMember()]
      public string ContextLanguage { get; set;}
      
      /// <summary>
      /// Held as a string rather than an EntityId, as on AvailableAiAssistantViewData, so values
      /// copy between the two classes directly but cannot be compared with the EntityId members
      /// without conversion.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string TargetElementHierarchicalSuperStereoTypeId { get; set;}
      
      [System.Runtime.Serialization.DataMember()]
      public string ContextElementDescriptionPropertyName { get; set;}

      /// <summary>
      /// Context and target element properties are two separate lists of the same element type.
      /// ContextElementDescriptionPropertyName is a plain name, not a reference into this list.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailablePropertyViewData> AvailableContextElementProperties { get; set;}
      
      /// <summary>
      /// Has the same element type as AvailableExtensionSchemas but is a separate list, so response
      /// and request schema choices can differ.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableExtensionSchemaViewData> AvailableResponseExtensionSchemas { get; set;}
      
      [System.Runtime.Serialization.DataMember()]
      public string ResponseSchemaName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ResponseSchemaId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailablePropertyViewData> AvailableTargetElementProperties { get; set;}
      
      /// <summary>
      /// Like its context counterpart, a plain name that the class does not check against
      /// AvailableTargetElementProperties.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string TargetElementDescriptionPropertyName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableOwnerPropertyViewData> AvailableOwnerProperties { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.ArtifactParentTypeData> AvailableTargetElementArtifactParentTypes { get; set;}
    }


    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class AiAssistantPaneViewData : Ixtevo.RiaFramework.RiaViewData.ViewData, IAiAssistantDataTransferViewData
    {
      /// <summary>
      /// Also implements IAiAssistantDataTransferViewData; code holding the interface reaches this
      /// pane's identity through the explicit members at the end of the class.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ContextElementName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ConfigurableAiAssistantId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ContextElementDescription { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string AiAssistantName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string AiAssistantDescription { get; set;}
      
      /// <summary>
      /// The only ViewDataCollection in this namespace without a child view attribute, and its
      /// elements are typed as the base ViewData. DataContractSerializer reads derived element
      /// types only if it knows them, so each concrete item type placed here must be known to the
      /// serializer.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AiAssistantItems { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      /// <summary>
      /// AssistantId, ThreadId and ResponseId are plain strings, separate from the EntityId
      /// ConfigurableAiAssistantId; the class does not relate them to one another.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string AssistantId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ThreadId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string UserPrompt { get; set; }

      [System.Runtime.Serialization.DataMember()]
      public string TargetElementStereoTypeHierarchy { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ResponseId { get; set;}

      #region IAiAssistantDataTransferViewData Members
      /// <summary>
      /// The explicit implementation keeps this member off the class's public surface and returns
      /// the inherited base value, so interface and class callers see the same identity. It has no
      /// DataMember, so it adds nothing to the serialized form.
      /// </summary>
      EntityId IAiAssistantDataTransferViewData.EntityId
      {
        get { return base.EntityId; }
      }

      /// <summary>
      /// The same pattern for ViewDataId. An explicit implementation must match the interface
      /// exactly, so with only a getter here the interface is read-only and the identity cannot be
      /// changed through it.
      /// </summary>
      ViewDataId IAiAssistantDataTransferViewData.ViewDataId
      {
        get { return base.ViewDataId; }
      }
      #endregion

    }


    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData","AdditionalChildren")]
    public partial class ConfigurableAiAssistantViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The class-level ViewDataExtensionAttribute names its target type and member as strings, so
      /// a rename of either is not caught by the compiler. Name, StereoTypeName, StereoTypeId and
      /// StereoTypeHierarchy match ConfigurableAiAssistantCommandViewData by name and type.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeHierarchy { get; set;}
    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because there are currently no change events for this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class AvailableExtensionSchemaViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The schema's only own member is its name; its identity comes from the inherited ViewData
      /// members.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

    }


    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class AvailableAiAssistantViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Most of these members have same-named, same-typed counterparts on
      /// ConfigurableAiAssistantDialogData; TargetElementStereoTypeHierarchy has none there.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ConfigurableAiAssistantTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ContextEntityOrWrapperTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string ContextElementStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetEntityOrWrapperTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId TargetElementStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetElementStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetElementStereoTypeHierarchy { get; set;}

      /// <summary>
      /// Set independently of AvailableRelationshipTypes; the class does not derive it from whether
      /// that collection is null or empty.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public bool SupportsRelationships { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableAiAssistantRelationshipTypeViewData> AvailableRelationshipTypes { get; set;}

      
      /// <summary>
      /// DataMemberAttribute is the same attribute as DataMember, written with its full class name.
      /// These editability and overwrite flags default to false when unset.
      /// </summary>
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool InstructionIsEditable { get; set; }

      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool ChainOfThoughtIsEditable { get; set; }
      
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool BaseInstructionIsOverwritten { get; set; }
      
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool BaseChainOfThoughtIsOverwritten { get; set; }
      
      [System.Runtime.Serialization.DataMemberAttribute()]
      public string TargetElementHierarchicalSuperStereoTypeId { get; set; }
      
      /// <summary>
      /// The three Selectable flags are independent bools and default to false.
      /// </summary>
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool IsContextElementDescriptionPropertySelectable { get; set; }
      
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool IsTargetElementDescriptionPropertySelectable { get; set; }
      
      [System.Runtime.Serialization.DataMemberAttribute()]
      public bool IsResponseSchemaSelectable { get; set; }
    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because there are currently no change events for this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class AvailableAiAssistantsAndExtensionSchemasViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Offers the same choice lists as the dialog with matching element types:
      /// AvailableDescriptionProperties uses the element type of the dialog's two property lists,
      /// and the owner and artifact parent lists match the dialog's AvailableOwnerProperties and
      /// AvailableTargetElementArtifactParentTypes.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableAiAssistantViewData> AvailableAiAssistants { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableExtensionSchemaViewData> AvailableExtensionSchemas { get; set;}

      /// <summary>
      /// The short DataMember resolves to the same attribute through the
      /// System.Runtime.Serialization using directive, so this member serializes like the rest.
      /// </summary>
      [DataMember()]
      public string ContextEntityOrWrapperTypeFullName { get; set; }
      
      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailablePropertyViewData> AvailableDescriptionProperties { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.AvailableOwnerPropertyViewData> AvailableOwnerProperties { get; set;}

      [System.Runtime.Serialization.DataMember()]
      [ViewDataChildViewCollection()]
      public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<CognitiveServicesViewDatas.ArtifactParentTypeData> AvailableArtifactParentTypes { get; set;}
    }


    /// <remarks>
    /// AdditionalTrigger doesn't exist because there are currently no change events for this view data.
    /// </remarks>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class AvailableAiAssistantRelationshipTypeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Only the relationship has its own EntityId; source and target are given as full names plus
      /// hierarchy strings. These names read EntityTypeOrWrapper, not EntityOrWrapperType as
      /// elsewhere, and must be matched as written.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string RelationshipEntityOrWrapperTypeFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId RelationshipStereoTypeId { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string RelationshipStereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string RelationshipStereoTypeHierarchy { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string SourceEntityTypeOrWrapperFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string SourceEntityTypeOrWrapperStereoTypeHierarchy { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetEntityTypeOrWrapperFullName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string TargetEntityTypeOrWrapperStereoTypeHierarchy { get; set;}
    }


    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    public partial class ConfigurableAiAssistantContextTypeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// Mirrors the context members of AvailableAiAssistantViewData and adds Name and
      /// ContextElementStereoTypeHierarchy. The short EntityId here is the same type as the fully
      /// qualified one elsewhere, resolved through the using directive.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string ContextEntityOrWrapperTypeFullName { get; set; }

      [System.Runtime.Serialization.DataMember()]
      public string ContextElementStereoTypeName { get; set; }

      [System.Runtime.Serialization.DataMember()]
      public EntityId ContextElementStereoTypeId { get; set; }

      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set; }

      [System.Runtime.Serialization.DataMember()]
      public string ContextElementStereoTypeHierarchy { get; set; }
    }


    /// <summary>
    /// The Properties EntityId, Name, StereoTypeName, StereoTypeID, and StereoTypeHierarchy are required for the correct generation of additional children.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ConfigurableCommandsPaneData", "AdditionalChildren")]
    public partial class ConfigurableAiAssistantCommandViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
      /// <summary>
      /// The class-level attribute attaches this class by string to ConfigurableCommandsPaneData's
      /// AdditionalChildren, the same pattern as ConfigurableAiAssistantViewData; a rename there is
      /// not caught by the compiler.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string Name { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeName { get; set;}

      [System.Runtime.Serialization.DataMember()]
      public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set;}

      /// <summary>
      /// A single child carrying the context type; it is null until assigned, so consumers must
      /// check it before reading its context names.
      /// </summary>
      [DataMember()]
      [ViewDataChildView()]
      public CognitiveServicesViewDatas.ConfigurableAiAssistantContextTypeViewData ConfigurableAiAssistant { get; set; }
      
      /// <summary>
      /// A string like StereoTypeName, with nothing in the class tying it to StereoTypeId.
      /// </summary>
      [System.Runtime.Serialization.DataMember()]
      public string StereoTypeHierarchy { get; set;}
    }
}
