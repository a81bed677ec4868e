/*
 * Adds to Pattern a query that picks out the pattern's domain elements tagged as test cases and
 * wraps each one in a TestCase bound to the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
  [EntityWrapperExtension(typeof (Pattern))]
  public static class TestCaseEntityWrapperPatternExt
  {
    [ExtensionMethodWrapperType(typeof (TestCase))]
    [Subsets(typeof (IElement), "DomainElements")]
    public static IList<TestCase> GetPatternTestCases(this Pattern pattern, RiaSession session)
    {
      IList<TestCase> testCaseList = new List<TestCase>();
      // Selection is by exact SubtypeName string, so elements of any other subtype are skipped,
      // and an empty pattern yields an empty list rather than null.
      foreach (IDomainElement domainElement in Enumerable.Where<IDomainElement>(pattern.DomainElements, p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
        testCaseList.Add(new TestCase(session, domainElement));
      return testCaseList;
    }
  }
}
