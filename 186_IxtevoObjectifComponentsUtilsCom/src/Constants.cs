using System;
using System.IO;

namespace Ixtevo.Objectif.Components.UtilsComponent.Constants
{
    public static class PATH
    {
        /// <summary>
        /// BaseDirectory keeps its trailing separator, so Path.Combine below joins without adding
        /// another one.
        /// </summary>
        public static readonly string INSTALL_PATH = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string FRIENDLY_NAME = AppDomain.CurrentDomain.FriendlyName;
        /// <summary>
        /// For the default application domain FriendlyName is normally the executable's file name,
        /// so this is the full path of the running program.
        /// </summary>
        public static readonly string APP_FULL_NAME = Path.Combine(INSTALL_PATH, FRIENDLY_NAME);

        public static readonly string TMP_DIRECTORY = Path.GetTempPath();
        /// <summary>
        /// Both folders sit below the user's temp path and are shared by every running instance.
        /// </summary>
        public static readonly string TMP_DOC_DIRECTORY = Path.Combine(Path.GetTempPath(), @"ixteVo\Documents");
        public static readonly string TMP_EXPORT_DIRECTORY = Path.Combine(Path.GetTempPath(), @"ixteVo\Export");

        /// <summary>
        /// Runs once, before the first use of any member of this class. If a directory cannot be
        /// created, the exception surfaces as a TypeInitializationException and the class stays
        /// unusable for the rest of the process.
        /// </summary>
        static PATH()
        {
            // Directory.CreateDirectory also creates the parent folder, and it does nothing if the
            // folder already exists.
            if(!Directory.Exists(TMP_DOC_DIRECTORY))
            {
                Directory.CreateDirectory(TMP_DOC_DIRECTORY);
            }

            if (!Directory.Exists(TMP_EXPORT_DIRECTORY))
            {
                Directory.CreateDirectory(TMP_EXPORT_DIRECTORY);
            }
        }

        /// <summary>
        /// Builds the per-document folder name but does not create the folder; callers must create
        /// it. For example, systemId "S1" and documentId "D2" give TMP_DOC_DIRECTORY\S1_D2. A null
        /// argument formats as empty text, which gives "_D2".
        /// </summary>
        public static string GetTmpDocDirectory(string systemId, string documentId)
        {
            return Path.Combine(TMP_DOC_DIRECTORY, String.Format(@"{0}_{1}", systemId, documentId));
        }
    }

    /// <summary>
    /// The private constructor only blocks instances, so the class is used as a holder of static
    /// values.
    /// </summary>
    public class LANGUAGE
    {
        private LANGUAGE()
        {
        }

        /// <summary>
        ///  undefined/base language
        /// </summary>
        public static readonly string UNDEFINED = "";

        /// <summary>
        /// Modeling
        /// </summary>
        public static readonly string MODELING = "Modeling.Modeling";

        /// <summary>
        /// CSharp
        /// </summary>
        public static readonly string CSHARP = "CSharp.CSharp";
    }

    public class STEREOTYPE
    {
        private STEREOTYPE()
        {
        }

        /// <summary>
        /// Platform Independent Model
        /// </summary>
        public static readonly string PIM = "Platform Independent Model";

        /// <summary>
        /// Platform Specific Model
        /// </summary>
        public static readonly string PSM = "Platform Specific Model";

        /// <summary>
        /// Specification
        /// </summary>
        public static readonly string SPECIFICATION = "Specification";

        /// <summary>
        /// Class
        /// </summary>
        public static readonly string CLASS = "Class";

        /// <summary>
        /// Method
        /// </summary>
        public static readonly string METHOD = "Method";

        /// <summary>
        /// Attribute
        /// </summary>
        public static readonly string ATTRIBUTE = "Attribute";

        /// <summary>
        /// Property
        /// </summary>
        public static readonly string PROPERTY = "Property";

        /// <summary>
        /// Package
        /// </summary>
        public static readonly string PACKAGE = "Package";

        /// <summary>
        /// State
        /// </summary>
        public static readonly string STATE = "State";

        /// <summary>
        /// Import
        /// </summary>
        public static readonly string IMPORT = "Import";

        /// <summary>
        /// StateMachine
        /// </summary>
        public static readonly string STATEMACHINE = "StateMachine";

        /// <summary>
        /// Aggregation
        /// </summary>
        public static readonly string AGGREGATION = "Aggregation";

        /// <summary>
        /// ElementComposition
        /// </summary>
        public static readonly string ELEMENT_COMPOSITION = "ElementComposition";

        /// <summary>
        /// Association
        /// </summary>
        public static readonly string ASSOCIATION = "Association";

        /// <summary>
        /// DependsRelationship
        /// </summary>
        public static readonly string DEPENDENCY = "DependsRelationship";

        /// <summary>
        /// SourceFile for PIM over Development
        /// </summary>
        public static readonly string FILE = "SourceFile";

        /// <summary>
        /// CodeFile for PIM over Development
        /// </summary>
        public static readonly string CODE_FILE = "CodeFile";

        /// <summary>
        /// BinaryFile for PIM over Development
        /// </summary>
        public static readonly string BINARY_FILE = "BinaryFile";


        /// <summary>
        /// HibernateFile for PIM over Development
        /// </summary>
        public static readonly string HIBERNATE_FILE = "HibernateFile";

        /// <summary>
        /// SystemExportFile for PIM over Development
        /// </summary>
        public static readonly string SYSTEM_EXPORT_FILE = "SystemExportFile";

        /// <summary>
        /// XMLFile for PIM over Development
        /// </summary>
        public static readonly string XML_FILE = "XMLFile";

        /// <summary>
        /// TextFile for PIM over Development
        /// </summary>
        public static readonly string TEXT_FILE = "TextFile";

        /// <summary>
        /// Document for PIM over Development
        /// </summary>
        public static readonly string DOCUMENT_COMPOSITION = "DocumentComposition";
    }

    /// <summary>
    /// These values are the same strings as the matching STEREOTYPE entries, so comparisons between
    /// the two sets line up.
    /// </summary>
    public class PROFILE
    {
        private PROFILE()
        {
        }

        /// <summary>
        /// Platform Independent Model
        /// </summary>
        public static readonly string PIM = "Platform Independent Model";

        /// <summary>
        /// Platform Specific Model
        /// </summary>
        public static readonly string PSM = "Platform Specific Model";

        /// <summary>
        /// Specification
        /// </summary>
        public static readonly string SPECIFICATION = "Specification";
    }

    public class PROPERTY_TYPE
    {
        private PROPERTY_TYPE()
        {
        }

    }
}
