/*
 * Gives a read-only, revision-level view of a test case: it holds an IDomainElementRevision
 * together with the RiaSession it belongs to and exposes the revision's content as typed
 * properties. Scalar fields are looked up by name in the instance's DomainElementProperties and
 * fall back to an empty string or 0 when absent. Each relationship list is rebuilt on every read
 * by filtering one of the instance's collections (DiagramElements, DomainElements, Dependencies,
 * Servers or Clients) on an exact SubtypeName. Every match is wrapped in a revision wrapper that
 * receives the same session. The two owner properties return Parent directly when it already has
 * the wanted type and otherwise query EntityService with the owner's Id and
 * ContextRevisionPointId.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// These attributes tie this revision class to TestCaseEntityWrapper.TestCase and name
    /// IDomainElementRevision as the revision interface it wraps. This matches the type the
    /// constructor requires for its instance argument.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(TestCaseEntityWrapper.TestCase))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class TestCaseRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Holds the session given at construction. It is passed on to every child wrapper and to
        /// each EntityService call below, so every object reached from this wrapper works against
        /// the same session. Only the constructor assigns it.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Repräsentiert das an diese Wrapper-Klasse geknüpfte Domäneninstanz
        /// </summary>
        public IDomainElementRevision Instance
        {
            // The wrapped revision. Only the constructor assigns it, and the constructor rejects
            // null, so every getter reads the same object for the whole lifetime of the wrapper.
            get;
            private set;
        }

        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // Returns 0 when Instance is null instead of throwing. Version uses the same
                // guard.
                return Instance != null ? Instance.Id : 0L;
            }
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0L;
            }
        }

        /// <summary>
        /// Returns the wrapped revision itself, not a copy, so callers of the base-class API get
        /// the same object that Instance exposes.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Der Name des Businessobjektes auf Entwicklungszeitbasis.
        /// </summary>
        [DomainElementInstanceProperty()]
        public String Name
        {
            get
            {
                // Unlike Id and Version, this reads through Instance without a null guard.
                // StereoType and AllProperties below do the same.
                return Instance.Name;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="StereoType"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="AllProperties"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                // Hands back the instance's ReadOnlyCollection as it is, so callers cannot add or
                // remove entries through this property.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Both arguments are required. The base constructor is called without arguments, so all
        /// state specific to this wrapper comes from the two assignments below.
        /// </summary>
        public TestCaseRevision(RiaSession session, IDomainElementRevision instance) : base()
        {
            // The session is checked before the instance, so when both are null the exception
            // names "session".
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            // Both values are stored only after both checks have passed.
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Eine Beschreibung für den Testfall.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string result = "";
                // Takes the first entry whose PropertyName equals "Description" exactly, using
                // ordinal and case-sensitive string comparison. If several entries share that
                // name, the earliest one in the collection's order wins.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // Returns an empty string when there is no entry or when its ValueAsRtf is null,
                // so callers never get null. A value held only in another ValueAs field of the
                // entry is not read here. The result is raw RTF text, which matches the
                // LargeTextFormat("RTF") attribute above.
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Alle Vorbedingungen, die das Testfall spezifizieren.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string PreConditions
        {
            get
            {
                string result = "";
                // Uses the same lookup as Description but keys on "PreConditions". It returns the
                // raw RTF, or an empty string when the entry or its RTF value is missing.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PreConditions");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Alle Testeingaben, die der Testfall spezifiziert.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string TestInputs
        {
            get
            {
                string result = "";
                // Uses the same RTF lookup keyed on "TestInputs". The getter keeps no cache, so
                // each read scans DomainElementProperties again.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestInputs");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Alle Nachbedingungen, die das Testfall spezifizieren.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string PostConditions
        {
            get
            {
                string result = "";
                // Uses the same RTF lookup keyed on "PostConditions". A missing entry and a null
                // ValueAsRtf both give an empty string.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PostConditions");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Alle erwartete Bedingungen zum Ende der Testfall-Ausführung
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string ExpectedOutputs
        {
            get
            {
                string result = "";
                // Uses the same RTF lookup keyed on "ExpectedOutputs". The key string has to match
                // the stored PropertyName character for character.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpectedOutputs");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
        }

        /// <summary>
        /// Eine Nummer um das Testfall eindeutig zu identifizieren.
        /// </summary>
        [DomainElementProperty()]
        public String Identifier
        {
            get
            {
                string result = "";
                // Unlike the RTF fields above, this reads ValueAsString. For example, an entry
                // "Identifier" whose ValueAsString is "TC-12" gives "TC-12". If no such entry
                // exists, or its string value is null, the result is an empty string.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseNodes"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseNodeRevision")]
        public virtual IList<TestCaseNodeRevision> TestCaseNodes
        {
            get
            {
                // Builds a new list and new wrapper objects on every read. Changes to the returned
                // list do not reach the model, and two reads give lists whose wrappers are
                // different objects.
                IList<TestCaseNodeRevision> result = new List<TestCaseNodeRevision>();

                // Returns an empty list instead of throwing when there is no instance. The other
                // list getters use the same guard.
                if (Instance == null)
                {
                    return result;
                }

                // OfType first keeps only IAbstractDiagramNodeRevision items, and then the
                // SubtypeName must equal the TestCaseNode wrapper type name rather than this
                // Revision class's name. For example, diagram elements [node A of subtype
                // TestCaseNode, node B of another subtype, a non-node C] give one wrapper, for A.
                // Order follows DiagramElements.
                foreach (var diaElement in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode"))
                {
                    result.Add(new TestCaseNodeRevision(RiaSession, diaElement));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseScenarios"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseScenarioRevision")]
        public virtual IList<TestCaseScenarioRevision> TestCaseScenarios
        {
            get
            {
                IList<TestCaseScenarioRevision> result = new List<TestCaseScenarioRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // DomainElements is not narrowed with OfType, so SubtypeName alone selects the
                // scenarios. Each match is passed to TestCaseScenarioRevision along with this
                // session.
                foreach (var domElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario"))
                {
                    result.Add(new TestCaseScenarioRevision(RiaSession, domElement));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ChildTestCaseVerifyReqRshps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqRshpRevision")]
        public virtual IList<TestCaseVerifyReqRshpRevision> ChildTestCaseVerifyReqRshps
        {
            get
            {
                IList<TestCaseVerifyReqRshpRevision> result = new List<TestCaseVerifyReqRshpRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // The Child lists read Dependencies. An entry must both implement
                // IDomainDependencyRevision and carry the TestCaseVerifyReqRshp subtype name.
                // Entries that fail either test are silently skipped.
                foreach (var dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp"))
                {
                    result.Add(new TestCaseVerifyReqRshpRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ParentPackage"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision ParentPackage
        {
            get
            {
                // The null-conditional covers a null Instance, and a missing Parent also returns
                // null instead of throwing.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                // When Parent already implements IPackageRevision, it is returned directly and no
                // query is made.
                if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision concreteOwner)
                {
                    return concreteOwner;
                }
                // Otherwise the owner is fetched again through EntityService, passing this
                // session, the owner's Id and its ContextRevisionPointId. The query result is
                // returned unchanged, so whatever QueryEntity yields for a non-package owner
                // reaches the caller.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseVerifyReqRshps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqRshpRevision")]
        public virtual IList<TestCaseVerifyReqRshpRevision> TestCaseVerifyReqRshps
        {
            get
            {
                IList<TestCaseVerifyReqRshpRevision> result = new List<TestCaseVerifyReqRshpRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // This has the same subtype filter as ChildTestCaseVerifyReqRshps but draws from
                // Servers instead of Dependencies. The two lists are built independently and can
                // differ for the same test case.
                foreach (var dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp"))
                {
                    result.Add(new TestCaseVerifyReqRshpRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ActDiagramRefinesTestCaseRshps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesTestCaseRshpRevision")]
        public virtual IList<IDomainEntityWrapper> ActDiagramRefinesTestCaseRshps
        {
            get
            {
                var result = new List<IDomainEntityWrapper>();
                // Casts Instance to IElementRevision before reading Clients. The null-conditional
                // turns a null Instance into a null deps, which then yields an empty list.
                var deps = ((IElementRevision)this.Instance)?.Clients;
                if (deps == null)
                {
                    return result;
                }
                // The subtype name here belongs to the ModelActivity component rather than the
                // TestCase component. Only dependencies carrying exactly that name are kept.
                foreach (var dependency in deps.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    // Builds each wrapper through EntityService.GetWrapperInstance from a type
                    // name string instead of a constructor. That is why the list is typed
                    // IDomainEntityWrapper and this class never refers to
                    // ActDiagramRefinesTestCaseRshpRevision as a type. Callers must cast the
                    // elements themselves.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActDiagramRefinesTestCaseRshpRevision", dependency));
                }
                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ParentAsPattern"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision ParentAsPattern
        {
            get
            {
                // Reads the same Parent as ParentPackage. Only the target type, PatternRevision,
                // differs.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                // An owner that is already a PatternRevision is returned as it is.
                if (owner is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision concreteOwner)
                {
                    return concreteOwner;
                }
                // Other owners are re-queried by Id and ContextRevisionPointId, in the same way as
                // in ParentPackage.
                return EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ChildTestCaseAttachRships"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseAttachRshipRevision")]
        public virtual IList<TestCaseAttachRshipRevision> ChildTestCaseAttachRships
        {
            get
            {
                IList<TestCaseAttachRshipRevision> result = new List<TestCaseAttachRshipRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Attach relationships owned as Dependencies. Each dependency whose subtype name
                // is TestCaseAttachRship becomes one TestCaseAttachRshipRevision sharing this
                // session.
                foreach (var dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
                {
                    result.Add(new TestCaseAttachRshipRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseAttachRships"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseAttachRshipRevision")]
        public virtual IList<TestCaseAttachRshipRevision> TestCaseAttachRships
        {
            get
            {
                IList<TestCaseAttachRshipRevision> result = new List<TestCaseAttachRshipRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // This is the Servers-side counterpart of ChildTestCaseAttachRships and uses the
                // same subtype name. It is evaluated separately from that list.
                foreach (var dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship"))
                {
                    result.Add(new TestCaseAttachRshipRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ChildTestCaseVerifyUseCaseRshps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseRshpRevision")]
        public virtual IList<TestCaseVerifyUseCaseRshpRevision> ChildTestCaseVerifyUseCaseRshps
        {
            get
            {
                IList<TestCaseVerifyUseCaseRshpRevision> result = new List<TestCaseVerifyUseCaseRshpRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Verify-use-case relationships are drawn from Dependencies. The exact subtype
                // name decides membership, and non-dependency items are dropped by OfType.
                foreach (var dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
                {
                    result.Add(new TestCaseVerifyUseCaseRshpRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseVerifyUseCaseRshps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseRshpRevision")]
        public virtual IList<TestCaseVerifyUseCaseRshpRevision> TestCaseVerifyUseCaseRshps
        {
            get
            {
                IList<TestCaseVerifyUseCaseRshpRevision> result = new List<TestCaseVerifyUseCaseRshpRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Reads the same subtype from Servers. As with the other Servers lists, items that
                // are not IDomainDependencyRevision are ignored.
                foreach (var dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp"))
                {
                    result.Add(new TestCaseVerifyUseCaseRshpRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ChildAssociatedProjectUsers"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseAssociatedProjectUserRevision")]
        public virtual IList<TestCaseAssociatedProjectUserRevision> ChildAssociatedProjectUsers
        {
            get
            {
                IList<TestCaseAssociatedProjectUserRevision> result = new List<TestCaseAssociatedProjectUserRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Associated project users are drawn from Dependencies through the
                // TestCaseAssociatedProjectUser subtype name. Each one is wrapped with this
                // session.
                foreach (var dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
                {
                    result.Add(new TestCaseAssociatedProjectUserRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="AssociatedProjectUsers"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseAssociatedProjectUserRevision")]
        public virtual IList<TestCaseAssociatedProjectUserRevision> AssociatedProjectUsers
        {
            get
            {
                IList<TestCaseAssociatedProjectUserRevision> result = new List<TestCaseAssociatedProjectUserRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Servers-side list of the same subtype. It is rebuilt on each read, like every
                // other list here.
                foreach (var dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
                {
                    result.Add(new TestCaseAssociatedProjectUserRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="TestCaseSteps"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseStepRevision")]
        public virtual IList<TestCaseStepRevision> TestCaseSteps
        {
            get
            {
                IList<TestCaseStepRevision> result = new List<TestCaseStepRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Steps come from DomainElements and are filtered only by SubtypeName, as the
                // scenarios are. The list keeps the order of DomainElements and is not sorted by
                // any Position value.
                foreach (var domElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep"))
                {
                    result.Add(new TestCaseStepRevision(RiaSession, domElement));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="ChildPredecessorTestCases"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlFlowRevision")]
        public virtual IList<TestCaseControlFlowRevision> ChildPredecessorTestCases
        {
            get
            {
                IList<TestCaseControlFlowRevision> result = new List<TestCaseControlFlowRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // TestCaseControlFlow dependencies are read from three sources. This one uses
                // Dependencies, PredecessorTestCases uses Servers and SuccessorTestCases uses
                // Clients. Each list wraps TestCaseControlFlowRevision objects and not test cases.
                foreach (var dependency in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlowRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="PredecessorTestCases"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlFlowRevision")]
        public virtual IList<TestCaseControlFlowRevision> PredecessorTestCases
        {
            get
            {
                IList<TestCaseControlFlowRevision> result = new List<TestCaseControlFlowRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // The Servers-side control flows are exposed as predecessors. The same flow
                // dependency can show up here and in another list if it appears in both source
                // collections.
                foreach (var dependency in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlowRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        /// <summary>
        /// Dieses Property stammt aus <see cref="SuccessorTestCases"/>.
        /// Weitergehende Informationen in dessen Dokumentation.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlFlowRevision")]
        public virtual IList<TestCaseControlFlowRevision> SuccessorTestCases
        {
            get
            {
                IList<TestCaseControlFlowRevision> result = new List<TestCaseControlFlowRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // The Clients-side control flows are exposed as successors. Like
                // ActDiagramRefinesTestCaseRshps, this reads Clients, but it wraps each match with
                // a constructor directly.
                foreach (var dependency in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow"))
                {
                    result.Add(new TestCaseControlFlowRevision(RiaSession, dependency));
                }

                return result;
            }
        }

        [DomainElementProperty()]
        public long Position
        {
            get
            {
                long result = 0L;
                // Looks up the "Position" entry in the same way as the text fields but reads
                // ValueAsLong. There is no null guard on Instance here.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Position");
                // A missing entry and a ValueAsLong without a value both give 0, so a stored 0
                // cannot be told apart from no value. For example, ValueAsLong 3 gives 3 and null
                // gives 0.
                if (property != null)
                {
                    if (property.ValueAsLong.HasValue)
                    {
                        result = property.ValueAsLong.Value;
                    }
                }
                return result;
            }
        }
    }
}
