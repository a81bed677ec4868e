/*
 * Base class for AI assistants. It takes a context entity and builds an instruction and an ordered
 * list of prompts from built-in, configured and user text. It sends them, with the context
 * serialized as JSON, to a remote assistant service and hands the JSON reply to subclasses.
 * InitializeAiAssistant must run first: it stores the session and the ConfigurableAiAssistant
 * configuration and reads the service settings, and the interface entry points throw while either
 * is null. The explicit interface methods cast the untyped entity to TContextEntityType, directly
 * or through IElement, and delegate to abstract typed overloads. Conversation ids are persisted
 * per context element, assistant configuration and database user, and are also kept in instance
 * properties, so an instance carries state between calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using log4net;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.AiAssistant;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants
{
	/// <summary>
	/// Generic parameters: TContextEntityType is the entity type accepted as context.
	/// TTargetEntityType is only exposed here through TargetEntityTypeFullName.
	/// TGeneratedElementViewData must be a class with a parameterless constructor.
	/// </summary>
	public abstract class AiAssistantBase<TContextEntityType, TTargetEntityType, TGeneratedElementViewData> : IAiAssistant where TContextEntityType : class where TTargetEntityType : class where TGeneratedElementViewData : class, new()
	{
        /// <summary>
        /// The logger is keyed to IAiAssistant, not to the concrete type, so every subclass writes
        /// under the same logger name.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(IAiAssistant));
        /// <summary>
        /// Filled by SimilarityService.CheckServiceSettings during InitializeAiAssistant and used
        /// as the base address for every AiAssistantApi created here.
        /// </summary>
        private string _cognitiveServicesUrl;
        /// <summary>
        /// True only when both settings checks in InitializeAiAssistant succeed.
        /// ProcessChainOfThought and TryGetLastMessage refuse to call the service while it is
        /// false, and IsThreadIdStillValid returns false.
        /// </summary>
        private bool _isAiAssistantApiEnabled = false;
        /// <summary>
        /// This and the next three fields are filled from the global setting group. They stay null
        /// if the first settings check fails, because the &amp;&amp; in InitializeAiAssistant then
        /// skips the lookup.
        /// </summary>
        private string _aiAssistantApiEndpointUrl;
        private string _aiAssistantApiKey;
        private string _aiAssistantApiVersion;
        private string _aiAssistantApiDeploymentModel;
        private RiaSession _session;
        private ConfigurableAiAssistant _configurableAiAssistant;
        /// <summary>
        /// Static fields of a generic class exist once per closed generic type, so the app setting
        /// is read once for each concrete assistant type and not re-read later.
        /// </summary>
        private static readonly bool _useOpenAIResponseAPI = GetUseOpenAIResponseAPI();

		public abstract IEnumerable<Type> SupportedRshipTypes { get; }

		/// <summary>
		/// Null until InitializeAiAssistant runs. Most members below use it without a null check.
		/// </summary>
		public RiaSession Session
		{
			get
			{
				return _session;
			}
		}

        public ConfigurableAiAssistant ConfigurableAiAssistant
        {
            get
            {
                return _configurableAiAssistant;
            }
        }

		/// <summary>
		/// Uses the runtime type, so it yields the concrete subclass name, not the name of this
		/// base class.
		/// </summary>
		public string FullName
		{
			get
			{
				return this.GetType().FullName;
			}
		}

		/// <summary>
		/// AssistantId, ThreadId and ResponseId hold the latest ids. The explicit ProcessPrompts,
		/// ProcessChainOfThought and IsThreadIdStillValid overwrite them.
		/// </summary>
		public string AssistantId { get; set; }

		public string ThreadId { get; set; }

		public string ResponseId { get; set; }

        public string ContextEntityTypeFullName
        {
            get
            {
                return typeof(TContextEntityType).FullName;
            }
        }

        public string TargetEntityTypeFullName
        {
            get
            {
                return typeof(TTargetEntityType).FullName;
            }
        }

        public virtual bool SupportsOwnedElementSubsets
        {
            get { return false; }
        }

        public string Name
        {
            get
            {
                return _configurableAiAssistant?.Name;
            }
        }

        public string Description
        {
            get
            {
                return _configurableAiAssistant?.Description;
            }
        }

        /// <summary>
        /// Resolution order: the configured GenerationTargetLanguage first, then the project's
        /// regional culture, then "de-DE". For example, "en" becomes "en-US"; an empty setting with
        /// a project culture of "fr-FR" gives "fr-FR"; with no project it gives "de-DE".
        /// </summary>
        public string Language
        {
            get
            {
                var language = _configurableAiAssistant?.GenerationTargetLanguage;

                if (string.IsNullOrEmpty(language))
                {
                    // The final ?? also covers a missing configuration, because each ?. step in
                    // the chain yields null.
                    language = _configurableAiAssistant?.GetProject(_session)?.GeographicalRegion?.Culture ?? "de-DE";
                }

                // Only the bare codes DE and EN, in any letter case, are expanded. Any other
                // value, such as "fr" or "de-AT", is returned unchanged.
                if (language.Equals("DE", StringComparison.InvariantCultureIgnoreCase))
                {
                    language = "de-DE";
                }
                else if (language.Equals("EN", StringComparison.InvariantCultureIgnoreCase))
                {
                    language = "en-US";
                }

                return language;
            }
        }

		public string ContextEntityOrWrapperTypeFullName
		{
			get
			{
				return _configurableAiAssistant?.ContextEntityOrWrapperTypeFullName;
			}
		}

		public IStereoType ContextElementStereoType
		{
			get
			{
				return _configurableAiAssistant?.ContextElementStereoType;
			}
		}
		public string TargetEntityOrWrapperTypeFullName
		{
			get
			{
				return _configurableAiAssistant?.TargetEntityOrWrapperTypeFullName;
			}
		}

		public IStereoType TargetElementStereoType
		{
			get
			{
				return _configurableAiAssistant?.TargetElementStereoType;
			}
		}

		public string RShipEntityOrWrapperTypeFullName
		{
			get
			{
				return _configurableAiAssistant?.RShipEntityOrWrapperTypeFullName;
			}
		}

		public IStereoType TargetRshipStereoType
		{
			get
			{
				return _configurableAiAssistant?.TargetRshipStereoType;
			}
		}

		public IState InitialStateForTargetElements
		{
			get
			{
				return _configurableAiAssistant?.InitialStateForTargetElements;
			}
		}

		public IElement AiAssistantStorageLocation
		{
			get
			{
				return _configurableAiAssistant?.AiAssistantStorageLocation;
			}
		}

		public bool AiAssistantStorageLocationCanBeChanged
		{
			get
			{
				return _configurableAiAssistant?.AiAssistantStorageLocationCanBeChanged ?? false;
			}
		}

        /// <summary>
        /// Only an exact "de-DE" match, ignoring case, selects the German text. Every other
        /// language, including "de-AT", gets the English text with that language name inserted.
        /// BuildChainOfThought appends this text to every instruction it builds.
        /// </summary>
        public virtual string AppendedInstruction
        {
            get
            {
                if (Language.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "Gib die Ergebnisse in der Sprache \"" + Language +
                        "\" aus. Gib alle Ergebnisse in validem JSON aus. Generiere die IDs (bzw. GeneratedAiAssistantId) immer als eindeutige GUID im Format" +
                        " \"xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx\" (32 hexadezimale Zeichen, in 5 Blöcken durch Bindestriche getrennt). ";
                }
                return "Output the results in the language \"" + Language +
                    "\". Output all results in valid JSON format. Always generate the IDs (or GeneratedAiAssistantId) as a unique GUID in the format" +
                    " \"xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx\" (32 hexadecimal characters, in 5 blocks separated by hyphens). ";
            }
        }

        public string ConfiguredInstruction
        {
            get
            {
                return _configurableAiAssistant?.ConfiguredInstruction;
            }
        }

        /// <summary>
        /// Each enumeration runs the Select again and so creates new AiAssistantPrompt wrappers.
        /// Changes made to one enumeration's objects are not seen in the next. Without a
        /// configuration it returns an empty ordered sequence, so callers can use Any() without a
        /// null check.
        /// </summary>
        public IOrderedEnumerable<AiAssistantPrompt> ConfiguredChainOfThought
        {
            get
            {
                if (_configurableAiAssistant == null)
                {
                    return Enumerable.Empty<AiAssistantPrompt>().OrderBy(prompt => prompt.Position);
                }
                return _configurableAiAssistant.ConfiguredChainOfThought.Select(configurableAiAssistantPrompt => new AiAssistantPrompt(configurableAiAssistantPrompt)).OrderBy(prompt => prompt.Position);
            }
        }

        /// <summary>
        /// Subclass-supplied default prompts. BuildChainOfThought enumerates it several times and
        /// either merges it with the configured prompts or replaces it.
        /// </summary>
        public abstract IOrderedEnumerable<AiAssistantPrompt> BaseChainOfThought { get; }

        public virtual bool IsContextElementDescriptionPropertySelectable
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsTargetElementDescriptionPropertySelectable
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsResponseSchemaSelectable
        {
            get
            {
                return false;
            }
        }

		/// <summary>
		/// This flag and the next four control how BuildChainOfThought combines the base and
		/// configured instruction and prompts.
		/// </summary>
		public abstract string BaseInstruction { get; }

		public abstract bool InstructionIsEditable { get; }

		public abstract bool BaseInstructionIsOverwritten { get; }

		public abstract bool ChainOfThoughtIsEditable { get; }

		public abstract bool BaseChainOfThoughtIsOverwritten { get; }

        public bool CanUserPromptsBeAppended
        {
            get
            {
                return _configurableAiAssistant?.CanUserPromptsBeAppended ?? false;
            }
        }

        /// <summary>
        /// Unlike the other pass-through properties, this one dereferences the configuration
        /// directly, so it needs InitializeAiAssistant with a non-null configuration.
        /// </summary>
        public ExtensionSchema RequestContextSchema
        {
            get
            {
                return _configurableAiAssistant.RequestContextSchema;
            }
        }

        public AiAssistantBase() {}

        /// <summary>
        /// Must be called before any request method. The assignment order matters:
        /// CheckServiceSettings reads the Session property, which is set just above.
        /// </summary>
        public void InitializeAiAssistant(RiaSession session, ConfigurableAiAssistant configurableAiAssistant)
        {
            _session = session;
            _configurableAiAssistant = configurableAiAssistant;

			_isAiAssistantApiEnabled = SimilarityService.CheckServiceSettings(Session, out _cognitiveServicesUrl);

            // The && short-circuits, so the assistant-specific settings are only read when the
            // general cognitive services settings are present.
            _isAiAssistantApiEnabled = _isAiAssistantApiEnabled && GetAiAssistantServiceSettings(Session, out _aiAssistantApiEndpointUrl, out _aiAssistantApiKey, out _aiAssistantApiDeploymentModel, out _aiAssistantApiVersion);
        }

		/// <summary>
		/// Each out value is set to an empty string first so all are assigned on every path. It
		/// returns false at the first missing required value, in the order endpoint, key,
		/// deployment model. The version is read last and is not required, so an empty version
		/// still returns true.
		/// </summary>
		public static bool GetAiAssistantServiceSettings(RiaSession session, out string aiAssistantApiEndpointUrl, out string aiAssistantApiKey, out string aiAssistantApiDeploymentModel, out string aiAssistantApiVersion)
		{
			aiAssistantApiEndpointUrl = string.Empty;
			aiAssistantApiKey = string.Empty;
			aiAssistantApiDeploymentModel = string.Empty;
			aiAssistantApiVersion = string.Empty;

			if (session == null)
			{
				return false;
			}

			// Loads every GlobalSettingGroup row and filters by name in memory. The first group
			// with that name wins.
			var configurationSettingGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "ConfigurableAiAssistantSettingsGroup");

			if (configurationSettingGroup == null)
			{
				return false;
			}

            aiAssistantApiEndpointUrl = SettingsServices.GetStringSettingValue(configurationSettingGroup, "AiAssistantApiEndpointUrl");

			if (string.IsNullOrEmpty(aiAssistantApiEndpointUrl))
			{
				return false;
			}

			aiAssistantApiKey = SettingsServices.GetStringSettingValue(configurationSettingGroup, "AiAssistantApiKey");

			if (string.IsNullOrEmpty(aiAssistantApiKey))
			{
				return false;
			}

            aiAssistantApiDeploymentModel = SettingsServices.GetStringSettingValue(configurationSettingGroup, "AiAssistantApiDeploymentModel");

			if (string.IsNullOrEmpty(aiAssistantApiDeploymentModel))
			{
				return false;
			}

            aiAssistantApiVersion = SettingsServices.GetStringSettingValue(configurationSettingGroup, "AiAssistantApiVersion");

			return true;
		}

        /// <summary>
        /// Default JSON Schema (draft-07) for the reply: an object whose required "elements" array
        /// holds objects with required id, name and description strings. Subclasses may override
        /// it. ProcessChainOfThought compacts it with TryMinimizeJson before sending.
        /// </summary>
        public virtual string GetResponseSchema()
        {
			return @"
		        {
					""$schema"": ""http://json-schema.org/draft-07/schema#"",
					""type"": ""object"",
					""properties"": {
						""elements"": {
							""type"": ""array"",
							""items"": {
								""type"": ""object"",
								""properties"": {
									""id"": {""type"": ""string""},
									""name"": {""type"": ""string""},
									""description"": {""type"": ""string""}						
								},
								""required"": [""id"", ""name"", ""description""]
							}
						}
					},
					""required"": [""elements""]
				}
		    ";
        }

        /// <summary>
        /// Keys include the braces and "$" so that ReplaceVariables matches them as literal tokens.
        /// Project variables are added only when a configuration and its project exist. User groups
        /// are joined with ", ", so groups A and B give "A, B". Overrides that extend this
        /// dictionary must not reuse these keys, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public virtual Dictionary<string, string> GetVariables()
        {
            var variables = new Dictionary<string, string>();

            if (_configurableAiAssistant != null)
            {
                var project = _configurableAiAssistant.GetProject(_session);
                if (project != null)
                {
                    variables.Add("{$project.Name}", project.Name);
                    variables.Add("{$project.Description}", project.NoteAsPlainText);
                }
            }

            var projectUser = Session.GetProjectUserOrDefault();
            if (projectUser != null)
            {
                variables.Add("{$user.Groups}", string.Join(", ", projectUser.MemberOfGroup.Select(m => m.ProjectGroup.Name)));
            }

            return variables;
        }

        /// <summary>
        /// Accepts a stereotype when its mapped type is assignable to TContextEntityType. It also
        /// accepts domain entity wrappers when TContextEntityType can hold an IElement. For
        /// example, with TContextEntityType set to IElement, any wrapper type passes. A stereotype
        /// with no mapped type is rejected.
        /// </summary>
        public virtual bool IsValid(IStereoType stereoType)
		{
			var type = stereoType.GetObjectifTypeType();
				if (type == null)
				{
					return false;
				}

				if (typeof(TContextEntityType).IsAssignableFrom(type))
				{
					return true;
				}

				if (typeof(IDomainEntityWrapper).IsAssignableFrom(type) && typeof(TContextEntityType).IsAssignableFrom(typeof(IElement)))
				{
					return true;
				}

				return false;
		}

        /// <summary>
        /// Validates initialization and the context entity, fills the pane from the configuration,
        /// adds the stored thread and response ids if a mapping exists, and then lets the subclass
        /// complete the pane.
        /// </summary>
        AiAssistantPaneViewData IAiAssistant.QueryAiAssistantPaneViewData(object contextEntity)
		{
            if (_session == null)
            {
                throw new Exception("AiAssistant not initialized. Session must not be null.");
            }

            if (_configurableAiAssistant == null)
            {
                throw new Exception("AiAssistant not initialized. Configuration must not be null");
            }

            // The result of the cast is ignored. contextElement stays null when the entity is not
            // an element, and the fallback cast below then yields null.
            contextEntity.TryCastToIElement(out IElement contextElement);

            var sourceEntityAsEntityType = contextEntity as TContextEntityType ?? contextElement as TContextEntityType;
            // A context that fits neither cast is reported as a multi-user version conflict, not
            // as a type error, so callers handle it like a stale entity.
            if (sourceEntityAsEntityType == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            var aiAssistantPaneViewData = new AiAssistantPaneViewData();

            aiAssistantPaneViewData.EntityId = Session.GetEntityId(contextEntity);
			aiAssistantPaneViewData.ConfigurableAiAssistantId = Session.GetEntityId(ConfigurableAiAssistant);
			aiAssistantPaneViewData.AiAssistantName = ConfigurableAiAssistant.Name;
			aiAssistantPaneViewData.Name = ConfigurableAiAssistant.Name;
            aiAssistantPaneViewData.AiAssistantDescription = ConfigurableAiAssistant.DescriptionAsPlainText;
			aiAssistantPaneViewData.AssistantId = ConfigurableAiAssistant.ApiAssistantId;

            // Dereferences TargetElementStereoType directly, so a configuration without a target
            // stereotype fails here.
            aiAssistantPaneViewData.TargetElementStereoTypeHierarchy = ConfigurableAiAssistant.TargetElementStereoType.GetStereoTypeHierarchy(_session);

			// No mapping exists when contextElement is null or no database user is found. The pane
			// then carries no thread or response id.
			if (TryGetAiAssistantThreadIdMapping(contextElement, out var mapping))
			{
				aiAssistantPaneViewData.ThreadId = mapping.ApiAssistantThreadId;
				aiAssistantPaneViewData.ResponseId = mapping.LastResponseId;
			}

			InitializeAiAssistantPaneViewData(sourceEntityAsEntityType, aiAssistantPaneViewData);

            return aiAssistantPaneViewData;
		}

		public abstract void InitializeAiAssistantPaneViewData(TContextEntityType contextEntity, AiAssistantPaneViewData aiAssistantPaneViewData);

        /// <summary>
        /// Instruction cases: with an editable, non-empty configured instruction, it is either
        /// configured + appended (base overwritten) or base + configured + appended. Otherwise it
        /// is base + appended. The parts are joined with Environment.NewLine.
        /// </summary>
        public virtual ChainOfThought BuildChainOfThought(TContextEntityType contextEntity, AiAssistantPaneViewData aiAssistantPaneViewData)
        {
            var chainOfThought = new ChainOfThought();

            chainOfThought.ContextAsJSON = GetContextAsJSON(contextEntity);

            if (InstructionIsEditable && !string.IsNullOrEmpty(ConfiguredInstruction))
            {
                if (BaseInstructionIsOverwritten)
                {
                    chainOfThought.Instruction = ConfiguredInstruction + Environment.NewLine + AppendedInstruction;
                }
                else
                {
                    chainOfThought.Instruction = BaseInstruction + Environment.NewLine + ConfiguredInstruction + Environment.NewLine + AppendedInstruction;
                }
            }
            else
            {
                chainOfThought.Instruction = BaseInstruction + Environment.NewLine + AppendedInstruction;
            }

            var mergedChainOfThoughtPrompts = new List<AiAssistantPrompt>();
            long maxPosition = 0;

            // Configured prompts only count if at least one has non-empty text. An all-empty
            // configured chain falls back to the base prompts.
            if (ChainOfThoughtIsEditable && ConfiguredChainOfThought.Any(p => !string.IsNullOrEmpty(p.Prompt)))
            {
                if (BaseChainOfThoughtIsOverwritten)
                {
                    mergedChainOfThoughtPrompts.AddRange(ConfiguredChainOfThought);
                }
                else
                {
                    // In merge mode the configured prompts are shifted past the highest base
                    // position. For example, base positions 1, 2, 3 and configured 1, 2 give
                    // maxPosition 3 + 1 = 4, so the configured prompts become 5 and 6. With an
                    // empty base chain the shift is 1.
                    mergedChainOfThoughtPrompts.AddRange(BaseChainOfThought);
                    if (BaseChainOfThought.Any())
                    {
                        maxPosition = BaseChainOfThought.Max(p => p.Position);
                    }
                    maxPosition++;
                    // Materializing is required: the shifted Position values live on these list
                    // objects. Enumerating ConfiguredChainOfThought again would create new,
                    // unshifted wrappers.
                    var adjustedConfiguredChainOfThought = ConfiguredChainOfThought.ToList();
                    adjustedConfiguredChainOfThought.ForEach(prompt => prompt.Position += maxPosition);
                    mergedChainOfThoughtPrompts.AddRange(adjustedConfiguredChainOfThought);
                }
            }
            else
            {
                mergedChainOfThoughtPrompts.AddRange(BaseChainOfThought);
            }

            // A user prompt is always placed last. With merged positions up to 6 it gets 7; with
            // no prompts at all it gets 1.
            if (!string.IsNullOrEmpty(aiAssistantPaneViewData.UserPrompt))
            {
                if (mergedChainOfThoughtPrompts.Any())
                {
                    // Recomputed from the merged list because maxPosition is still 0 in the
                    // overwritten and base-only branches.
                    maxPosition = mergedChainOfThoughtPrompts.Max(p => p.Position);
                }
                mergedChainOfThoughtPrompts.Add(new AiAssistantPrompt() { Prompt = aiAssistantPaneViewData.UserPrompt, Position = ++maxPosition });
            }

            // Placeholders are replaced only after everything is composed, so tokens in base,
            // configured, appended and user text are all substituted.
            var variablesForReplacingPlaceholders = GetVariables();
            chainOfThought.Instruction = ReplaceVariables(chainOfThought.Instruction, variablesForReplacingPlaceholders);
            // Replacement writes into the prompt objects in the list, including whatever objects
            // BaseChainOfThought returned.
            mergedChainOfThoughtPrompts.ForEach(p => p.Prompt = ReplaceVariables(p.Prompt, variablesForReplacingPlaceholders));

            // OrderBy is a stable sort, so prompts with equal positions keep their list order.
            chainOfThought.AiAssistantPrompts = mergedChainOfThoughtPrompts.OrderBy(p => p.Position);
            chainOfThought.Variables = variablesForReplacingPlaceholders;

            return chainOfThought;
        }

        /// <summary>
        /// Returns the input unchanged when it is null or when there are no variables. Each key is
        /// regex-escaped so braces and "$" match literally, and matching ignores case, so
        /// "{$PROJECT.name}" matches "{$project.Name}".
        /// </summary>
        public virtual string ReplaceVariables(string input, Dictionary<string, string> variables)
        {
            if (input == null || variables == null || !variables.Any())
            {
                return input;
            }

            // A match evaluator inserts the value verbatim, so "$" in a value is not read as a
            // substitution pattern. A null value becomes empty. Keys are applied one after
            // another, so a value that contains another key may be replaced by a later pass.
            variables.ForEach(kvp => input = Regex.Replace(input, Regex.Escape(kvp.Key), m => kvp.Value ?? string.Empty, RegexOptions.IgnoreCase));

            return input;
        }

        public abstract AiAssistantPaneViewData ProcessPrompts(TContextEntityType contextEntity, AiAssistantPaneViewData assistantViewData);

        /// <summary>
        /// Every failure, including the initialization and argument checks, is rethrown as one
        /// message-keyed exception with the original as its inner exception. The context entity is
        /// checked before assistantViewData.
        /// </summary>
        ViewData IAiAssistant.ProcessPrompts(object sourceEntity, AiAssistantPaneViewData assistantViewData)
		{
            try
            {
                if (_session == null)
                {
                    throw new Exception("AiAssistant not initialized. Session must not be null.");
                }

                if (_configurableAiAssistant == null)
                {
                    throw new Exception("AiAssistant not initialized. Configuration must not be null");
                }

                sourceEntity.TryCastToIElement(out IElement contextElement);

                var sourceEntityAsEntityType = sourceEntity as TContextEntityType ?? contextElement as TContextEntityType;
                if (sourceEntityAsEntityType == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }

                if (assistantViewData == null)
                {
                    throw new ArgumentException("The assistantViewData must not be null.");
                }

                // Ids from the view data replace the instance ids only when non-empty, so an empty
                // field keeps the previously held id.
                if (!string.IsNullOrEmpty(assistantViewData.AssistantId))
                {
                    AssistantId = assistantViewData.AssistantId;
                }

                if (!string.IsNullOrEmpty(assistantViewData.ThreadId))
                {
                    ThreadId = assistantViewData.ThreadId;
                }

                if (!string.IsNullOrEmpty(assistantViewData.ResponseId))
                {
                    ResponseId = assistantViewData.ResponseId;
                }

                return ProcessPrompts(sourceEntityAsEntityType, assistantViewData);
            }
            catch (Exception e)
            {
                throw new Exception("_MESSAGE_|AiAssistantService_Request_Failed", e);
            }
        }

        public abstract ViewData ProcessResult(TContextEntityType contextEntity, IAiAssistantDataTransferViewData assistantViewData);

        /// <summary>
        /// Unlike ProcessPrompts, exceptions here are not wrapped, and the view data is checked
        /// before the entity cast.
        /// </summary>
        ViewData IAiAssistant.ProcessResult(object sourceEntity, IAiAssistantDataTransferViewData assistantViewData)
        {
            if (_session == null)
            {
                throw new Exception("AiAssistant not initialized. Session must not be null.");
            }

            if (_configurableAiAssistant == null)
            {
                throw new Exception("AiAssistant not initialized. Configuration must not be null");
            }

            if (assistantViewData == null)
            {
                throw new ArgumentNullException("assistantViewData");
            }

            sourceEntity.TryCastToIElement(out IElement contextElement);

            var contextEntity = sourceEntity as TContextEntityType ?? contextElement as TContextEntityType;
            if (contextEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            return ProcessResult(contextEntity, assistantViewData);
        }

        /// <summary>
        /// The configured request schema must target exactly ContextEntityTypeFullName, compared as
        /// plain strings. If the context is an element and the schema names a stereotype, the
        /// element's stereotype must be that stereotype or a sub-stereotype. Either mismatch
        /// throws.
        /// </summary>
        public virtual string GetContextAsJSON(TContextEntityType contextEntity)
        {
            var requestContextSchema = ConfigurableAiAssistant.RequestContextSchema;
            if (requestContextSchema.EntityOrWrapperType != ContextEntityTypeFullName)
            {
                throw new Exception("_MESSAGE_|AiAssistant_ConfiguredSchemaNotValid");
            }

            if (contextEntity.TryCastToIElement(out var iElement) && requestContextSchema.ContextStereoType != null &&
                !iElement.StereoType.IsStereotypeOrSubStereotypeOf(requestContextSchema.ContextStereoType))
            {
                throw new Exception("_MESSAGE_|AiAssistant_ConfiguredSchemaNotValid");
            }

            return ExtensionService.QueryByJsonSchema(Session, contextEntity, requestContextSchema, true);
        }

        /// <summary>
        /// This overload takes a raw schema string and skips the type and stereotype checks of the
        /// other overload.
        /// </summary>
        public virtual string GetContextAsJSON(TContextEntityType contextEntity, string requestContextSchema)
        {
            return ExtensionService.QueryByJsonSchema(Session, contextEntity, requestContextSchema, true);
        }

        /// <summary>
        /// Sends the composed chain to the service and returns the reply as indented JSON. On
        /// success it updates the instance ids, persists a changed service assistant id and upserts
        /// the thread mapping. Any exception is logged and rethrown with `throw;`, which keeps its
        /// original stack trace.
        /// </summary>
        public virtual string ProcessChainOfThought(IElement contextElement, ChainOfThought chainOfThought)
        {
			try
			{
                var sw = Stopwatch.StartNew();

                if (!_isAiAssistantApiEnabled)
				{
					throw new Exception("_MESSAGE_|AiAssistantService_Service_Not_Configured");
				}

				var aiAssistantRequestContent = new AiAssistantRequestContent()
				{
					AssistantName = Name,
					Endpoint = _aiAssistantApiEndpointUrl,
					ApiKey = _aiAssistantApiKey,
					ApiVersion = _aiAssistantApiVersion,
					DeploymentModel = _aiAssistantApiDeploymentModel,
					Instruction = chainOfThought.Instruction,
					AssistantId = _configurableAiAssistant.ApiAssistantId,
					Context = chainOfThought.ContextAsJSON,
					ResponseFormat = TryMinimizeJson(GetResponseSchema()),
					ChainOfThoughts = chainOfThought.AiAssistantPrompts.Select(p => p.Prompt),
				};

                _logger.Info($"aiAssistantRequestContent.Instruction: \n{aiAssistantRequestContent.Instruction}");
                _logger.Info($"aiAssistantRequestContent.ChainOfThoughts: \n{aiAssistantRequestContent.ChainOfThoughts}");
                _logger.Info($"aiAssistantRequestContent.ResponseFormat: \n{aiAssistantRequestContent.ResponseFormat}");

                // A stored mapping continues the existing conversation by sending its thread id
                // and last response id. Without a mapping the service starts fresh.
                if (TryGetAiAssistantThreadIdMapping(contextElement, out var mapping))
                {
                    aiAssistantRequestContent.ThreadId = mapping.ApiAssistantThreadId;
                    aiAssistantRequestContent.PreviousResponseId = mapping.LastResponseId;
                }

                // contextElement is dereferenced here, so callers must pass a non-null element.
                _logger.Info($"ProcessChainOfThought: {contextElement.Name} ({contextElement.StereoType.Name}, {contextElement.Uuid}): {aiAssistantRequestContent}");
                var service = new AiAssistantApi(_cognitiveServicesUrl);

                AiAssistantResponse aiAssistantResponse;
                // The static app setting chooses between the response-based call and the
                // chain-of-thought call. Both return an AiAssistantResponse.
                if (_useOpenAIResponseAPI)
                {
                    aiAssistantResponse = service.AiAssistant.GetResponse(aiAssistantRequestContent);
                }
                else
                {
                    aiAssistantResponse = service.AiAssistant.ProcessChainOfThoughts(aiAssistantRequestContent);
                }
                if (aiAssistantResponse == null)
				{
					throw new Exception("_MESSAGE_|AiAssistantService_ProcessPrompts_Failed");
				}

                // The instance ids are overwritten with whatever the response carries, even null
                // values.
                AssistantId = aiAssistantResponse.AssistantId;
				ThreadId = aiAssistantResponse.ThreadId;
				ResponseId = aiAssistantResponse.ResponseId;

				// Persisting the id returned by the service lets later requests send it as
				// AssistantId instead of the previously stored one.
				if (AssistantId != _configurableAiAssistant.ApiAssistantId)
				{
					_configurableAiAssistant.ApiAssistantId = AssistantId;
					Session.SaveOrUpdate(_configurableAiAssistant);
				}

				// Storage is skipped when both the thread id and the response id are empty.
				StoreThreadInfoForContextElement(contextElement, ThreadId, ResponseId);

                var response = JsonConvert.SerializeObject(aiAssistantResponse.ResponseAsJSON, Formatting.Indented);

                sw.Stop();

                _logger.Info($"ProcessChainOfThought done: {sw.Elapsed.TotalMilliseconds:N2} ms");
                _logger.Debug($"ProcessChainOfThought result: {Environment.NewLine}{response}");

                return response;
			}
			catch (Exception e)
			{
				_logger.Error(e.Message, e);
				throw;
			}
		}

        /// <summary>
        /// Builds the same request as ProcessChainOfThought but requires an existing thread
        /// mapping. It also leaves the instance ids and the stored mapping untouched. Every
        /// exception, including a disabled service or a missing mapping, is logged and turned into
        /// false with an empty response.
        /// </summary>
        public virtual bool TryGetLastMessage(IElement contextElement, ChainOfThought chainOfThought, out string response)
        {
            try
            {
                var sw = Stopwatch.StartNew();

                if (!_isAiAssistantApiEnabled)
                {
                    throw new Exception("_MESSAGE_|AiAssistantService_Service_Not_Configured");
                }

                var aiAssistantRequestContent = new AiAssistantRequestContent()
                {
                    AssistantName = Name,
                    Endpoint = _aiAssistantApiEndpointUrl,
                    ApiKey = _aiAssistantApiKey,
                    ApiVersion = _aiAssistantApiVersion,
                    DeploymentModel = _aiAssistantApiDeploymentModel,
                    Instruction = chainOfThought.Instruction,
                    AssistantId = _configurableAiAssistant.ApiAssistantId,
                    Context = chainOfThought.ContextAsJSON,
                    ResponseFormat = TryMinimizeJson(GetResponseSchema()),
                    ChainOfThoughts = chainOfThought.AiAssistantPrompts.Select(p => p.Prompt),
                };

                if (!TryGetAiAssistantThreadIdMapping(contextElement, out var mapping))
                {
                    throw new Exception("_MESSAGE_|AiAssistantService_ProcessPrompts_Failed");
                }

                aiAssistantRequestContent.ThreadId = mapping.ApiAssistantThreadId;
                aiAssistantRequestContent.PreviousResponseId = mapping.LastResponseId;

                _logger.Info($"GetLastMessage: {contextElement.Name} ({contextElement.StereoType.Name}, {contextElement.Uuid}): {aiAssistantRequestContent}");
                var service = new AiAssistantApi(_cognitiveServicesUrl);

                var aiAssistantResponse = service.AiAssistant.GetLastMessage(aiAssistantRequestContent);
                if (aiAssistantResponse == null)
                {
                    throw new Exception("_MESSAGE_|AiAssistantService_ProcessPrompts_Failed");
                }

                response = JsonConvert.SerializeObject(aiAssistantResponse.ResponseAsJSON, Formatting.Indented);

                sw.Stop();

                _logger.Info($"GetLastMessage done: {sw.Elapsed.TotalMilliseconds:N2} ms");
                _logger.Debug($"GetLastMessage result: {Environment.NewLine}{response}");

                return !string.IsNullOrEmpty(response);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                response = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// A mapping is keyed by the triple of context element UUID, configuration id and database
        /// user id, and the first match is taken. It returns false without querying when any of the
        /// three is missing.
        /// </summary>
        public bool TryGetAiAssistantThreadIdMapping(IElement contextElement, out AiAssistantThreadIdMapping aiAssistantThreadIdMapping)
		{
			aiAssistantThreadIdMapping = null;

            // The user is fetched before the null checks, so Session must already be set.
            var dbUser = Session.GetDatabaseUserOrDefault();
            if (contextElement == null || _configurableAiAssistant == null || dbUser == null)
			{
				return false;
			}

            aiAssistantThreadIdMapping = Session.GetNHibernateSession().QueryOver<AiAssistantThreadIdMapping>()
                        .Where(mapping => mapping.ContextElementUuid == contextElement.Uuid)
                        .And(mapping => mapping.AiAssistantId == _configurableAiAssistant.Id)
                        .And(mapping => mapping.DatabaseUserId == dbUser.Id)
                        .List().FirstOrDefault();

            return aiAssistantThreadIdMapping != null;
		}

        /// <summary>
        /// Upserts the mapping for the same key triple and stamps the access time in UTC. Only one
        /// id needs to be non-empty. The other is stored as given, so a call with a response id but
        /// no thread id overwrites the stored thread id.
        /// </summary>
        public void StoreThreadInfoForContextElement(IElement contextElement, string threadId, string responseId)
		{
            var dbUser = Session.GetDatabaseUserOrDefault();
            if (contextElement == null || (string.IsNullOrEmpty(threadId) && string.IsNullOrEmpty(responseId)) || _configurableAiAssistant == null || dbUser == null)
			{
				return;
			}

			var aiAssistantThreadIdMapping = Session.GetNHibernateSession().QueryOver<AiAssistantThreadIdMapping>()
                        .Where(mapping => mapping.ContextElementUuid == contextElement.Uuid)
                        .And(mapping => mapping.AiAssistantId == _configurableAiAssistant.Id)
                        .And(mapping => mapping.DatabaseUserId == dbUser.Id)
                        .List().FirstOrDefault();

			if (aiAssistantThreadIdMapping != null)
			{
                aiAssistantThreadIdMapping.ApiAssistantThreadId = threadId;
                aiAssistantThreadIdMapping.LastResponseId = responseId;
                aiAssistantThreadIdMapping.LastThreadAccessDateTime = DateTime.UtcNow;
				Session.SaveOrUpdate(aiAssistantThreadIdMapping);

				return;
			}

			aiAssistantThreadIdMapping = new AiAssistantThreadIdMapping()
			{
				ContextElementUuid = contextElement.Uuid,
				AiAssistantId = _configurableAiAssistant.Id,
				DatabaseUserId = dbUser.Id,
				ApiAssistantThreadId = threadId,
                LastResponseId = responseId,
                LastThreadAccessDateTime = DateTime.UtcNow
			};
			Session.SaveOrUpdate(aiAssistantThreadIdMapping);
		}

		/// <summary>
		/// Returns true when RetrieveThread completes without throwing. Any exception gives false,
		/// including a null response, whose dereference throws inside the try. A disabled service
		/// also gives false. As a side effect, the instance ids are replaced with the values from
		/// the retrieved thread.
		/// </summary>
		public bool IsThreadIdStillValid(string threadId)
		{
			try
			{
				var sw = Stopwatch.StartNew();

				if (!_isAiAssistantApiEnabled)
				{
					return false;
				}

				var aiAssistantRequestContent = new AiAssistantRequestContent()
				{
					AssistantName = Name,
					Endpoint = _aiAssistantApiEndpointUrl,
					ApiKey = _aiAssistantApiKey,
					ApiVersion = _aiAssistantApiVersion,
					DeploymentModel = _aiAssistantApiDeploymentModel,
					AssistantId = _configurableAiAssistant.ApiAssistantId,
					ThreadId = threadId
				};

				var service = new AiAssistantApi(_cognitiveServicesUrl);

				var aiAssistantResponse = service.AiAssistant.RetrieveThread(aiAssistantRequestContent);

				AssistantId = aiAssistantResponse.AssistantId;
				ThreadId = aiAssistantResponse.ThreadId;
				ResponseId = aiAssistantResponse.ResponseId;

                var response = JsonConvert.SerializeObject(aiAssistantResponse.ResponseAsJSON, Formatting.Indented);

				sw.Stop();

                _logger.Info($"RetrieveThread: {sw.Elapsed.TotalMilliseconds:N2} ms");
                _logger.Info(response ?? "");

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

        /// <summary>
        /// Compacts JSON to a single line when the text parses as a JSON object. Arrays, other JSON
        /// values and invalid text throw in JObject.Parse and are returned unchanged.
        /// </summary>
        public static string TryMinimizeJson(string jsonString)
        {
            try
            {
                var jsonObject = JObject.Parse(jsonString);
                return JsonConvert.SerializeObject(jsonObject, Formatting.None);
            }
            catch (Exception)
            {
                return jsonString;
            }
        }

        /// <summary>
        /// AppSettingsReader.GetValue throws when the key is absent or not convertible to bool.
        /// Either case yields false, which selects the chain-of-thought call.
        /// </summary>
        private static bool GetUseOpenAIResponseAPI()
        {
            try
            {
                var reader = new AppSettingsReader();
                return (bool)reader.GetValue("UseOpenAIResponseAPI", typeof(bool));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// By default no built-in relationship type info exists. Subclasses that support
        /// relationship types override this to supply it.
        /// </summary>
        public virtual bool TryGetBuiltInAiAssistantRelationshipTypeInfo(Type supportedRelationshipType, IStereoType relationshipStereoType, out AiAssistantRelationshipTypeInfo aiAssistantRelationshipTypeInfo)
        {
            aiAssistantRelationshipTypeInfo = null;
            return false;
        }
    }
}
