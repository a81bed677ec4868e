/*
 * Holds composite format templates for the import log: run start and end, import steps,
 * per-product messages for sequential and for parallel imports, and warnings. Each call must pass
 * at least as many arguments as the highest placeholder index plus one, or string.Format throws a
 * FormatException. Leading spaces set the nesting depth shown in the log, from two for a step to
 * five for a parallel chunk.
 */
namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    public class LogMessages
    {
        /*  
         *  BaseMessages 
         */ 
        public const string ImportStart =                   "Starting import of in-Step BLUE elements.";
        public const string ImportFinished =                "Import of in-Step BLUE elements finished.";

        /* 
         *  Import Steps
         */

        public const string ImportStepReadMetatypes =       "  reading context metatypes";
        public const string ImportStepReadMetatypesEnd =    "  ... reading context metatypes finished";

        public const string ImportStepReadRootProduct =     "  reading root product increment";
        public const string ImportStepReadRootProductEnd =  "  ... reading root product increment finished";

        /// <summary>
        /// These take the [s:] value as their only argument; the Rsh variants take one value and
        /// then the [s:] value, and CountEnd takes two values printed before "relationship(s)".
        /// </summary>
        public const string ImportStepRelationships =       "  importing relationships [s: {0}]";
        public const string ImportStepRelationshipsEnd =    "  ... importing relationships finished [s: {0}]";
        public const string ImportStepRelationshipsFail =   "  ... importing relationships failed [s: {0}]";
        public const string ImportStepRelationshipsRsh =    "    processing {0} relationships [s: {1}]";
        public const string ImportStepRelationshipsCountEnd="    ... {0} {1} relationship(s) were imported";
        public const string ImportStepRelationshipsRshEnd = "    ... processing {0} relationships finished [s: {1}]";

        /// <summary>
        /// The count comes first and the product increment count second; the End variants take only
        /// the imported count.
        /// </summary>
        public const string ImportStepFiles =               "  importing {0} file(s) of {1} product increment(s)";
        public const string ImportStepFilesEnd =            "  ... importing files finished. {0} file(s) were imported.";

        public const string ImportStepRequirements =        "  importing {0} requirement(s) of {1} product increment(s)";
        public const string ImportStepRequirementsEnd =     "  ... importing requirements finished. {0} requirement(s) were imported.";

        /*
         * Sequantial Import Step Messages
         */ 

        public const string ImportProductFiles =            "   importing {0} file(s) of '{1}' with id {2} [s: {3}]";
        /// <summary>
        /// The start message takes count, name, id, then the [s:] value, while End takes name, id,
        /// count, then [s:], and Fail drops the count; the requirement messages below follow the
        /// same orders.
        /// </summary>
        public const string ImportProductFilesEnd =         "   ... importing files of '{0}' with id {1} finished. {2} files(s) were imported [s: {3}]";
        public const string ImportProductFilesFail =        "   ... importing files of '{0}' with id {1} failed [s: {2}]";

        public const string ImportProductReq =              "   importing {0} requirement(s) of '{1}' with id {2} [s: {3}]";
        public const string ImportProductReqEnd =           "      ... importing requirements of '{0}' with id {1} finished. {2} requirement(s) were imported [s: {3}]";
        public const string ImportProductReqFail =          "   ... importing requirements of '{0}' with id {1} failed [s: {2}]";

        /*
         * Parallel Import Step Messages
         */

        public const string ParImportProductFiles =         "   importing {0} file(s) of '{1}' with id {2}";
        /// <summary>
        /// The parallel summary lines carry no [s:] value; only the step lines do.
        /// </summary>
        public const string ParImportProductFilesEnd =      "   ... importing files of '{0}' with id {1} finished. {2} file(s) were imported";
        /// <summary>
        /// Step lines add the step number and total as {2} and {3}, so step 2 of 5 prints "import
        /// step 2/5"; the End variant puts the imported count in {4} and the [s:] value in {5}.
        /// </summary>
        public const string ParImportProductFilesStep =     "     '{0}' with id {1}, import step {2}/{3} of files [s: {4}]";
        public const string ParImportProductFilesStepEnd =  "     '{0}' with id {1}, import step {2}/{3} of files finished. {4} file(s) were imported [s: {5}]";
        public const string ParImportProductFilesStepFail = "     '{0}' with id {1}, import step {2}/{3} of files failed [s: {4}]";

        public const string ParImportProductReq =           "   importing {0} requirement(s) of '{1}' with id {2}";
        public const string ParImportProductReqEnd =        "   ... importing requirements of '{0}' with id {1} finished. {2} requirement(s) were imported";
        public const string ParImportProductReqStep =       "     '{0}' with id {1}, import step {2}/{3} of requirements [s: {4}]";
        public const string ParImportProductReqStepEnd =    "     '{0}' with id {1}, import step {2}/{3} of requirements finished. {4} requirement(s) were imported [s: {5}]";
        public const string ParImportProductReqStepFail =   "     '{0}' with id {1}, import step {2}/{3} of requirements failed [s: {4}]";

        /* 
         * Warnings
         */ 

        public const string ImportFilesNoAccessWarning =    "   ... file '{0}' with id '{1}' of '{2}' could not be accessed.";

        /// <summary>
        /// Takes four values: file, requirement name, requirement id and owning product.
        /// </summary>
        public const string ImportReqNoAccessWarning =      "   ... file '{0}' of requirement '{1}' with id '{2}' of '{3}' could not be accessed.";
        public const string ImportReqNoFormattedText =      "   ... could not read formatted text for property '{0}' of requirement '{1}' with id '{2}' of '{3}'. Plain text will be saved.";

        /// <summary>
        /// These take only the property and the file, with no product context.
        /// </summary>
        public const string ImportReadFlowDocReadError =    "   ... Could not read formatted text for property '{0}' from file '{1}'";
        public const string ImportReadFlowDocRtfError =     "   ... Could not retrieve rtf for property '{0}' from file '{1}'";
    }
}
