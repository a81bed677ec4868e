/*
 * Finds the classes that implement the two node extension interfaces when the type is first
 * initialized, then sends diagram requests to them. The scan covers exported non-abstract classes
 * in the listed search locations and keeps only types that implement the interface and have a
 * public parameterless constructor. For each request, every stored type is instantiated anew and
 * asked IsValid. Adding a node runs every extension that accepts, while creating a node stops at
 * the first one that accepts and returns its id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaDiagramServices
{
    public class RiaDiagramService
    {
        /// <summary>
        /// These are filled in scan order and read by the Execute methods, so that order decides
        /// which extension runs first.
        /// </summary>
        private static readonly List<TypeInfo> _knownAddNodeToDiagramExtensions = new List<TypeInfo>();
        private static readonly List<TypeInfo> _knownCreateNodeExtensions = new List<TypeInfo>();

        private static readonly AssemblySearchOption[] _searchOptions =
        {
            default(AssemblySearchOption),
            AssemblySearchOption.ApplicationDirectory,
            AssemblySearchOption.ComponentsDirectories
        };

        static RiaDiagramService()
        {
            Init();
        }

        /// <summary>
        /// The body is empty, because touching any static member runs the static constructor, and
        /// with it the scan, if it has not run yet.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Each call appends whatever the scan finds to the lists that are already filled, without
        /// removing duplicates.
        /// </summary>
        public static void Init()
        {
            CollectAddNodeToDiagramExtensions();
            CollectCreateNodeExtensions();
        }

        private static void CollectAddNodeToDiagramExtensions()
        {
            foreach (TypeInfo ext in AssemblyReader.GetExportedNonAbstractClasses(new[] {typeof(IAddNodeToDiagramExtension)}, _searchOptions))
            {
                if (!typeof(IAddNodeToDiagramExtension).IsAssignableFrom(ext.Type))
                {
                    continue;
                }

                // This constructor check matters because dispatch later builds instances through
                // the default constructor.
                if (ext.Type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }

                _knownAddNodeToDiagramExtensions.Add(ext);
            }
        }

        private static void CollectCreateNodeExtensions()
        {
            foreach (TypeInfo ext in AssemblyReader.GetExportedNonAbstractClasses(new[] {typeof(ICreateNodeExtension)}, _searchOptions))
            {
                if (!typeof(ICreateNodeExtension).IsAssignableFrom(ext.Type))
                {
                    continue;
                }

                if (ext.Type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }

                _knownCreateNodeExtensions.Add(ext);
            }
        }

        public static void ExecuteAddNodeToDiagram(RiaSession session, object contextEntity, object contextDiagram, IFormNodeView formNodeViewData)
        {
            foreach (TypeInfo knownAddNodeToDiagramExtension in _knownAddNodeToDiagramExtensions)
            {
                // A new instance is built for each request, so extensions keep no state between
                // calls.
                IAddNodeToDiagramExtension extension = (IAddNodeToDiagramExtension)knownAddNodeToDiagramExtension.InvokeDefaultConstructor();
                if (!extension.IsValid(session, contextDiagram))
                {
                    continue;
                }

                extension.AddNodeToDiagram(session, contextEntity, contextDiagram, formNodeViewData);
            }
        }

        public static EntityId ExecuteCreateNode(RiaSession session, object contextEntity, object contextDiagram, IFormNodeView formNodeViewData)
        {
            // The first extension whose IsValid accepts the context entity creates the node, and
            // any later ones are never built.
            foreach (TypeInfo knownCreateNodeExtension in _knownCreateNodeExtensions)
            {
                ICreateNodeExtension extension = (ICreateNodeExtension)knownCreateNodeExtension.InvokeDefaultConstructor();
                if (!extension.IsValid(session, contextEntity))
                {
                    continue;
                }

                return extension.CreateNode(session, contextEntity, contextDiagram, formNodeViewData);
            }

            // This is reached when the list is empty or no extension accepts.
            return null;
        }
    }
}
