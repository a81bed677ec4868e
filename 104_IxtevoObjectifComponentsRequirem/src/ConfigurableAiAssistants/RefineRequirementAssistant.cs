/*
 * Runs an AI assistant that breaks one requirement into finer sub-requirements and saves the
 * chosen ones as new requirements linked to it. BaseInstruction, AppendedInstruction and
 * BaseChainOfThought build the prompt text, in German or English depending on Language.
 * GetResponseSchema and the fallback context schemas set the JSON that is sent and the JSON that
 * is expected back. InitializeAiAssistantPaneViewData lists the requirements already linked,
 * ProcessPrompts turns the model's "requirements" array into unsaved items, and ProcessResult
 * saves the selected unsaved items. A single relationship type, resolved from
 * RShipEntityOrWrapperTypeFullName, decides what each of these steps reads, which schema is used
 * and how new links are built.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Linq;
using Newtonsoft.Json.Linq;
using log4net;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ConfigurableAiAssistants
{
	/// <summary>
	/// The first two type arguments are both Requirement, so the context element and the elements
	/// it produces have the same entity type; items travel to and from the client as
	/// AiAssistantItemRequirementViewData.
	/// </summary>
	public class RefineRequirementAssistant : AiAssistantBase<Requirement, Requirement, AiAssistantItemRequirementViewData>
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(RefineRequirementAssistant));

		/// <summary>
		/// These four types are the four cases handled by the switches in BaseChainOfThought,
		/// InitializeAiAssistantPaneViewData and ProcessResult. A relationship type outside this
		/// list matches none of those cases.
		/// </summary>
		public override IEnumerable<Type> SupportedRshipTypes
		{
			get
			{
				yield return typeof(ContainsReqRship);
				yield return typeof(DerivedReqRship);
				yield return typeof(DependsReqRship);
				yield return typeof(ArtifactRelationship);
			}
		}

		/// <summary>
		/// Only a Language equal to "de-DE", ignoring case, selects the German text. Any other
		/// value, including other German cultures such as "de-AT", gets the English text.
		/// </summary>
		public override string BaseInstruction
		{
			get
			{
				if (Language.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase))
				{
					return "Du bist ein erfahrener Software Engineer / Systems Engineer mit Spezialisierung auf die Verfeinerung von Anforderungen. " + Environment.NewLine +
						   "Deine Aufgabe ist es, aus einer vorgegebenen Basisanforderung mehrere verfeinerte Teilanforderungen abzuleiten. " + Environment.NewLine +
						   "Beachte dabei Folgendes:" + Environment.NewLine +
						   "1. Ausgabeformat:" + Environment.NewLine +
						   "Jede neue Anforderung benötigt mindestens folgende Eigenschaften:" + Environment.NewLine +
						   "generatedAiAssistantId: GUID" + Environment.NewLine +
						   "name: Kurzer, prägnanter Titel (Zusammenfassung des einleitenden Satzes)" + Environment.NewLine +
						   "beschreibung: Detaillierte Beschreibung mit einem einleitenden Satz (aktiv, max. fünf Satzglieder, Modalverb „muss“) und einer ausführlichen Detail-Beschreibung (mehrere Sätze)" + Environment.NewLine +
						   "akzeptanzkriterien: Liste mit mindestens drei klaren, überprüfbaren Kriterien" + Environment.NewLine +
						   "2. Mindestanzahl:" + Environment.NewLine +
						   "Erstelle mindestens 5 bis 10 Teilanforderungen, abgeleitet aus Tätigkeit und Objektperspektive." + Environment.NewLine +
						   "3. W-Fragen:" + Environment.NewLine +
						   "Stelle relevante W-Fragen (z. B. Wer? Was? Wann? Wo? Warum? Wie?) zur Basisanforderung." + Environment.NewLine +
						   "Prüfe, ob sie durch bestehende Teilanforderungen und Akzeptanzkriterien ausreichend beantwortet werden." + Environment.NewLine +
						   "Sind Lücken erkennbar, generiere weitere Teilanforderungen." + Environment.NewLine +
						   "4. Kontext:" + Environment.NewLine +
						   "Vermeide Duplikate von bereits existierenden Anforderungen aus dem Kontext." + Environment.NewLine;
				}
				else
				{
					return "You are an experienced Software Engineer / Systems Engineer specializing in the refinement of requirements. " + Environment.NewLine +
						   "Your task is to derive several refined sub-requirements from a given basic requirement. " + Environment.NewLine +
						   "Note the following:" + Environment.NewLine +
						   "1. Output format:" + Environment.NewLine +
						   "Each new requirement needs at least the following properties:" + Environment.NewLine +
						   "generatedAiAssistantId: GUID" + Environment.NewLine +
						   "name: Short, compact title (summary of the introductory sentence)" + Environment.NewLine +
						   "beschreibung: Detailed description with an introductory sentence (active, max. five sentence elements, modal verb \"must\") and a detailed description (several sentences)" + Environment.NewLine +
						   "akzeptanzkriterien: List with at least three clear, verifiable criteria" + Environment.NewLine +
						   "2. Minimum number:" + Environment.NewLine +
						   "Create at least 5 to 10 sub-requirements, derived from the activity and object perspective." + Environment.NewLine +
						   "3. W-Questions:" + Environment.NewLine +
						   "Ask relevant W questions (e.g. Who? What? When? Where? Why? How?) for the basic requirement." + Environment.NewLine +
						   "Check whether they are sufficiently answered by existing sub-requirements and acceptance criteria." + Environment.NewLine +
						   "If gaps are recognisable, generate further sub-requirements." + Environment.NewLine +
						   "4. Context:" + Environment.NewLine +
						   "Avoid duplicates of existing requirements from the context." + Environment.NewLine;
				}
			}
		}

		/// <summary>
		/// Both branches insert the Language value itself into the text, so the requested output
		/// language follows Language even when the German wording is chosen for a non-German
		/// culture.
		/// </summary>
		public override string AppendedInstruction
		{
			get
			{
				if (Language.Equals("de-DE", StringComparison.InvariantCultureIgnoreCase))
				{
					return "Beachte zusätzlich Folgendes: " + Environment.NewLine +
						   "1. Gib die Ergebnisse (Name, Beschreibung, Akzeptanzkriterien) in der Sprache \"" + Language + "\" aus. " + Environment.NewLine +
						   "2. Gib alle Ergebnisse in validem JSON aus. " + Environment.NewLine +
						   "3. Generiere die IDs (GeneratedAiAssistantId) immer als eindeutige GUID im Format \"xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx\" (32 hexadezimale Zeichen, in 5 Blöcken durch Bindestriche getrennt). ";
				}
				else
				{
					return "Also Note the following: " + Environment.NewLine +
						   "1. Output the results (Name, description, acceptance criteria) in the language \"" + Language + "\". " + Environment.NewLine +
						   "2. Output all results in valid JSON format. " + Environment.NewLine +
						   "3. Always generate the IDs (GeneratedAiAssistantId) as a unique GUID in the format \"xxxxxxxx-xxxx-xxxx-xxxxxx-xxxxxxxxxxxx\" (32 hexadecimal characters, in 5 blocks separated by hyphens). ";
				}

			}
		}

		/// <summary>
		/// Reports to the base class that the instruction may be edited and that the base
		/// instruction is not replaced.
		/// </summary>
		public override bool InstructionIsEditable => true;

		public override bool BaseInstructionIsOverwritten => false;

		/// <summary>
		/// Builds one prompt that is always written in German, whatever Language is. Step 9 then
		/// asks for the results to be translated into Language.
		/// </summary>
		public override IOrderedEnumerable<AiAssistantPrompt> BaseChainOfThought
		{
			get
			{
				// Position starts at 0 and the one prompt takes that value. The OrderBy keeps the
				// result sorted if more prompts are added later with increasing positions.
				var position = 0;
				var prompts = new List<AiAssistantPrompt>();
				var followUpTasks = "1. Analysiere den gegebenen Kontext und extrahiere die Hauptaspekte der Basisanforderung." + Environment.NewLine +
									"2. Leite Teilanforderungen ab: Differenziere nach Tätigkeit (Wer tut was?) und Objekt (Welche Systemkomponente?)." + Environment.NewLine +
									"3. Formuliere kurze Einleitungssätze mit dem Modalverb \"muss\" in aktivem Modus und max. fünf Satzgliedern." + Environment.NewLine +
									"4. Erweitere die Beschreibung jeder Teilanforderung mit mehreren erläuternden Sätzen." + Environment.NewLine +
									"5. Definiere zu jeder Teilanforderung mindestens drei Akzeptanzkriterien, die klar überprüfbar sind." + Environment.NewLine +
									"6. Stelle relevante W-Fragen (Wer, Was, Wann, Wo, Warum, Wie) und prüfe, ob alle durch die Teilanforderungen beantwortet werden. Ergänze gegebenenfalls weitere Anforderungen." + Environment.NewLine +
									"7. Achte auf gültige JSON-Syntax und korrekte GUID-Formate." + Environment.NewLine;
				// Step 8 depends on the resolved relationship type. If the type name is unknown or
				// matches no case, step 8 is left out and the numbered list goes straight from 7
				// to 9.
				if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName,
					out var rShipType))
				{
					switch (rShipType.Name)
					{
						case nameof(ContainsReqRship):
							// The quoted path uses the camelCase aliases from
							// GetFallbackContextSchemaWithContainsReqRship, for example
							// "outgoingContainsReqRship/targetRequirement". This points the model
							// to where the existing sub-requirements appear in the context JSON.
							followUpTasks += "8. Vermeide Duplikate von bereits existierenden Anforderungen und generiere die bereits bestehenden Teilanforderungen des zu verfeinernden Contexts (Pfad in json: \"outgoingContainsReqRship/targetRequirement\") nicht erneut." + Environment.NewLine;
							break;
						case nameof(DerivedReqRship):
							followUpTasks += "8. Vermeide Duplikate von bereits existierenden Anforderungen und generiere die bereits bestehenden  Teilanforderungen des zu verfeinernden Contexts (Pfad in json: \"incomingDerivedReqRships/sourceRequirement\" bzw. \"incomingDerivedReqRships/parent\") nicht erneut." + Environment.NewLine;
							break;
						case nameof(DependsReqRship):
							followUpTasks += "8. Vermeide Duplikate von bereits existierenden Anforderungen und generiere die bereits bestehenden  Teilanforderungen des zu verfeinernden Contexts (Pfad in json: \"outgoingDependsReqRships/serverRequirement\") nicht erneut." + Environment.NewLine;
							break;
						case nameof(ArtifactRelationship):
							// ArtifactRelationship has no fallback context schema of its own.
							// GetFallbackContextSchema sends the schema without relationships for
							// this type.
							followUpTasks += "8. Vermeide Duplikate von bereits existierenden Anforderungen und generiere die bereits bestehenden  Teilanforderungen des zu verfeinernden Contexts (Pfad in json: \"artifactRelationships\", \"clientArtifactRelationships\" bzw. \"serverArtifactRelationships\") nicht erneut." + Environment.NewLine;
							break;
					}
				}
				// The double newline closes the prompt after the translation step, which is always
				// appended.
				followUpTasks += "9. Übersetze die generierten Teilanforderungen in die Sprache \"" + Language + "\"." + Environment.NewLine + Environment.NewLine;


				prompts.Add(new AiAssistantPrompt()
				{
					Position = position++,
					Prompt = followUpTasks
				});
				return prompts.OrderBy(p => p.Position);
			}
		}

		public override bool ChainOfThoughtIsEditable => true;

		public override bool BaseChainOfThoughtIsOverwritten => false;

		/// <summary>
		/// Adds no variables of its own and returns what the base class supplies.
		/// </summary>
		public override Dictionary<string, string> GetVariables()
		{
			return base.GetVariables();
		}

		/// <summary>
		/// The root object requires a "requirements" array. Each entry requires
		/// generatedAiAssistantId, name, description and acceptance_criteria, and each criterion is
		/// an object with its own generatedAiAssistantId and a description. ProcessPrompts reads
		/// exactly these property names.
		/// </summary>
		public override string GetResponseSchema()
		{
			return @"
		        {
					""$schema"": ""http://json-schema.org/draft-07/schema#"",
					""type"": ""object"",
					""properties"": {
						""requirements"": {
							""type"": ""array"",
							""items"": {
								""type"": ""object"",
								""properties"": {
									""generatedAiAssistantId"": { ""type"": ""string"" },
									""name"": { ""type"": ""string"" },
									""description"": { ""type"": ""string"" },
									""acceptance_criteria"": { 
										""type"": ""array"",
										""items"": {
											""type"": ""object"",
											""properties"": {
												""generatedAiAssistantId"": { ""type"": ""string"" },
												""description"": { ""type"": ""string"" }
											},
											""required"": [""generatedAiAssistantId"", ""description""]
										}
									}
								},
								""required"": [""generatedAiAssistantId"", ""name"", ""description"", ""acceptance_criteria""]
							}
						}
					},
					""required"": [""requirements""]
				}
		    ";
		}
		
		/// <summary>
		/// Fills the pane with the requirements already linked to the context through the
		/// configured relationship type, so they can be shown next to new suggestions.
		/// </summary>
		public override void InitializeAiAssistantPaneViewData(Requirement contextRequirement, AiAssistantPaneViewData aiAssistantPaneViewData)
		{
			// An unresolvable relationship type name stops the method before the pane is touched.
			if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out var type))
			{
				throw new Exception($"The type {RShipEntityOrWrapperTypeFullName} could not be found.");
			}

			// A relationship stereotype configured on the assistant takes precedence. Otherwise
			// the global stereotype registered for the relationship type is used.
			var targetRshipStereoType = TargetRshipStereoType ?? Session.GetGlobalStereoTypeByType(type);

			// Name and description are read null-safely, but every switch case below dereferences
			// the context requirement. A context is therefore required whenever the type is one of
			// the four supported ones.
			aiAssistantPaneViewData.ContextElementName = contextRequirement?.Name;
			aiAssistantPaneViewData.ContextElementDescription = contextRequirement?.Content;
			aiAssistantPaneViewData.AiAssistantItems = new ViewDataCollection<ViewData>();
			// The query id is the entity id of the configured assistant, and ProcessPrompts uses
			// the same value, so the pane built here and the pane it returns carry the same
			// QueryId.
			aiAssistantPaneViewData.QueryId = EntityService.GetEntityId(Session, ConfigurableAiAssistant);

			var targetElements = new List<Requirement>();
			// Each case walks the relationship in the same direction that ProcessResult creates
			// it. For example, a contains link reads the targets of outgoing links, and a derived
			// link reads the sources of incoming links.
			switch (type.Name)
			{
				case nameof(ContainsReqRship):
					targetElements = contextRequirement!.OutgoingContainsReqRship.Select(rship => rship.TargetRequirement)
						.ToList();
					break;
				case nameof(DerivedReqRship):
					targetElements = contextRequirement!.IncomingDerivedReqRships.Select(rship => rship.SourceRequirement)
						.ToList();
					break;
				case nameof(DependsReqRship):
					targetElements = contextRequirement!.OutgoingDependsReqRships.Select(rship => rship.ServerRequirement)
						.ToList();
					break;
				case nameof(ArtifactRelationship):
					// The direction is chosen by whether the context stereotype is the
					// relationship's source stereotype or a sub-stereotype of it. If so, the
					// context's ServerArtifactRelationships are read and their server ends
					// collected; otherwise the client relationships and client ends are used. In
					// both cases only relationships of the target stereotype or its
					// sub-stereotypes count.
					var artifactRelationships = ContextElementStereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType.RshipSourceStereoType) ?
							contextRequirement!.Instance.ServerArtifactRelationships
							.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType))
							.Select(rship => rship.ArtifactRshipServer).ToList() :
							contextRequirement!.Instance.ClientArtifactRelationships
							.Where(rship => rship.StereoType.IsStereotypeOrSubStereotypeOf(targetRshipStereoType))
							.Select(rship => rship.ArtifactRshipClient).ToList();
					// Artifact ends are converted to their most inherited entity or wrapper type,
					// and OfType then drops every end that is not a Requirement.
					targetElements = artifactRelationships.Select(elem => EntityService.ToMostInheritedEntityOrWrapperType(Session, elem))
						.OfType<Requirement>().ToList();
					break;
			}

			// Only requirements whose stereotype is the configured target stereotype, or a
			// sub-stereotype of it, are kept. TargetElementStereoType must therefore be set.
			targetElements = targetElements.Where(r => r.StereoType.IsStereotypeOrSubStereotypeOf(TargetElementStereoType!))
				.ToList();
			foreach(var targetElement in targetElements)
			{
				// Each existing element gets its EntityId. ProcessResult skips every item with an
				// EntityId, so these listed requirements are never saved again.
				var item = new AiAssistantItemRequirementViewData();
				item.EntityId = targetElement.GetEntityId(Session);
				item.Name = targetElement.Name;
				item.Content = targetElement.Content;
				item.OtherAcceptanceCriteria = targetElement.OtherAcceptanceCriteria;
				item.Identifier = targetElement.Identifier;
				// Copying the stored generated id lets the duplicate check in ProcessPrompts
				// compare model output against these existing requirements.
				item.GeneratedAiAssistantId = targetElement.Instance.GeneratedAiAssistantId;
				item.StereoTypeName = targetElement.StereoType.Name;
				item.StereoTypeId = EntityService.GetEntityId(Session, targetElement.StereoType);
				item.SuperStereoTypeName = nameof(Requirement);
				aiAssistantPaneViewData.AiAssistantItems.Add(item);
			}
		}

		/// <summary>
		/// Builds the chain of thought from the context and the current pane, sends it, and turns
		/// the JSON reply into new, unsaved pane items.
		/// </summary>
		public override AiAssistantPaneViewData ProcessPrompts(Requirement contextRequirement, AiAssistantPaneViewData assistantViewData)
		{
			//build prompts
			var chainOfThought = BuildChainOfThought(contextRequirement, assistantViewData);

			// The context instance is dereferenced without a null check, so this method needs a
			// non-null context requirement.
			var result = ProcessChainOfThought(contextRequirement.Instance, chainOfThought);

			// AssistantId, ThreadId and ResponseId are read from the base class only after the
			// chain has been processed. The pane returned therefore carries the values that hold
			// at that point.
			var paneData = new AiAssistantPaneViewData()
			{
				AssistantId = AssistantId,
				ThreadId = ThreadId,
				ResponseId = ResponseId,
				AiAssistantItems = new ViewDataCollection<ViewData>(),
				QueryId = EntityService.GetEntityId(Session, ConfigurableAiAssistant)
			};
			
			//parse result
			var resultObj = string.IsNullOrEmpty(result) ? null : JObject.Parse(result);
			// An empty or null result gives a null object. Otherwise Newtonsoft's JObject.Parse
			// needs a JSON object at the top level and throws on anything else. The first
			// top-level property named "requirements", compared in lower case, is taken, so
			// "Requirements" also matches.
			var modelProperty = resultObj?.Children<JProperty>()
				.FirstOrDefault(prop => prop.Name.ToLower().Equals("requirements"));

			// A missing "requirements" property, or an empty result, produces a warning message
			// and an empty pane instead of an exception.
			if (modelProperty?.Value == null)
			{
				Session.AddServerMessage(MessageType.Warning, "No requirements found in the result." );
				return paneData;
			}

			// Names are made unique within the package where new requirements will be stored: the
			// configured storage location if it is a package, otherwise the package that owns the
			// context. existingNames is null when neither is a package.
			var package = AiAssistantStorageLocation as IPackage ?? contextRequirement.Instance.Owner as IPackage;
			var existingNames = package?.GetRequirements(Session).Select(req => req.Name).ToList();

			//add new items
			foreach (var childProperty in modelProperty.Value)
			{
				// Each array entry is expected to be a JSON object, and its direct properties are
				// searched by lower-cased name below.
				var properties = childProperty.Children<JProperty>();

				// Lower-casing the view-data property name gives "generatedaiassistantid", which
				// matches the schema's "generatedAiAssistantId" regardless of case. A missing id
				// leaves the value null.
				var idProperty = properties.FirstOrDefault(prop => prop.Name.ToLower().Equals(nameof(AiAssistantItemRequirementViewData.GeneratedAiAssistantId).ToLower()));
				// Entries whose id equals that of an incoming item with a valid ViewDataId are
				// skipped. Because two null strings compare equal, an entry without an id is also
				// skipped when such an item has a null id.
				string? generatedIdentifierOfAiAssistant = idProperty?.Value?.ToString();
				
				//do not add requirements already added in thread 
				if (assistantViewData.AiAssistantItems.Items.OfType<AiAssistantItemRequirementViewData>().Any(item => item.ViewDataId.IsValid && item.GeneratedAiAssistantId == generatedIdentifierOfAiAssistant)) continue;

				var model = new AiAssistantItemRequirementViewData();
				
				model.GeneratedAiAssistantId = generatedIdentifierOfAiAssistant;
				var nameProperty = properties.FirstOrDefault(prop => prop.Name.ToLower().Equals(nameof(AiAssistantItemRequirementViewData.Name).ToLower()));
				// The model's name is checked against the package's existing requirement names.
				// The list is read once before the loop and is not extended with names produced in
				// this loop.
				model.Name = ImportUpdateNameHelper.GetUniqueName(existingNames, nameProperty?.Value?.ToString());

				// The schema's "description" property becomes the requirement content.
				// Lower-casing the name means "Description" also matches.
				var contentProperty = properties.FirstOrDefault(prop => prop.Name.ToLower().Equals("description"));
				model.Content = contentProperty?.Value?.ToString();


				var acceptanceCriteriaList = new List<string>();
				// This indexer uses the exact name "acceptance_criteria" and is case-sensitive,
				// unlike the lookups above.
				foreach (var acceptanceKriteria in childProperty["acceptance_criteria"])
				{
					acceptanceCriteriaList.Add(acceptanceKriteria["description"]?.ToString());
				}
				// Criteria "A", "B" and "C" become "A", newline, "B", newline, "C". A criterion
				// without a description adds null, which string.Join treats as an empty string, so
				// it becomes a blank line.
				var acceptanceDescription = string.Join(Environment.NewLine, acceptanceCriteriaList);
				model.OtherAcceptanceCriteria = acceptanceDescription;
				// No EntityId is set here, which is what marks the item as new for ProcessResult.
				model.StereoTypeName = TargetElementStereoType.Name;
				model.SuperStereoTypeName = nameof(Requirement);
				paneData.AiAssistantItems.Add(model);
			}

			return paneData;
		}

		/// <summary>
		/// Saves every selected item that has no EntityId yet as a new requirement, then links it
		/// to the context using the configured relationship type.
		/// </summary>
		public override ViewData ProcessResult(Requirement contextRequirement, IAiAssistantDataTransferViewData aiAssistantDataTransferViewData)
		{
			var items = aiAssistantDataTransferViewData.AiAssistantItems.Items.OfType<AiAssistantItemRequirementViewData>();

			if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName, out var type))
			{
				throw new Exception($"The type {RShipEntityOrWrapperTypeFullName} could not be found.");
			}

			// This resolves the relationship stereotype the same way
			// InitializeAiAssistantPaneViewData does.
			var rshipStereoType = TargetRshipStereoType ?? Session.GetGlobalStereoTypeByType(type);
			foreach (var item in items)
			{
				// Items that already have an EntityId are existing requirements or were saved by
				// an earlier call, so running this again does not duplicate them.
				if (item.IsSelected && item.EntityId == null)
				{
					var targetElement = new Requirement(Session);
					targetElement.StereoType = TargetElementStereoType;
					// New requirements go to the configured storage location, or otherwise to the
					// context's owner.
					targetElement.Instance.Owner = AiAssistantStorageLocation ?? contextRequirement!.Instance.Owner;
					targetElement.Instance.CurrentState = InitialStateForTargetElements;
					// The identifier is generated after the owner and state are set, so the
					// instance passed to the generator already carries both.
					targetElement.Identifier = IdentifierGeneration.GenerateIdentifier(Session, TargetElementStereoType, targetElement.Instance, true);
					targetElement.Instance.GeneratedAiAssistantId = item.GeneratedAiAssistantId;
					targetElement.Name = item.Name;
					targetElement.Content = item.Content;
					targetElement.OtherAcceptanceCriteria = item.OtherAcceptanceCriteria;

					// The requirement is saved before any relationship that references it is
					// created.
					Session.SaveOrUpdate(targetElement);

					switch (type.Name)
					{
						// Context is parent and source and the new requirement is the target,
						// which matches the outgoing targets listed in
						// InitializeAiAssistantPaneViewData.
						case nameof(ContainsReqRship):
							var containsRhship = new ContainsReqRship(Session);
							containsRhship.Name = string.Empty;
							containsRhship.Parent = contextRequirement;
							containsRhship.SourceRequirement = contextRequirement!;
							containsRhship.TargetRequirement = targetElement;
							containsRhship.StereoType = rshipStereoType;
							Session.SaveOrUpdate(containsRhship);
							break;
						// Here the direction is reversed: the new requirement is parent and source
						// and the context is the target, matching the incoming sources read when
						// the pane is initialised.
						case nameof(DerivedReqRship):
							var derivedRship = new DerivedReqRship(Session);
							derivedRship.Name = string.Empty;
							derivedRship.Parent = targetElement;
							derivedRship.SourceRequirement = targetElement;
							derivedRship.TargetRequirement = contextRequirement!;
							derivedRship.StereoType = rshipStereoType;
							Session.SaveOrUpdate(derivedRship);
							break;
						// Context is parent and client and the new requirement is the server,
						// matching the outgoing servers read when the pane is initialised.
						case nameof(DependsReqRship):
							var dependsRship = new DependsReqRship(Session);
							dependsRship.Name = string.Empty;
							dependsRship.ParentRequirement = contextRequirement!;
							dependsRship.ClientRequirement = contextRequirement!;
							dependsRship.ServerRequirement = targetElement;
							dependsRship.StereoType = rshipStereoType;
							Session.SaveOrUpdate(dependsRship);
							break;
						// The artifact relationship gets its own identifier from the relationship
						// stereotype. The same source-stereotype test as in
						// InitializeAiAssistantPaneViewData decides which side is client and which
						// is server.
						case nameof(ArtifactRelationship):
							var artifactRelationship = new ArtifactRelationship();
							artifactRelationship.Name = string.Empty;
							artifactRelationship.Identifier = IdentifierGeneration.GenerateIdentifier(Session, rshipStereoType, artifactRelationship, true);
							artifactRelationship.StereoType = rshipStereoType;
							if (ContextElementStereoType.IsStereotypeOrSubStereotypeOf(rshipStereoType.RshipSourceStereoType))
							{
								artifactRelationship.ArtifactRshipParent = contextRequirement!.Instance;
								artifactRelationship.ArtifactRshipClient = contextRequirement!.Instance;
								artifactRelationship.ArtifactRshipServer = targetElement.Instance;
							}
							else
							{
								artifactRelationship.ArtifactRshipParent = targetElement.Instance;
								artifactRelationship.ArtifactRshipClient = targetElement.Instance;
								artifactRelationship.ArtifactRshipServer = contextRequirement!.Instance;
							}
							Session.SaveOrUpdate(artifactRelationship);
							break;
					}
					// Writing the new id back into the item lets the returned data identify the
					// saved requirement and keeps a repeated call from creating it again.
					item.EntityId = targetElement.GetEntityId(Session);
				}
			}

			// The transfer object is returned through an as-cast, so it comes back as null if it
			// is not a ViewData.
			return aiAssistantDataTransferViewData as ViewData;
		}

		/// <summary>
		/// A context schema configured on the assistant is used when one exists. Otherwise the
		/// fallback schema chosen for the relationship type is passed to the overload that takes an
		/// explicit schema.
		/// </summary>
		public override string GetContextAsJSON(Requirement contextEntity)
		{
			if (ConfigurableAiAssistant.RequestContextSchema == null)
			{
				return GetContextAsJSON(contextEntity, GetFallbackContextSchema());
			}

			return base.GetContextAsJSON(contextEntity);
		}

		/// <summary>
		/// Contains, derived and depends relationships each get a schema that includes the related
		/// collection. ArtifactRelationship, and any type that cannot be resolved, fall back to the
		/// schema without relationships.
		/// </summary>
		public virtual string GetFallbackContextSchema()
		{
			if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(RShipEntityOrWrapperTypeFullName,
				out var rShipType))
			{
				switch (rShipType.Name)
				{
					case nameof(ContainsReqRship):
						return GetFallbackContextSchemaWithContainsReqRship();
					case nameof(DerivedReqRship):
						return GetFallbackContextSchemaWithDerivedReqRships();
					case nameof(DependsReqRship):
						return GetFallbackContextSchemaWithDependsReqRships();
				}
			}

			return GetFallbackContextSchemaWithoutRShips();
		}

		/// <summary>
		/// A draft-07 schema with extra keywords (EntityType, StereoTypeHierarchy, editable,
		/// aliases) that lists the four basic requirement properties and their camelCase aliases.
		/// Its editable list is empty.
		/// </summary>
		public virtual string GetFallbackContextSchemaWithoutRShips()
		{
			return @"
					{
						""$schema"": ""http://json-schema.org/draft-07/schema#"",
						""type"": ""object"",
						""EntityType"": ""Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"",
						""StereoTypeHierarchy"": ""Requirement|DomainElement"",
						""required"": [""Id"", ""Name""],
						""editable"": [],
						""properties"": {
							""Id"": {
								""type"": ""integer"",
								""aliases"": [""id""]
							},
							""Content"": {
								""type"": ""string"",
								""aliases"": [""content""]
							},
							""Name"": {
								""type"": ""string"",
								""aliases"": [""name""]
							},
							""OtherAcceptanceCriteria"": {
								""type"": ""string"",
								""aliases"": [""otherAcceptanceCriteria""]
							}
						}
					}
				";
		}

		/// <summary>
		/// Adds OutgoingContainsReqRship, marked editable. Each item's TargetRequirement uses
		/// "$ref": "#" to point back to the root schema, so every target is described with the same
		/// requirement properties as the context.
		/// </summary>
		public virtual string GetFallbackContextSchemaWithContainsReqRship()
		{
			return @"
					{
						""$schema"": ""http://json-schema.org/draft-07/schema#"",
						""type"": ""object"",
						""EntityType"": ""Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"",
						""StereoTypeHierarchy"": ""Requirement|DomainElement"",
						""required"": [""Id"", ""Name""],
						""editable"": [""OutgoingContainsReqRship""],
						""properties"": {
							""Id"": {
								""type"": ""integer"",
								""aliases"": [""id""]
							},
							""Content"": {
								""type"": ""string"",
								""aliases"": [""content""]
							},
							""Name"": {
								""type"": ""string"",
								""aliases"": [""name""]
							},
							""OtherAcceptanceCriteria"": {
								""type"": ""string"",
								""aliases"": [""otherAcceptanceCriteria""]
							},
							""OutgoingContainsReqRship"": {
								""type"": ""array"",
								""aliases"": [""outgoingContainsReqRship""],
								""isSubset"": true,
								""items"": {
									""$id"": ""#/OutgoingContainsReqRship"",
									""type"": ""object"",
									""required"": [],
									""editable"": [""TargetRequirement""],
									""properties"": {
										""TargetRequirement"": {
											""$id"": ""#/OutgoingContainsReqRship/TargetRequirement"",
											""$ref"": ""#"",
											""aliases"": [""targetRequirement""]
										}
									}
								}
							}
						}
					}
				";
		}

		/// <summary>
		/// Same structure as the contains schema, but the collection is IncomingDerivedReqRships
		/// and the nested requirement is SourceRequirement. These match the aliases named in step 8
		/// of BaseChainOfThought.
		/// </summary>
		public virtual string GetFallbackContextSchemaWithDerivedReqRships()
		{
			return @"
					{
						""$schema"": ""http://json-schema.org/draft-07/schema#"",
						""type"": ""object"",
						""EntityType"": ""Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"",
						""StereoTypeHierarchy"": ""Requirement|DomainElement"",
						""required"": [""Id"", ""Name""],
						""editable"": [""IncomingDerivedReqRships""],
						""properties"": {
							""Id"": {
								""type"": ""integer"",
								""aliases"": [""id""]
							},
							""Content"": {
								""type"": ""string"",
								""aliases"": [""content""]
							},
							""Name"": {
								""type"": ""string"",
								""aliases"": [""name""]
							},
							""OtherAcceptanceCriteria"": {
								""type"": ""string"",
								""aliases"": [""otherAcceptanceCriteria""]
							},
							""IncomingDerivedReqRships"": {
								""type"": ""array"",
								""aliases"": [""incomingDerivedReqRships""],
								""isSubset"": true,
								""items"": {
									""$id"": ""#/IncomingDerivedReqRships"",
									""type"": ""object"",
									""required"": [],
									""editable"": [""SourceRequirement""],
									""properties"": {
										""SourceRequirement"": {
											""$id"": ""#/IncomingDerivedReqRships/SourceRequirement"",
											""$ref"": ""#"",
											""aliases"": [""sourceRequirement""]
										}
									}
								}
							}
						}
					}
				";
		}

		/// <summary>
		/// Same structure as the contains schema, but the collection is OutgoingDependsReqRships
		/// and the nested requirement is ServerRequirement, whose aliases also appear in step 8 of
		/// BaseChainOfThought.
		/// </summary>
		public virtual string GetFallbackContextSchemaWithDependsReqRships()
		{
			return @"
					{
						""$schema"": ""http://json-schema.org/draft-07/schema#"",
						""type"": ""object"",
						""EntityType"": ""Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"",
						""StereoTypeHierarchy"": ""Requirement|DomainElement"",
						""required"": [""Id"", ""Name""],
						""editable"": [""OutgoingDependsReqRships""],
						""properties"": {
							""Id"": {
								""type"": ""integer"",
								""aliases"": [""id""]
							},
							""Content"": {
								""type"": ""string"",
								""aliases"": [""content""]
							},
							""Name"": {
								""type"": ""string"",
								""aliases"": [""name""]
							},
							""OtherAcceptanceCriteria"": {
								""type"": ""string"",
								""aliases"": [""otherAcceptanceCriteria""]
							},
							""OutgoingDependsReqRships"": {
								""type"": ""array"",
								""aliases"": [""outgoingDependsReqRships""],
								""isSubset"": true,
								""items"": {
									""$id"": ""#/OutgoingDependsReqRships"",
									""type"": ""object"",
									""required"": [],
									""editable"": [""ServerRequirement""],
									""properties"": {
										""ServerRequirement"": {
											""$id"": ""#/OutgoingDependsReqRships/ServerRequirement"",
											""$ref"": ""#"",
											""aliases"": [""serverRequirement""]
										}
									}
								}
							}
						}
					}
				";
		}
	}
}
