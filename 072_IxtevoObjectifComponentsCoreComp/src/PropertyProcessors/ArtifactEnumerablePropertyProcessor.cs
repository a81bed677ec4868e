/*
 * Handles enumerable properties whose names encode a source collection and a stereotype as
 * "Collection|StereoType". A new item becomes an Artifact or an ArtifactRelationship with an empty
 * name, the stereotype resolved from the property name, and a generated identifier. Adds and
 * removes are forwarded to the subsets processor under the source collection name. A name without
 * '|' produces no item and no change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors
{
		public class ArtifactEnumerablePropertyProcessor : IEnumerablePropertyProcessor
	{
		private readonly RiaSession _session;
		private readonly SubsetsAttributeEnumerablePropertyProcessor _subsetsAttributeProcessor;

		public ArtifactEnumerablePropertyProcessor(RiaSession session, SubsetsAttributeEnumerablePropertyProcessor subsetsAttributeProcessor)
		{
			_session = session;
			_subsetsAttributeProcessor = subsetsAttributeProcessor;
		}

		public object CreateItemForEnumerableProperty(object propertyOwner, string propertyName, Type propertyType)
		{
			var stereoTypeName = GetStereoTypeNameFromPropertyName(propertyName);
			var artifactPropertyName = GetSourceCollectionNameFromPropertyName(propertyName);

			IElement result;

			switch (artifactPropertyName)
			{
				case "Artifacts":
					result = new Artifact();
					break;
				case "ArtifactRelationships":
				case "ClientArtifactRelationships":
				case "ServerArtifactRelationships":
					result = new ArtifactRelationship();
					break;
				default:
					// No artifacts
					return null;
			}

			result.Name = string.Empty;
			// The concrete entity type name selects the base stereotype, Artifact or
			// ArtifactRelationship; the result is null when no stereotype matches.
			result.StereoType = GetStereoTypeByName(_session, result.GetType().FullName, stereoTypeName);

			var artifact = result as Artifact;
			if (artifact != null)
			{
				// Identifier generation receives the stereotype assigned just above, so that
				// assignment must come first. The same call is repeated for relationships because
				// the two entity types are handled separately.
				artifact.Identifier = IdentifierGeneration.GenerateIdentifier(
					_session,
					artifact.StereoType,
					_session.GetContextOrDefault(),
					true);
			}

			var artifactRelationship = result as ArtifactRelationship;
			if (artifactRelationship != null)
			{
				artifactRelationship.Identifier = IdentifierGeneration.GenerateIdentifier(
					_session,
					artifactRelationship.StereoType,
					_session.GetContextOrDefault(),
					true);
			}

			return result;
		}

		public void AddItemsToEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToAdd)
		{
			var artifactPropertyName = GetSourceCollectionNameFromPropertyName(propertyName);
			if (string.IsNullOrEmpty(artifactPropertyName))
				return;

			_subsetsAttributeProcessor.AddItemsToEnumerableProperty(propertyOwner, artifactPropertyName, propertyValue, itemsToAdd);
		}

		public void RemoveItemsFromEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToRemove)
		{
			var artifactPropertyName = GetSourceCollectionNameFromPropertyName(propertyName);
			if (string.IsNullOrEmpty(artifactPropertyName))
				return;

			_subsetsAttributeProcessor.RemoveItemsFromEnumerableProperty(propertyOwner, artifactPropertyName, propertyValue, itemsToRemove);
		}

		internal static string GetStereoTypeNameFromPropertyName(string propertyName)
		{
			// For "Artifacts|Requirement" this gives "Requirement". With several bars only the
			// last segment counts, and a name without a bar is returned whole.
			return propertyName.Contains('|') ? propertyName.Split('|').Last() : propertyName;
		}

		internal static string GetSourceCollectionNameFromPropertyName(string propertyName)
		{
			// For "Artifacts|Requirement" this gives "Artifacts". Without a bar it returns null,
			// which the callers treat as a property they do not handle.
			return propertyName.Contains('|') ? propertyName.Split('|').First() : null;
		}

		public static bool TryGetSourceCollectionNameFromPropertyName(string propertyName, out string artifactPropertyName)
		{
			artifactPropertyName = GetSourceCollectionNameFromPropertyName(propertyName);
			return artifactPropertyName != null;
		}

		private IStereoType GetStereoTypeByName(RiaSession session, string objectifType, string stereoTypeName)
		{
			// The bool result is ignored; only whether baseStereoType came back null matters.
			IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, objectifType, out var baseStereoType);

			if (baseStereoType == null)
				return null;

			// A name equal to the base stereotype's name returns it without searching
			// sub-stereotypes.
			if (stereoTypeName == baseStereoType.Name)
				return baseStereoType;

			// Sub-stereotypes are looked up in the project, or in the organization when there is
			// no project. The first one with an exactly matching name wins, and null is returned
			// otherwise.
			var context = session.GetProjectOrDefault() ?? session.GetOrganizationOrDefault() as IElement;
			return baseStereoType.GetAllSubStereoTypesForContext(session, context).FirstOrDefault(st => st.Name == stereoTypeName);
		}
	}
}
