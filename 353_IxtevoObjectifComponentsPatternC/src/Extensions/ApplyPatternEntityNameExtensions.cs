/*
 * Renames an element created by applying a pattern so that its name does not clash with the names
 * of its siblings. ReplaceEntityName first decides whether the element may skip placeholder
 * substitution. If it may not, the name goes through PatternPlaceholderUpdater and then to the
 * first type-specific setter that accepts the element, with SetEntityName as the fallback. The
 * setters collect the names of same-kind siblings under the element's owner through
 * GetOtherEntities. They append a counter suffix " (n)" until the name, and for some kinds also
 * the technical name, no longer collides. File, directory and document names have path-invalid
 * characters replaced with underscores.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
  /// <summary>
  /// Each bool setter can also be called on its own and returns false when given null, which is
  /// what lets ReplaceEntityName chain them.
  /// </summary>
  internal static class ApplyPatternEntityNameExtensions
  {
    /// <summary>
    /// Query properties are the first kind that skips substitution; on import they get the given
    /// name unchanged, even when it is blank.
    /// </summary>
    private static bool WithoutSubstitutionQueryCheck(IElement elementToCheck) => elementToCheck is QueryProperty;

    /// <summary>
    /// Covers the other cases that skip substitution: view type compositions and extensions, the
    /// domain dependency whose SubtypeName equals the literal below, relationships with an empty
    /// name, and customized view types whose owner is not a package. The checks run in order and
    /// the first match returns true.
    /// </summary>
    private static bool WithoutSubstitutionEntityCheck(IElement elementToCheck)
    {
      if (elementToCheck is CustomizedViewTypeComposition || elementToCheck is CustomizedViewTypeExtension)
        return true;

      var domainDependency = elementToCheck as IDomainDependency;
      if (domainDependency?.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
      {
        return true;
      }

      // Only unnamed relationships skip substitution here; a named relationship goes on to
      // substitution.
      if (elementToCheck.Name == String.Empty && IsRelationship(elementToCheck))
        return true;

      return elementToCheck is CustomizedViewType && !(elementToCheck.Owner is IPackage);
    }

    /// <summary>
    /// An entity that is not an IElement is ignored. isImportExecute decides both how the skip
    /// cases behave and which UpdateNamePlaceholders overload runs. The import path does not
    /// replace the identifier placeholder, so identifier is only read when isImportExecute is
    /// false.
    /// </summary>
    public static void ReplaceEntityName(this ApplyPatternInfo patternInfo, object entity, string newName, bool isImportExecute, string identifier)
    {
      var newBoundaryEntity = entity as IElement;
      if (newBoundaryEntity == null)
      {
        return;
      }

      // This runs before any substitution below. It passes the owner's HierarchicalOwnerId, or
      // null when the element has no owner.
      patternInfo.SetCurrentTargetEntityNamePlaceholderValue(newBoundaryEntity.Owner?.HierarchicalOwnerId);

      if (isImportExecute)
      {
        // On import, an element that skips substitution gets newName directly and nothing else
        // runs.
        if (SetNameWithoutSubstitution(newBoundaryEntity, newName))
        {
          return;
        }
      }
      else
      {
        // Outside import, an element that skips substitution returns with its name unchanged, so
        // newName is not applied at all.
        if (CanSetNameWithoutSubstitution(newBoundaryEntity))
        {
          return;
        }
      }

      // User-defined name placeholders are replaced by plain string substitution first. Predefined
      // dynamic placeholders are then matched by regex, ignoring case.
      var valueWithSubstitution = isImportExecute
        ? PatternPlaceholderUpdater.UpdateNamePlaceholders(patternInfo, newName)
        : PatternPlaceholderUpdater.UpdateNamePlaceholders(patternInfo, newName, identifier);

      // A failed cast gives null, so each setter returns false and the chain moves on until one
      // kind matches. An element that implements several of these interfaces is named by the
      // earliest setter, so reordering the chain changes the result.
      if (SetPackageNewNameAndTechnicalName(newBoundaryEntity as IPackage, valueWithSubstitution))
      {
        return;
      }

      if (SetClassNewNameAndTechnicalName(newBoundaryEntity as IClass, valueWithSubstitution))
      {
        return;
      }

      if (SetMethodNewNameAndTechnicalName(newBoundaryEntity as IMethod, valueWithSubstitution))
      {
        return;
      }

      if (SetAttributeNewNameAndTechnicalName(newBoundaryEntity as IAttribute, valueWithSubstitution))
      {
        return;
      }

      if (SetClassPropertyNewNameAndTechnicalName(newBoundaryEntity as IClassProperty, valueWithSubstitution))
      {
        return;
      }

      if (SetFileProductNewNameAndTechnicalName(newBoundaryEntity as FileProduct, valueWithSubstitution))
      {
        return;
      }

      if (SetDirectoryProductNewNameAndTechnicalName(newBoundaryEntity as DirectoryProduct, valueWithSubstitution))
      {
        return;
      }

      if (SetDomainEntityName(newBoundaryEntity as IDomainElement, valueWithSubstitution))
      {
        return;
      }

      if (SetDiagramName(newBoundaryEntity as IAbstractDiagram, valueWithSubstitution))
      {
        return;
      }

      // Documents and templates reach this point only if no setter above accepted them; they are
      // cleaned here and then named by SetEntityName.
      if (newBoundaryEntity is Document || newBoundaryEntity is DocumentTemplate)
      {
        // Not allowed path characters are replaced in document names.
        valueWithSubstitution = ReplaceNotAllowedPathCharacters(valueWithSubstitution);
      }

      SetEntityName(newBoundaryEntity, valueWithSubstitution);
    }

    /// <summary>
    /// The character set comes from Path.GetInvalidFileNameChars and depends on the platform.
    /// Unlike the set in PatternPlaceholderUpdater, it keeps the directory separator, so a/b
    /// becomes a_b.
    /// </summary>
    private static readonly char[] _notAllowedPathCharacters = Path.GetInvalidFileNameChars();

    private static bool SetNameWithoutSubstitution(IElement newBoundaryEntity, string newName)
    {
      if (WithoutSubstitutionQueryCheck(newBoundaryEntity))
      {
        newBoundaryEntity.Name = newName;
        return true;
      }

      if (WithoutSubstitutionEntityCheck(newBoundaryEntity))
      {
        // A name made only of whitespace is stored as an empty string.
        newBoundaryEntity.Name = string.IsNullOrWhiteSpace(newName) ? string.Empty : newName;
        return true;
      }

      return false;
    }

    private static bool CanSetNameWithoutSubstitution(IElement newBoundaryEntity)
    {
      return WithoutSubstitutionQueryCheck(newBoundaryEntity) || WithoutSubstitutionEntityCheck(newBoundaryEntity);
    }

    /// <summary>
    /// Each sibling's Name fills both halves of its pair, and technical-name constraints are off.
    /// The technical result is discarded and only Name is set.
    /// </summary>
    public static bool SetDirectoryProductNewNameAndTechnicalName(DirectoryProduct newBoundaryEntity, string nameWithPossiblyInvalidCharacters)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var safeName = ReplaceNotAllowedPathCharacters(nameWithPossiblyInvalidCharacters);

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.Name)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        safeName,
        false,
        out var newSemanticName,
        out _);

      newBoundaryEntity.Name = newSemanticName;
      return true;
    }

    public static bool SetFileProductNewNameAndTechnicalName(FileProduct newBoundaryEntity, string nameWithPossiblyInvalidCharacters)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var safeName = ReplaceNotAllowedPathCharacters(nameWithPossiblyInvalidCharacters);

      // Only the names of sibling file products are collected; DragDropService picks the unique
      // name.
      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(child => child.Name).ToList();
      newBoundaryEntity.Name = DragDropService.GetUniqueFileProductName(semanticAndTechnicalNames, safeName);
      return true;
    }

    /// <summary>
    /// Classes, methods, attributes and class properties all work this way: they collect sibling
    /// (Name, TechnicalName) pairs, turn technical-name constraints on, and write both names back.
    /// Siblings have the same static interface type, for example other IClass entries under the
    /// same owner.
    /// </summary>
    public static bool SetClassNewNameAndTechnicalName(IClass newBoundaryEntity, string newName)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.TechnicalName)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        newName,
        true,
        out var newSemanticName,
        out var newTechnicalName);
      newBoundaryEntity.Name = newSemanticName;
      newBoundaryEntity.TechnicalName = newTechnicalName;
      return true;
    }

    public static bool SetMethodNewNameAndTechnicalName(IMethod newBoundaryEntity, string newName)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.TechnicalName)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        newName,
        true,
        out var newSemanticName,
        out var newTechnicalName);
      newBoundaryEntity.Name = newSemanticName;
      newBoundaryEntity.TechnicalName = newTechnicalName;
      return true;
    }

    public static bool SetAttributeNewNameAndTechnicalName(IAttribute newBoundaryEntity, string newName)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.TechnicalName)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        newName,
        true,
        out var newSemanticName,
        out var newTechnicalName);
      newBoundaryEntity.Name = newSemanticName;
      newBoundaryEntity.TechnicalName = newTechnicalName;
      return true;
    }

    public static bool SetClassPropertyNewNameAndTechnicalName(IClassProperty newBoundaryEntity, string newName)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.TechnicalName)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        newName,
        true,
        out var newSemanticName,
        out var newTechnicalName);
      newBoundaryEntity.Name = newSemanticName;
      newBoundaryEntity.TechnicalName = newTechnicalName;
      return true;
    }

    /// <summary>
    /// Packages pass false, so the technical name is the substituted name itself, or the same
    /// suffixed string when there is a collision.
    /// </summary>
    public static bool SetPackageNewNameAndTechnicalName(IPackage newBoundaryEntity, string newName)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var semanticAndTechnicalNames = GetOtherEntities(newBoundaryEntity).Select(
        child =>
          new KeyValuePair<string, string>(child.Name, child.TechnicalName)).ToList();
      semanticAndTechnicalNames.GetUniqueNameAndTechnicalName(
        newName,
        false,
        out var newSemanticName,
        out var newTechnicalName);
      newBoundaryEntity.Name = newSemanticName;
      newBoundaryEntity.TechnicalName = newTechnicalName;
      return true;
    }

    /// <summary>
    /// A candidate collides if any pair has the same semantic name or the same technical name.
    /// Example: existing (Order, Order), candidate Order, constraints off: the fast path fails, the
    /// counter becomes 1, and both names become Order (1). With constraints on, each round passes
    /// the suffixed string to CreateTechnicalName, so the suffix is added before the constraint is
    /// applied.
    /// </summary>
    public static void GetUniqueNameAndTechnicalName(this IList<KeyValuePair<string, string>> semanticAndTechnicalNames,
      string newNameCandidate, bool forceTechnicalNameConstraints,
      out string newSemanticName, out string newTechnicalName)
    {
      var tempTechnicalName = forceTechnicalNameConstraints
        ? GetConstrainedTechnicalName(newNameCandidate)
        : newNameCandidate;

      // With no collision, the candidate and its technical name, constrained or not, are returned
      // without a suffix.
      if (!semanticAndTechnicalNames.Any(kvp => kvp.Key == newNameCandidate || kvp.Value == tempTechnicalName))
      {
        newSemanticName = newNameCandidate;
        newTechnicalName = tempTechnicalName;
        return;
      }

      // The counter is incremented before it is used, so the first suffix tried is (1).
      long counter = 0;
      string semanticName;
      string technicalName;
      do
      {
        counter++;
        semanticName = $"{newNameCandidate} ({counter})";
        technicalName = $"{newNameCandidate} ({counter})";
        if (forceTechnicalNameConstraints)
        {
          technicalName = GetConstrainedTechnicalName(technicalName);
        }
      } while (semanticAndTechnicalNames.Any(kvp => kvp.Key == semanticName || kvp.Value == technicalName));

      newSemanticName = semanticName;
      newTechnicalName = technicalName;
    }

    /// <summary>
    /// Siblings count only when the FullName of their runtime type matches exactly, so an instance
    /// of a subclass does not clash with its base type. Relationships get an empty list and keep
    /// the candidate name unchanged.
    /// </summary>
    public static void SetEntityName(IElement newBoundaryEntity, string newNameCandidate)
    {
      var entityTypeName = newBoundaryEntity.GetType().FullName;

      var semanticNames = IgnoreUniqueNameCheck(newBoundaryEntity)
        ? new List<string>()
        : GetOtherEntities(newBoundaryEntity)
          .Where(e => e.GetType().FullName == entityTypeName)
          .Select(
            child => child.Name).ToList();

      newBoundaryEntity.Name = GetUniqueName(semanticNames, newNameCandidate);
    }

    /// <summary>
    /// Domain elements are compared only with siblings that share the same SubtypeName, so two
    /// subtypes can carry equal names.
    /// </summary>
    public static bool SetDomainEntityName(IDomainElement newBoundaryEntity, string newNameCandidate)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var domainTypeName = newBoundaryEntity.SubtypeName;

      var semanticNames = GetOtherEntities(newBoundaryEntity)
        .Where(e => e.SubtypeName == domainTypeName)
        .Select(
          child => child.Name).ToList();

      newBoundaryEntity.Name = GetUniqueName(semanticNames, newNameCandidate);
      return true;
    }

    /// <summary>
    /// Diagrams follow the same rule, grouped by their own SubtypeName.
    /// </summary>
    public static bool SetDiagramName(IAbstractDiagram newBoundaryEntity, string newNameCandidate)
    {
      if (newBoundaryEntity == null)
      {
        return false;
      }

      var diagramTypeName = newBoundaryEntity.SubtypeName;

      var semanticNames = GetOtherEntities(newBoundaryEntity)
        .Where(e => e.SubtypeName == diagramTypeName)
        .Select(child => child.Name)
        .ToList();

      newBoundaryEntity.Name = GetUniqueName(semanticNames, newNameCandidate);
      return true;
    }

    /// <summary>
    /// Only names are compared. Example: with existing names A and A (1) and candidate A, both are
    /// taken, the counter reaches 2, and A (2) is returned.
    /// </summary>
    private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
    {
      var newName = newNameCandidate;

      if (!existingNames.Contains(newName))
      {
        return newName;
      }

      long counter = 1;
      newName = $"{newNameCandidate} ({counter})";

      while (existingNames.Contains(newName))
      {
        counter++;
        newName = $"{newNameCandidate} ({counter})";
      }

      return newName;
    }

    /// <summary>
    /// Both the no-collision path and the suffix loop use this, so they apply the same constraint.
    /// </summary>
    private static string GetConstrainedTechnicalName(string technicalName)
    {
      return RenameElementService.CreateTechnicalName(technicalName);
    }

    /// <summary>
    /// Each forbidden character in turn is replaced with an underscore; every other character
    /// stays, so the length does not change.
    /// </summary>
    private static string ReplaceNotAllowedPathCharacters(string inputString)
    {
      var cleanedString = _notAllowedPathCharacters.Aggregate(
        inputString,
        (current, notAllowedChar) => current.Replace(notAllowedChar, '_'));

      return cleanedString;
    }

    /// <summary>
    /// Siblings are the owner's OwnedElements of the requested type. The element itself is excluded
    /// by Id, so keeping its current name does not count as a collision.
    /// </summary>
    private static IEnumerable<TEntityType> GetOtherEntities<TEntityType>(TEntityType context)
      where TEntityType : IElement
    {
      return context.Owner.OwnedElements.OfType<TEntityType>().Where(
        c =>
          c.Id != context.Id);
    }

    /// <summary>
    /// These nine relationship interfaces both allow the empty-name skip and skip the uniqueness
    /// check in SetEntityName.
    /// </summary>
    private static bool IsRelationship(IElement elementToCheck)
    {
      return elementToCheck is IActorGeneralization
             || elementToCheck is IGeneralisation
             || elementToCheck is IUseCaseGeneralization
             || elementToCheck is IDependsRelationship
             || elementToCheck is IAggregation
             || elementToCheck is IAssociation
             || elementToCheck is IExtendsRelationship
             || elementToCheck is IUsesRelationship
             || elementToCheck is ICommunicatesRelationship;
    }

    private static bool IgnoreUniqueNameCheck(IElement newBoundaryEntity)
    {
      return IsRelationship(newBoundaryEntity);
    }
  }
}
