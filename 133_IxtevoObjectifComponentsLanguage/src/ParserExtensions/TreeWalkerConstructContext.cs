/*
 * Holds the shared state for a syntax tree walk, plus a flag test for its options. The constructor
 * starts the package, type and using lists empty and sets the timestamp to the earliest possible
 * value. SyntaxTreeToDatabaseObject starts out null, so SetDatabaseObject stores nothing until a
 * caller assigns a dictionary. The timestamp overloads each ignore a null argument and only ever
 * move the stored value forward.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
    public static class TreeWalkerConstructOptionsExtensions
    {
        public static bool Includes(this TreeWalkerConstructOptions options, TreeWalkerConstructOptions option)
        {
            // True only when every bit set in option is also set in options. For example, options
            // 0b0110 with option 0b0100 masks to 0b0100, which is true, while option 0b1000 masks
            // to 0, which is false. A zero option is always included.
            return (Convert.ToInt32(options) & Convert.ToInt32(option)) == Convert.ToInt32(option);
        }
    }
    public class TreeWalkerConstructContext
    {
        #region Constructor

        public TreeWalkerConstructContext()
        {
            this.ImportedPackages = new List<IPackage>();
            this.ImportedTypes = new List<IType>();
            this.PackageImportUsings = new List<string>();
            // Equal to DateTime.MinValue, so the first real timestamp passed in will replace it.
            this.LatestSourceFileTimeStamp = new DateTime(DateTime.MinValue.Ticks);
        }

        #endregion Constructor
       
        #region Session

        public RiaSession Session
        {
            get;
            set;
        }

        #endregion Session

        #region Options

        public TreeWalkerConstructOptions Options
        {
            get;
            set;
        }

        #endregion Options
        #region ImportedPackages

        public IList<IPackage> ImportedPackages
        {
            get;
            set;
        }

        #endregion ImportedPackages

        #region ImportedTypes

        public IList<IType> ImportedTypes
        {
            get;
            set;
        }

        #endregion ImportedTypes

        #region PackageImportUsings

        // Track PackageImportUsings
        public IList<string> PackageImportUsings
        {
            get;
            // Callers can add to this list but cannot swap in another one.
            private set;
        }

        #endregion PackageImportUsings

        #region SyntaxTreeToDatabaseObject

        public IDictionary<ITree, Object> SyntaxTreeToDatabaseObject
        {
            get;
            set;
        }

        public void SetDatabaseObject(ITree syntaxTree, Object databaseObject)
        {
            // A null map turns recording off, so the pair is dropped without an error.
            if (this.SyntaxTreeToDatabaseObject == null) { return; }

            // The indexer overwrites an earlier entry for the same node instead of throwing as Add
            // would.
            this.SyntaxTreeToDatabaseObject[syntaxTree] = databaseObject;
        }
        #endregion SyntaxTreeToDatabaseObject

        #region LatestSourceFileTimeStamp

        public DateTime LatestSourceFileTimeStamp
        {
            get;
            private set;
        }

        private void AdjustLatestSourceFileTimeStamp(DateTime timeStamp)
        {
            // Keeps a running maximum, and an equal value changes nothing. After 10:00 and then
            // 09:00, the value stays at 10:00.
            if (this.LatestSourceFileTimeStamp < timeStamp)
            {
                this.LatestSourceFileTimeStamp = timeStamp;
            }
        }

        /// <summary>
        /// Each public overload reads the item's TimeStamp and passes it to the private maximum
        /// check.
        /// </summary>
        public void AdjustLatestSourceFileTimeStamp(INamedCode namedCode)
        {
            if (namedCode != null) { this.AdjustLatestSourceFileTimeStamp(namedCode.TimeStamp); }
        }

        public void AdjustLatestSourceFileTimeStamp(ICode code)
        {
            if (code != null) { this.AdjustLatestSourceFileTimeStamp(code.TimeStamp); }
        }

        public void AdjustLatestSourceFileTimeStamp(IElement element)
        {
            if (element != null) { this.AdjustLatestSourceFileTimeStamp(element.TimeStamp); }
        }

        public void AdjustLatestSourceFileTimeStamp(FileItem fileItem)
        {
            if (fileItem != null) { this.AdjustLatestSourceFileTimeStamp(fileItem.TimeStamp); }
        }

        public void AdjustLatestSourceFileTimeStamp(ElementPosition elementPosition)
        {
            if (elementPosition != null) { this.AdjustLatestSourceFileTimeStamp(elementPosition.TimeStamp); }
        }

        #endregion LatestSourceFileTimeStamp
    }
}
