/*
 * Copies test cases from a source project into a target package as generic domain elements,
 * identified only by subtype name strings. A source whose name matches an existing target test
 * case is mapped to it in the import cache and nothing else happens. Otherwise a new test case is
 * created. Its stereotype is mapped and rights are checked. An identifier is generated and stored
 * as a property, five named properties are copied, and the element is saved. User-defined
 * properties are then copied, its steps are created with their positions, and the mapping is
 * cached. Named values live in property rows with several typed value slots, and copying one
 * copies every slot.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject {
  internal class DeriveRequirementsTestCaseSynchronizer : DeriveRequirementsElementSynchronizer {
    private const string CreateLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_TestCaseCreated";
    public DeriveRequirementsTestCaseSynchronizer(RiaSession session, Project sourceProject, Project targetProject, DeriveRequirementsImportCache cache, DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer) : base(session, sourceProject, targetProject, cache, stereotypeSynchronizer) { }

    public void Synchronize(IDomainElement sourceTestCase, IPackage targetPackage, IList<IDomainElement> existingTestCases) {
      // The first test case whose name is equal under C#'s ordinal string equality wins if the
      // target has duplicates.
      IDomainElement existingTestCase = existingTestCases.FirstOrDefault(tc => tc.Name == sourceTestCase.Name);
      if (existingTestCase != null) {
        _cache.AddTargetTestCaseId(sourceTestCase.Id, existingTestCase.Id);
        return;
      }

      Create(sourceTestCase, targetPackage);
    }

    private void Create(IDomainElement sourceTestCase, IPackage targetPackage) {
      IStereoType targetStereoType = _stereotypeSynchronizer.GetTargetStereoType(sourceTestCase.StereoType);
      AssertRightsToCreateElement(targetPackage, targetStereoType);
      // No typed wrapper is used, so the subtype name string is what marks this element as a test
      // case.
      IDomainElement targetTestCase = new IDomainElement {
        Owner = targetPackage,
        SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
        StereoType = targetStereoType,
        Name = sourceTestCase.Name
      };
      // The identifier is stored as an "Identifier" property row instead of a field on the
      // element.
      string identifier = IdentifierGeneration.GenerateIdentifier(_session, targetTestCase.StereoType, targetTestCase, true);
      SetDomainElementProperty(targetTestCase, "Identifier", identifier);
      UpdateCommonTestCaseProperties(sourceTestCase, targetTestCase);
      _session.SaveOrUpdate(targetTestCase);
      DeriveImportLogEntry logEntry = new DeriveImportLogEntry(DeriveImportResult.Created).AddLocalizableMessage(CreateLocalizationKey, targetTestCase.Name);
      UpdateUserDefinedProperties(sourceTestCase, targetTestCase, logEntry);
      // Steps are created after the test case is saved, because each step uses it as owner.
      CreateTestCaseSteps(sourceTestCase, targetTestCase);
      // The mapping is recorded only after all steps are created, so a failure inside a step
      // leaves this source unmapped.
      _cache.AddTargetTestCaseId(sourceTestCase.Id, targetTestCase.Id);

      AddLogEntry(logEntry);
    }

    private void UpdateCommonTestCaseProperties(IDomainElement sourceTestCase, IDomainElement targetTestCase) {
      UpdateDomainElementProperty(sourceTestCase, targetTestCase, "Description");
      UpdateDomainElementProperty(sourceTestCase, targetTestCase, "ExpectedOutputs");
      UpdateDomainElementProperty(sourceTestCase, targetTestCase, "PostConditions");
      UpdateDomainElementProperty(sourceTestCase, targetTestCase, "PreConditions");
      UpdateDomainElementProperty(sourceTestCase, targetTestCase, "TestInputs");
    }

    private void CreateTestCaseSteps(IDomainElement sourceTestCase, IDomainElement targetTestCase) {
      // Only children with the test-case-step subtype are copied; other child elements are
      // ignored.
      IEnumerable<IDomainElement> sourceTestCaseSteps = sourceTestCase.DomainElements.Where(de => de.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep");
      foreach (IDomainElement sourceTestCaseStep in sourceTestCaseSteps) {
        CreateTestCaseStep(targetTestCase, sourceTestCaseStep);
      }
    }

    private void CreateTestCaseStep(IDomainElement targetTestCase, IDomainElement sourceTestCaseStep) {
      // The step stereotype is mapped like the parent's, but no separate rights check is made for
      // steps.
      IDomainElement targetTestCaseStep = new IDomainElement() {
        Name = sourceTestCaseStep.Name,
        StereoType = _stereotypeSynchronizer.GetTargetStereoType(sourceTestCaseStep.StereoType),
        Owner = targetTestCase,
        SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep"
      };
      _session.SaveOrUpdate(targetTestCaseStep);
      UpdateCommonTestCaseStepProperties(targetTestCaseStep, sourceTestCaseStep);
      SetTestCaseStepPosition(targetTestCaseStep, sourceTestCaseStep);
    }

    private void UpdateCommonTestCaseStepProperties(IDomainElement targetTestCaseStep, IDomainElement sourceTestCaseStep) {
      // IsDeleted is copied as is, so steps marked deleted in the source are still created and
      // keep that flag.
      UpdateDomainElementProperty(sourceTestCaseStep, targetTestCaseStep, "IsDeleted");
      UpdateDomainElementProperty(sourceTestCaseStep, targetTestCaseStep, "StepDescription");
    }

    private void SetTestCaseStepPosition(IDomainElement targetTestCaseStep, IDomainElement sourceTestCaseStep) {
      ElementPosition sourceElementPosition = sourceTestCaseStep.ElementPosition;
      // If the source step has no position, no position row is created for the target step.
      if (sourceElementPosition == null) {
        return;
      }

      ElementPosition elementPosition = new ElementPosition() {
        Element = targetTestCaseStep,
        Position = sourceElementPosition.Position
      };
      _session.SaveOrUpdate(elementPosition);
    }

    /// <summary>
    /// If the source lacks the property, the target is left untouched and no property is created
    /// for it. If it exists, all seven value slots are copied whether set or not. For example, a
    /// source "Description" with ValueAsString "x" yields a target "Description" whose string is
    /// "x" and whose other slots match the source's.
    /// </summary>
    private void UpdateDomainElementProperty(IDomainElement sourceTestCase, IDomainElement targetTestCase, string propertyName) {
      IDomainElementProperty sourceProperty = GetDomainElementProperty(sourceTestCase, propertyName);
      if (sourceProperty == null) {
        return;
      }

      IDomainElementProperty targetProperty = GetOrCreateDomainElementProperty(targetTestCase, propertyName);
      targetProperty.ValueAsBool = sourceProperty.ValueAsBool;
      targetProperty.ValueAsByteArray = sourceProperty.ValueAsByteArray;
      targetProperty.ValueAsDateTime = sourceProperty.ValueAsDateTime;
      targetProperty.ValueAsDouble = sourceProperty.ValueAsDouble;
      targetProperty.ValueAsLong = sourceProperty.ValueAsLong;
      targetProperty.ValueAsRtf = sourceProperty.ValueAsRtf;
      targetProperty.ValueAsString = sourceProperty.ValueAsString;
      targetTestCase.Touch();
    }

    /// <summary>
    /// Sets only the string slot; other slots of an existing property keep their values.
    /// </summary>
    private void SetDomainElementProperty(IDomainElement context, string propertyName, string value) {
      IDomainElementProperty property = GetOrCreateDomainElementProperty(context, propertyName);
      property.ValueAsString = value;
      property.Touch();
    }

    /// <summary>
    /// A new property is linked to its element only through DomainElement, with every value slot
    /// left at its default.
    /// </summary>
    private IDomainElementProperty GetOrCreateDomainElementProperty(IDomainElement context, string propertyName) {
      IDomainElementProperty existingProperty = GetDomainElementProperty(context, propertyName);
      if (existingProperty != null) {
        return existingProperty;
      }

      return new IDomainElementProperty() {
        PropertyName = propertyName,
        DomainElement = context
      };
    }

    /// <summary>
    /// Returns the first property with exactly this name, or null when there is none.
    /// </summary>
    private IDomainElementProperty GetDomainElementProperty(IDomainElement context, string propertyName) {
      return context.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
    }
  }
}
