/*
 * Customises the create form for test cases when it is opened with a context tag such as
 * "DeriveTestCaseFromReq|" followed by a requirement id. Each of the three form overrides splits
 * the tag on '|'. An override acts only when there are exactly two parts and the first is
 * DeriveTestCaseFromReq; an empty tag, another part count or another first part falls back to the
 * base behaviour. In the derive case the form gets a prefilled test case template linked to the
 * requirement. It is limited to the TestCase stereotype and always requests the properties the
 * template fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.Extensions
{
    public class TestCaseFormExtension : FormExtensionBase<TestCase>
    {
        public override object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }

            // Example: "DeriveTestCaseFromReq|42" splits into "DeriveTestCaseFromReq" and "42". A
            // tag with no bar gives one part and a tag with two bars gives three, and both go to
            // the base.
            var contextTagStrings = contextTag.Split('|');
            if (contextTagStrings.Length != 2)
            {
                return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }
            
            switch (contextTagStrings[0])
            {
                case "DeriveTestCaseFromReq":
                    // The context entity serves as the target package only if it is an IPackage;
                    // otherwise null is passed and no name collision check is made.
                    return CreateDeriveTestCaseFromReqTemplate(session, contextTagStrings[1], contextEntity as IPackage);
                default:
                    return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
            }
        }
        
        public override IStereoType GetStereoTypeRestriction(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }
            
            var contextTagStrings = contextTag.Split('|');
            if (contextTagStrings.Length != 2)
            {
                return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }
            
            switch (contextTagStrings[0])
            {
                case "DeriveTestCaseFromReq":
                    return session.GetGlobalStereoTypeByName("TestCase");
                default:
                    return base.GetStereoTypeRestriction(session, contextEntity, contextTag);
            }
        }
        
        public override IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }
            
            var contextTagStrings = contextTag.Split('|');
            if (contextTagStrings.Length != 2)
            {
                return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }
            
            switch (contextTagStrings[0])
            {
                case "DeriveTestCaseFromReq":
                    // These are the properties the derived template sets: its outgoing verify
                    // relationships, its name and its description.
                    return new List<RequestedProperty>
                    {
                        new RequestedProperty("TestCaseVerifyReqRshps", RelationshipType.Outgoing, true),
                        new RequestedProperty("Name"),
                        new RequestedProperty("Description")
                    };
                default:
                    return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
            }
        }
        
        private TestCase CreateDeriveTestCaseFromReqTemplate(RiaSession session, string contextRequirementId, IPackage targetPackage)
        {
            // The second tag part is treated as the string form of the requirement's id, resolved
            // as an IDomainElement and wrapped as a Requirement; an unknown id or a wrapper of
            // another type leaves contextRequirement null.
            var requirementId = new RiaFramework.RiaViewData.EntityId(typeof(IDomainElement), contextRequirementId);
            var contextRequirement = session.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                session.QueryEntity<IDomainElement>(requirementId)) as Requirement;

            var verifyReqStereoType = session.GetGlobalStereoTypeByName("TestCaseVerifyReqRshp");

            if (contextRequirement == null)
            {
                // No template is produced when the requirement cannot be resolved, although the
                // stereotype lookup above has already run.
                return null;
            }
            
            // The requirement's Content becomes the description. Its name, made unique within the
            // target package, becomes the test case name.
            var testCase = new TestCase(session)
            {
                Name = GetNewTestCaseName(session, contextRequirement.Name, targetPackage), Description = contextRequirement.Content
            };
            // The relationship is not returned; the caller reaches it only through its links,
            // which make the test case both parent and source and the requirement the target.
            var verifyReqRShip = new TestCaseVerifyReqRshp(session);
            verifyReqRShip.StereoType = verifyReqStereoType;
            verifyReqRShip.ParentTestCase = testCase;
            verifyReqRShip.SourceTestCase = testCase;
            verifyReqRShip.TargetRequirement = contextRequirement;

            return testCase;
        }

        public string GetNewTestCaseName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            // Without a package the list of existing names is empty, so the source name comes back
            // unchanged.
            var existingNames = targetPackage != null
                ? targetPackage.GetChildTestCases(session).Select(req => req.Name).ToList()
                : new List<string>();

            return GetUniqueName(existingNames, sourceName);
        }

        /// <summary>
        /// Appends " (n)" with the smallest n from 1 that is not taken, matching whole strings
        /// exactly. Example: with "Login" and "Login (1)" existing, the candidate "Login" becomes
        /// "Login (2)".
        /// </summary>
        private string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            var candidate = newNameCandidate;
            if (!existingNames.Contains(candidate))
            {
                return candidate;
            }

            long i = 1;
            candidate = string.Format("{0} ({1})", newNameCandidate, i);
            while (existingNames.Contains(candidate))
            {
                i++;
                candidate = string.Format("{0} ({1})", newNameCandidate, i);
            }

            return candidate;
        }
    }
}
