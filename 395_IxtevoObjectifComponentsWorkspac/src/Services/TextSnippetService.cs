/*
 * Replaces text snippet placeholders of the form <name> in plain text or RTF content, and converts
 * built-in placeholders between their key constants and their localized names. The snippets come
 * from a stereotype and its parent stereotypes plus built-in snippets for timestamp, current user,
 * project and organization. For contexts outside the current session, both lists are loaded
 * through a server operation and kept in two static caches keyed by context id until ClearCache
 * runs. Resolution expands user snippets recursively, using a stack of parent snippets to cut
 * cycles. For RTF, replacement text is escaped and the document is rebuilt through RtfConverter
 * whenever it changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services {
	/// <summary>
	/// All state lives in the two static dictionaries below, so results for a context persist
	/// across calls and callers until ClearCache replaces them.
	/// </summary>
	public static class TextSnippetService {
		private const string TEXTSNIPPET_PLACEHOLDER_TIMESTAMP = "TEXTSNIPPET_PLACEHOLDER_TIMESTAMP";
		private const string TEXTSNIPPET_PLACEHOLDER_CURRENTUSER = "TEXTSNIPPET_PLACEHOLDER_CURRENTUSER";
		private const string TEXTSNIPPET_PLACEHOLDER_PROJECTNAME = "TEXTSNIPPET_PLACEHOLDER_PROJECTNAME";
		private const string TEXTSNIPPET_PLACEHOLDER_PROJECTSHORTNAME = "TEXTSNIPPET_PLACEHOLDER_PROJECTSHORTNAME";
		private const string TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONNAME = "TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONNAME";
		private const string TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONSHORTNAME = "TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONSHORTNAME";

		/// <summary>
		/// Placeholder delimiters: a snippet named X is written as "&lt;X&gt;" in content.
		/// </summary>
		private const string TEXTSNIPPET_PLACEHOLDER_BEGIN = "<";
		private const string TEXTSNIPPET_PLACEHOLDER_END = ">";

		/// <summary>
		/// Stereotypes loaded per context id for entities outside the current session; each list
		/// grows as GetOrLoadStereoType loads more stereotypes of that context.
		/// </summary>
		private static Dictionary<long, List<CachedStereoTypeViewModel>> ContextStereoTypeCache = new Dictionary<long, List<CachedStereoTypeViewModel>>();
		/// <summary>
		/// Built-in snippets per context id, filled by LoadCachedStereoType or
		/// GetBuiltInTextSnippets(EntityId); an entry is never refreshed, so changed project or
		/// organization names appear only after ClearCache.
		/// </summary>
		private static Dictionary<long, List<TextSnippetViewModel>> BuiltInTextSnippetCache = new Dictionary<long, List<TextSnippetViewModel>>();

		/// <summary>
		/// Assigns new dictionaries instead of clearing the old ones, so lists already returned to
		/// callers keep their contents.
		/// </summary>
		public static void ClearCache() {
			ContextStereoTypeCache = new Dictionary<long, List<CachedStereoTypeViewModel>>();
			BuiltInTextSnippetCache = new Dictionary<long, List<TextSnippetViewModel>>();
		}

		/// <summary>
		/// Converts built-in placeholders from placeholders containing the normalized names to placeholders containing the localized placeholder as key name.
		/// </summary>
		public static string ConvertPlaceholdersToLocalizedPlaceholders(string content, List<TextSnippetViewModel> builtInTextSnippets = null) {
			return ConvertPlaceholders(content, true, builtInTextSnippets);
		}

		/// <summary>
		/// Converts localized placeholders to placeholders containing the normalized names of the placeholders.
		/// </summary>
		public static string ConvertPlaceholdersFromLocalizedPlaceholders(string content, List<TextSnippetViewModel> builtInTextSnippets = null) {
			return ConvertPlaceholders(content, false, builtInTextSnippets);
		}

		/// <summary>
		/// Only the snippets in the list take part: toLocalized maps &lt;Key&gt; to &lt;Name&gt;,
		/// the other direction maps &lt;Name&gt; to &lt;Key&gt;. Null or whitespace content is
		/// returned unchanged.
		/// </summary>
		private static string ConvertPlaceholders(string content, bool toLocalized, List<TextSnippetViewModel> builtInTextSnippets = null) {
			if (String.IsNullOrWhiteSpace(content)) {
				return content;
			}

			if (builtInTextSnippets == null) {
				// Project and organization snippets are only created when the active context has
				// those names, so without an active project their placeholders are left as they
				// are.
				builtInTextSnippets = GetBuiltInTextSnippetsForActiveContext();
			}

			// In RTF the placeholders are escaped the same way the document encodes text, so
			// localized names with non-ASCII letters still match.
			var isRtf = IsRtf(content);
			var result = content;

			foreach (var builtInSnippet in builtInTextSnippets) {
				if (toLocalized) {
					result = ReplacePlaceholder(result, isRtf, builtInSnippet.Key, builtInSnippet.Name);
				} else {
					result = ReplacePlaceholder(result, isRtf, builtInSnippet.Name, builtInSnippet.Key);
				}
			}

			// The RTF is rebuilt only when a replacement actually changed the text; untouched RTF
			// is returned as passed in.
			if (isRtf && content != result) {
				result = RebuildRtf(result);
			}

			return result;
		}

		/// <summary>
		/// Replaces every occurrence with an ordinal match; in RTF both placeholders are escaped
		/// first, so a name containing "é" is searched as "\'e9".
		/// </summary>
		private static string ReplacePlaceholder(string content, bool isRtf, string oldName, string newName) {
			var oldPlaceholder = GetTextSnippetPlaceholder(oldName);
			var newPlaceholder = GetTextSnippetPlaceholder(newName);

			if (isRtf) {
				oldPlaceholder = GetRtfEscapedUnicode(oldPlaceholder);
				newPlaceholder = GetRtfEscapedUnicode(newPlaceholder);
			}

			return content.Replace(oldPlaceholder, newPlaceholder);
		}

		public static string GetTextSnippetPlaceholder(string snippetName) {
			return String.Concat(TEXTSNIPPET_PLACEHOLDER_BEGIN, snippetName, TEXTSNIPPET_PLACEHOLDER_END);
		}

		public static SelectTextSnippetDialogModel QuerySelectTextSnippetDialog(EntityId contextStereoTypeId, EntityId contextEntityId) {
			return QuerySelectTextSnippetDialog(contextStereoTypeId, contextEntityId, null);
		}

		/// <summary>
		/// The snippet list is optional; when it is null, InitTextSnippets is not called and the
		/// dialog gets no snippets here.
		/// </summary>
		public static SelectTextSnippetDialogModel QuerySelectTextSnippetDialog(EntityId contextStereoTypeId, EntityId contextEntityId, List<TextSnippetViewModel> availableTextSnippets) {
			var vm = new SelectTextSnippetDialogModel();
			vm.Init(contextStereoTypeId, null);
			vm.ContextStereoTypeId = contextStereoTypeId;
			vm.ContextEntityId = contextEntityId;
			if (availableTextSnippets != null) {
				vm.InitTextSnippets(availableTextSnippets);
			}

			return vm;
		}

		/// <summary>
		/// Loads all snippets for the entity and stereotype, then resolves with an empty parent
		/// stack.
		/// </summary>
		public static string ResolveTextSnippetPlaceholders(EntityId contextEntityId, EntityId contextStereotypeId, string content, bool replaceNewLines = false) {
			var availableTextSnippets = GetTextSnippets(contextEntityId, contextStereotypeId);

			return ResolveTextSnippetPlaceholders(availableTextSnippets, content, replaceNewLines, new List<TextSnippetViewModel>());
		}

		public static string ResolveTextSnippetPlaceholders(EntityId contextEntityId, EntityId contextStereotypeId, TextSnippetViewModel textSnippet, bool replaceNewLines = false) {
			var availableTextSnippets = GetTextSnippets(contextEntityId, contextStereotypeId);

			return ResolveTextSnippetPlaceholders(availableTextSnippets, textSnippet, replaceNewLines);
		}

		/// <summary>
		/// Seeds the parent stack with the snippet itself, so a snippet whose content contains its
		/// own placeholder expands that placeholder to an empty string instead of recursing.
		/// </summary>
		public static string ResolveTextSnippetPlaceholders(List<TextSnippetViewModel> availableTextSnippets, TextSnippetViewModel textSnippet, bool replaceNewLines = false) {
			return ResolveTextSnippetPlaceholders(availableTextSnippets, textSnippet.Content, replaceNewLines, new List<TextSnippetViewModel> { textSnippet });
		}

		/// <summary>
		/// Order matters: placeholders are resolved first, then line breaks are optionally
		/// collapsed, and the RTF rebuild runs last on the final text, only if it differs from the
		/// input.
		/// </summary>
		public static string ResolveTextSnippetPlaceholders(List<TextSnippetViewModel> availableTextSnippets, string content, bool replaceNewLines, List<TextSnippetViewModel> resolvedParentSnippets) {
			var isRtf = IsRtf(content);
			var result = ResolveTextSnippetPlaceholders(content, isRtf, availableTextSnippets, resolvedParentSnippets);
			if (replaceNewLines) {
				result = ReplaceNewLinesWithSingleSpace(result);
			}
			if (isRtf && content != result) {
				result = RebuildRtf(result);
			}

			return result;
		}

		private static string ReplaceNewLinesWithSingleSpace(string content) {
			// The character class is built from Environment.NewLine, so on Windows it is [\r\n]+
			// and any run of CR/LF characters collapses into one space, e.g. "a\r\n\r\nb" becomes
			// "a b".
			return Regex.Replace(content, $"[{Environment.NewLine}]+", " ");
		}

		/// <summary>
		/// For each known placeholder present in the content, the replacement is computed once and
		/// substituted for every occurrence; nested snippets are resolved recursively before
		/// substitution.
		/// </summary>
		private static string ResolveTextSnippetPlaceholders(string content, bool isRtf, List<TextSnippetViewModel> availableTextSnippets, List<TextSnippetViewModel> resolvedParentSnippets) {
			if (String.IsNullOrWhiteSpace(content)) {
				return content;
			}

			var result = content;

			foreach (var snippetByPlaceholder in GetTextSnippetsByPlaceholder(availableTextSnippets, isRtf)) {
				var placeholder = GetTextSnippetPlaceholder(snippetByPlaceholder.Key);
				if (result.Contains(placeholder)) {
					var textSnippet = snippetByPlaceholder.Value;
					var replaceWith = "";

					// Cycle guard: a user snippet already on the parent stack expands to nothing.
					// Example: A contains <B> and B contains <A>; resolving A pushes B, the inner
					// <A> is on the stack and becomes "", so B and then A resolve without looping.
					if (!textSnippet.IsBuiltIn && resolvedParentSnippets.Any(s => s.Key == textSnippet.Key)) {
						replaceWith = "";
					} else if (textSnippet.IsBuiltIn) {
						replaceWith = ResolveBuiltInPlaceholder(textSnippet);
					} else {
						// Push before recursing and pop afterwards, so only ancestors are blocked
						// and sibling placeholders may still use the same snippet. Nested content
						// is resolved as plain text, and escaping happens once at the outer level.
						resolvedParentSnippets.Add(textSnippet);
						replaceWith = ResolveTextSnippetPlaceholders(textSnippet.Content, false, availableTextSnippets, resolvedParentSnippets);
						resolvedParentSnippets.Remove(textSnippet);
					}

					if (isRtf) {
						// Escapes the text for RTF and turns each line break into a \line control
						// word so the breaks survive in the document.
						replaceWith = GetRtfEscapedUnicode(replaceWith).Replace(Environment.NewLine, $@"\line{Environment.NewLine}");
					}

					result = result.Replace(placeholder, replaceWith);
				}
			}

			return result;
		}

		/// <summary>
		/// Keys are the placeholder names, escaped when the content is RTF. Built-ins get two
		/// entries, the key constant and the localized name, so both spellings resolve. On
		/// duplicate keys the first snippet wins; since GetTextSnippets lists user snippets before
		/// built-ins, a user snippet named like a built-in's localized name takes precedence.
		/// </summary>
		private static Dictionary<string, TextSnippetViewModel> GetTextSnippetsByPlaceholder(List<TextSnippetViewModel> availableTextSnippets, bool isInsideRtf) {
			var textSnippetsByPlaceholder = new Dictionary<string, TextSnippetViewModel>();
			foreach (var textSnippet in availableTextSnippets) {
				var snippetKey = textSnippet.Key;
				if (isInsideRtf) {
					snippetKey = GetRtfEscapedUnicode(snippetKey);
				}
				if (!textSnippetsByPlaceholder.ContainsKey(snippetKey)) {
					textSnippetsByPlaceholder.Add(snippetKey, textSnippet);
				}
				if (textSnippet.IsBuiltIn) {
					snippetKey = textSnippet.Name;
					if (isInsideRtf) {
						snippetKey = GetRtfEscapedUnicode(snippetKey);
					}
					if (!textSnippetsByPlaceholder.ContainsKey(snippetKey)) {
						textSnippetsByPlaceholder.Add(snippetKey, textSnippet);
					}
				}
			}

			return textSnippetsByPlaceholder;
		}

		/// <summary>
		/// Timestamp and current user are read at resolution time, with the timestamp in the
		/// current culture's short date and time pattern ("g"). Project and organization values
		/// were captured when the built-in snippet was created. An unknown key yields an empty
		/// string.
		/// </summary>
		private static string ResolveBuiltInPlaceholder(TextSnippetViewModel textSnippet) {
			switch (textSnippet.Key) {
				case TEXTSNIPPET_PLACEHOLDER_TIMESTAMP:
					return DateTime.Now.ToString("g");
				case TEXTSNIPPET_PLACEHOLDER_CURRENTUSER:
					return ApplicationService.ActiveDatabaseUser.FullName;
				case TEXTSNIPPET_PLACEHOLDER_PROJECTNAME:
				case TEXTSNIPPET_PLACEHOLDER_PROJECTSHORTNAME:
				case TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONNAME:
				case TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONSHORTNAME:
					return textSnippet.BuiltInContent;
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Walks the stereotype chain from the given stereotype up to the root. The first snippet
		/// of a given name wins, so derived stereotypes override their parents. Within each
		/// stereotype, snippets are taken by Position, then Name. Positions are renumbered from 0
		/// over user snippets and then built-ins. With a null stereotype, only built-ins are
		/// returned.
		/// </summary>
		public static List<TextSnippetViewModel> GetTextSnippets(EntityId contextEntityId, EntityId stereoTypeId) {
			var ts = new List<TextSnippetViewModel>();

			var positionCount = 0;
			if (stereoTypeId != null) {
				// Get list of stereotype and all parent stereotypes
				List<CachedStereoTypeViewModel> cachedStereoTypes;
				// Entities of the current session use the global stereotype cache; all others use
				// the per-context cache, which loads from the server.
				if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextEntityId)) {
					cachedStereoTypes = GetStereoTypeWithParentsFromCache(stereoTypeId);
				} else {
					cachedStereoTypes = GetStereoTypeWithParentsFromContextCache(contextEntityId, stereoTypeId);
				}
				foreach (var cachedStereoType in cachedStereoTypes) {
					foreach (var textSnippet in cachedStereoType.TextSnippets.OrderBy(s => s.Position).ThenBy(s => s.Name)) {
						if (ts.Any(snippet => snippet.Name == textSnippet.Name)) {
							continue; // Text snippet already added (overridden by derived type pointer)
						}
						var newSnippet = new TextSnippetViewModel();
						newSnippet.Init(textSnippet.EntityId, textSnippet.OwnerEntityId);
						newSnippet.Name     = textSnippet.Name;
						// User snippets use their name as key, so their placeholder is the same in
						// both conversion directions.
						newSnippet.Key      = textSnippet.Name;
						newSnippet.Content  = textSnippet.Content;
						newSnippet.Position = positionCount++;
						newSnippet.IsBuiltIn = false;
						ts.Add(newSnippet);
					}
				}
			}

			// Add built-in text snippets
			foreach (var builtInTextSnippet in GetBuiltInTextSnippets(contextEntityId)) {
				// Position is set on the returned objects themselves, which for a context outside
				// the session are the instances held in BuiltInTextSnippetCache.
				builtInTextSnippet.Position = positionCount++;
				ts.Add(builtInTextSnippet);
			}

			return ts;
		}

		private static List<CachedStereoTypeViewModel> GetStereoTypeWithParentsFromCache(EntityId stereoTypeId) {
			var cachedStereoTypes = new List<CachedStereoTypeViewModel>();
			if (stereoTypeId != null) {
				// Follows SuperStereoTypeId until the root, whose parent id is null, or until a
				// lookup returns null.
				for (var cachedStereoType = StereoTypeCacheHelper.GetCachedStereoTypeByEntityId(stereoTypeId); cachedStereoType != null; cachedStereoType = StereoTypeCacheHelper.GetCachedStereoTypeByEntityId(cachedStereoType.SuperStereoTypeId)) {
					cachedStereoTypes.Add(cachedStereoType);
					if (cachedStereoType.SuperStereoTypeId == null) {
						break; // stop if root has been reached
					}
				}
			}

			return cachedStereoTypes;
		}

		private static List<CachedStereoTypeViewModel> GetStereoTypeWithParentsFromContextCache(EntityId contextEntityId, EntityId stereoTypeId) {
			List<CachedStereoTypeViewModel> stereoTypesCache;
			// Each context gets its own list on first use, so stereotypes with the same Id in
			// different contexts do not collide.
			if (!ContextStereoTypeCache.TryGetValue(contextEntityId.ContextId, out stereoTypesCache)) {
				stereoTypesCache = new List<CachedStereoTypeViewModel>();
				ContextStereoTypeCache.Add(contextEntityId.ContextId, stereoTypesCache);
			}

			var cachedStereoTypes = new List<CachedStereoTypeViewModel>();
			if (stereoTypeId != null) {
				for (var cachedStereoType = GetOrLoadStereoType(contextEntityId, stereoTypeId, stereoTypesCache); cachedStereoType != null; cachedStereoType = GetOrLoadStereoType(contextEntityId, cachedStereoType.SuperStereoTypeId, stereoTypesCache)) {
					cachedStereoTypes.Add(cachedStereoType);
					if (cachedStereoType.SuperStereoTypeId == null) {
						break; // stop if root has been reached
					}
				}
			}

			return cachedStereoTypes;
		}

		/// <summary>
		/// Looks up the stereotype by Id and loads it from the server on a miss. If the server
		/// result still lacks it, an empty stereotype with that id is cached, so later calls find
		/// it without another server request.
		/// </summary>
		private static CachedStereoTypeViewModel GetOrLoadStereoType(EntityId contextEntityId, EntityId stereoTypeId, List<CachedStereoTypeViewModel> stereoTypesCache) {
			var cachedStereoType = stereoTypesCache.FirstOrDefault(s => s.EntityId.Id == stereoTypeId.Id);
			if (cachedStereoType != null) {
				return cachedStereoType;
			}

			LoadCachedStereoType(contextEntityId, stereoTypeId, stereoTypesCache);
			cachedStereoType = stereoTypesCache.FirstOrDefault(s => s.EntityId.Id == stereoTypeId.Id);
			if (cachedStereoType == null) {
				cachedStereoType = new CachedStereoTypeViewModel();
				cachedStereoType.Init(stereoTypeId, null);
				stereoTypesCache.Add(cachedStereoType);
			}

			return cachedStereoType;
		}

		private static void LoadCachedStereoType(EntityId contextEntityId, EntityId stereoTypeId, List<CachedStereoTypeViewModel> stereoTypesCache) {
			var inputVm = new ElementViewModel();
			inputVm.Init(contextEntityId, null);
			var contextStereoTypeVm = new ElementViewModel();
			contextStereoTypeVm.Init(stereoTypeId, null);

			// The server operation returns the stereotype chain with its snippets and the
			// context's project and organization names. The result is removed from the view model
			// factory after use, and each returned stereotype replaces any cached entry with the
			// same Id.
			var result = (CachedStereoTypesViewModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.TextSnippetService", "QueryAvailableTextSnippets", inputVm, contextStereoTypeVm, Enumerable.Empty<ViewModel>());
			ViewModelFactory.RemoveViewModelInstanceFromFactory(result, true);
			foreach (var cachedStereoType in result.StereoTypes) {
				var oldStereoType = stereoTypesCache.FirstOrDefault(s => s.EntityId.Id == cachedStereoType.EntityId.Id);
				if (oldStereoType != null) {
					stereoTypesCache.Remove(oldStereoType);
				}
				stereoTypesCache.Add(cachedStereoType);
			}

			// The context id is parsed from the result's EntityId.Id; long.Parse throws if that id
			// is not numeric. An existing built-in entry for the context is kept unchanged.
			var contextId = long.Parse(result.EntityId.Id);
			if (!BuiltInTextSnippetCache.ContainsKey(contextId)) {
				BuiltInTextSnippetCache.Add(contextId, GetBuiltInTextSnippets(result.ContextProjectName, result.ContextProjectShortName, result.ContextOrganizationName, result.ContextOrganizationShortName));
			}
		}

		/// <summary>
		/// Three paths: the current session builds from the active workspace, a cached context list
		/// is reused, and otherwise the names are fetched from the server and the result is cached.
		/// </summary>
		private static List<TextSnippetViewModel> GetBuiltInTextSnippets(EntityId contextEntityId) {
			List<TextSnippetViewModel> builtInTextSnippets;
			if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextEntityId)) {
				builtInTextSnippets = GetBuiltInTextSnippetsForActiveContext();
			} else if (!BuiltInTextSnippetCache.TryGetValue(contextEntityId.ContextId, out builtInTextSnippets)) {
				var inputVm = new ElementViewModel();
				inputVm.Init(contextEntityId, null);

				// Same operation with no stereotype argument; only the context names of the result
				// are used here.
				var result = (CachedStereoTypesViewModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.TextSnippetService", "QueryAvailableTextSnippets", inputVm, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>());
				ViewModelFactory.RemoveViewModelInstanceFromFactory(result, true);

				builtInTextSnippets = GetBuiltInTextSnippets(result.ContextProjectName, result.ContextProjectShortName, result.ContextOrganizationName, result.ContextOrganizationShortName);
				BuiltInTextSnippetCache.Add(contextEntityId.ContextId, builtInTextSnippets);
			}

			return builtInTextSnippets;
		}

		/// <summary>
		/// Without a workspace menu, or without an active project or organization, all names stay
		/// null and only the timestamp and current user snippets are produced. An active project
		/// takes precedence over the organization.
		/// </summary>
		public static List<TextSnippetViewModel> GetBuiltInTextSnippetsForActiveContext() {
			string contextProjectName        = null;
			string contextProjectShortName   = null;
			string contextOrganizationName   = null;
			string contextOrganizationShortName = null;
			if (ApplicationService.WorkspaceMenu != null) {
				if (WorkspaceService.GetActiveProject() is ProjectViewModel activeProject) {
					contextProjectName = activeProject.Name;
					contextProjectShortName = activeProject.ShortName;
					contextOrganizationName = activeProject.OrganizationName;
					contextOrganizationShortName = activeProject.OrganizationShortName;
				} else if (WorkspaceService.GetActiveOrganization() is WorkspaceOrganizationViewModel organization) {
					contextOrganizationName = organization.Name;
					contextOrganizationShortName = organization.ShortName;
				}
			}

			return GetBuiltInTextSnippets(contextProjectName, contextProjectShortName, contextOrganizationName, contextOrganizationShortName);
		}

		/// <summary>
		/// Fixed order with sequential positions; e.g. with a project name and an organization name
		/// only: timestamp 0, current user 1, project name 2, organization name 3.
		/// </summary>
		private static List<TextSnippetViewModel> GetBuiltInTextSnippets(string contextProjectName, string contextProjectShortName, string contextOrganizationName, string contextOrganizationShortName) {
			var builtInTextSnippets = new List<TextSnippetViewModel>();
			builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_TIMESTAMP, null));
			builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_CURRENTUSER, null));
			if (!String.IsNullOrWhiteSpace(contextProjectName)) {
				builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_PROJECTNAME, contextProjectName));
			}
			if (!String.IsNullOrWhiteSpace(contextProjectShortName)) {
				builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_PROJECTSHORTNAME, contextProjectShortName));
			}
			if (!String.IsNullOrWhiteSpace(contextOrganizationName)) {
				builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONNAME, contextOrganizationName));
			}
			if (!String.IsNullOrWhiteSpace(contextOrganizationShortName)) {
				builtInTextSnippets.Add(CreateBuiltInTextSnippet(TEXTSNIPPET_PLACEHOLDER_ORGANIZATIONSHORTNAME, contextOrganizationShortName));
			}

			var position = 0;
			foreach (var builtInTextSnippet in builtInTextSnippets) {
				builtInTextSnippet.Position = position++;
			}

			return builtInTextSnippets;
		}

		/// <summary>
		/// Key holds the constant used by ResolveBuiltInPlaceholder, Name holds its localized text,
		/// and Content is the key's own placeholder, e.g.
		/// "&lt;TEXTSNIPPET_PLACEHOLDER_TIMESTAMP&gt;".
		/// </summary>
		private static TextSnippetViewModel CreateBuiltInTextSnippet(string placeholderConstant, string builtInContent) {
			var builtInTextSnippet = new TextSnippetViewModel();
			builtInTextSnippet.InitNew(null);
			builtInTextSnippet.IsBuiltIn      = true;
			builtInTextSnippet.Name           = NormalizeBuiltInSnippetName(LocalizationService.Localize(placeholderConstant));
			builtInTextSnippet.BuiltInContent = builtInContent;
			builtInTextSnippet.Content        = $"<{placeholderConstant}>";
			builtInTextSnippet.Key            = placeholderConstant;

			return builtInTextSnippet;
		}

		/// <summary>
		/// Character 160 is the non-breaking space; it is replaced by a normal space so localized
		/// names match the same name typed with ordinary spaces.
		/// </summary>
		public static string NormalizeBuiltInSnippetName(string name) {
			return name.Replace(Convert.ToChar(160).ToString(CultureInfo.InvariantCulture), " ");
		}

		private static string GetRtfEscapedUnicode(string input) {
			var result = new StringBuilder();
			foreach (var c in input) {
				switch (c) {
					case '\\':
					case '{':
					case '}':
						result.Append(@"\");
						result.Append(c);
						break;
					default:
						if (c <= 0x7f)
							result.Append(c);
						else if (c <= 0xff) {
							result.Append(@"\'");
							result.Append(Convert.ToUInt32(c).ToString("X").ToLower());
						} else {
							result.Append(@"\u");
							result.Append(Convert.ToUInt32(c));
							result.Append("?");
						}
						break;
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Writes the string into a memory stream with StreamWriter's default encoding, lets
		/// RtfConverter.RebuildRtf process that stream, and reads the returned stream back into a
		/// string.
		/// </summary>
		private static string RebuildRtf(string content) {
			var result = content;

			using (var stream = new MemoryStream()) {
				using (var streamWriter = new StreamWriter(stream)) {
					streamWriter.Write(result);
					streamWriter.Flush();

					using (var rtfStream = new StreamReader(RtfConverter.RebuildRtf(stream))) {
						result = rtfStream.ReadToEnd();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Detection relies only on the "{\rtf1" prefix; any other content is treated as plain
		/// text.
		/// </summary>
		private static bool IsRtf(string content) {
			return content.StartsWith($"{{\\rtf1");
		}
	}
}
