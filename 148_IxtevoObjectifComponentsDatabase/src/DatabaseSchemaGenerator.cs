/*
 * Builds SQL Server scripts from the NHibernate mappings in compiled entity assemblies. The
 * script-writing constructor runs the whole pipeline. GetNHibernateScripts prepares assembly
 * resolution, loads the assemblies and produces raw create and drop statements.
 * GetCustomizedScripts turns those into create, drop and delete-all-rows texts, and the
 * constructor writes them to three files when given exactly three paths. Create scripts are
 * reordered so procedures, triggers and types run after tables and a schema-version row. Drop
 * scripts are reordered so they are removed before the tables.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseSchemaGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
    using Ixtevo.RiaFramework.RiaAssemblyService;

    using NHibernate.Cfg;
    using NHibernate.Classic;
    using NHibernate.Dialect;

    /// <summary>
    /// Deriving from MarshalByRefObject lets instances be created in another AppDomain and called
    /// through a proxy.
    /// </summary>
    public class DatabaseSchemaGenerator : MarshalByRefObject
    {
        #region Constructors

        public DatabaseSchemaGenerator()
        {
        }

        /// <summary>
        /// scriptPaths are taken in the order create, drop, delete; with any other count the
        /// scripts are built but nothing is written, and a null list throws at the Count check.
        /// </summary>
        public DatabaseSchemaGenerator(
            string generatedBaseDirectory,
            IEnumerable<string> generatedEntityAssembliesFilePaths,
            List<string> scriptPaths)
        {
            string[] createScriptlines;
            string[] dropScriptlines;

            this.GetNHibernateScripts(generatedBaseDirectory, generatedEntityAssembliesFilePaths, out createScriptlines, out dropScriptlines);

            string createScript = string.Empty;
            string dropScript = string.Empty;
            string deleteScript = string.Empty;
            
            // createScriptlines is reversed in place by this call.
            this.GetCustomizedScripts(createScriptlines, dropScriptlines, out createScript, out dropScript, out deleteScript);

            if (scriptPaths.Count == 3)
            {
                WriteScriptsToFile(scriptPaths[0], createScript);
                WriteScriptsToFile(scriptPaths[1], dropScript);
                WriteScriptsToFile(scriptPaths[2], deleteScript);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters: the resolver and the AssemblyLoader search path must be set up before the
        /// entity assemblies and their NHibernate dependencies are loaded.
        /// </summary>
        public void GetNHibernateScripts(
            string generatedBaseDirectory,
            IEnumerable<string> generatedEntityAssembliesFilePaths,
            out string[] generateSchema,
            out string[] dropSchema)
        {
            if (generatedEntityAssembliesFilePaths == null)
            {
                throw new ArgumentNullException("generatedEntityAssembliesFilePaths");
            }

            if (generatedBaseDirectory == null)
            {
                throw new ArgumentNullException("generatedBaseDirectory");
            }

            AssemblyLoaderInitializer.AttachResolveHandler(generatedBaseDirectory);
            AppendAssemblyLoaderAssemblyPath(generatedBaseDirectory);
            InitNHibernateConfiguration(generatedEntityAssembliesFilePaths, out generateSchema, out dropSchema);
        }

        /// <summary>
        /// The create array is reversed in place, so the caller's array ends up in reverse order.
        /// Delete statements therefore come out in reverse creation order: tables created A then B
        /// give "delete from B; delete from A;". Null or empty inputs leave the matching outputs
        /// empty.
        /// </summary>
        public void GetCustomizedScripts(string[] createSchemalines, string[] dropSchemalines, out string createScript, out string dropScript, out string deleteScript)
        {
            createScript = string.Empty;
            dropScript = string.Empty;
            deleteScript = string.Empty;

            if (createSchemalines != null && createSchemalines.Length > 0)
            {
                createScript = SaveDbSchemaFile(createSchemalines);

                Array.Reverse(createSchemalines);
                deleteScript = SaveDeleteRecordScript(createSchemalines);
            }

            if (dropSchemalines != null && dropSchemalines.Length > 0)
            {
                dropScript = SaveDropTablesScript(dropSchemalines);
            }
        }
        
        private static void AppendAssemblyLoaderAssemblyPath(string baseDirectoryFullName)
        {
            AssemblyLoader.AppendAssemblyPaths(new DirectoryInfo(baseDirectoryFullName), false);
        }
        
        /// <summary>
        /// Every listed assembly is loaded, but only those exporting a type that implements
        /// ILifecycle are added to the NHibernate configuration. Throws when no assembly carries a
        /// usable UpgradeSchemaToVersionAttribute.
        /// </summary>
        private static void InitNHibernateConfiguration(IEnumerable<string> entityAssembliesFilePaths, out string[] generateSchema, out string[] dropSchema)
        {
            Configuration configuration = new Configuration();
            List<Assembly> entityAssemblies = new List<Assembly>();
            foreach (string path in entityAssembliesFilePaths)
            {
                entityAssemblies.Add(Assembly.LoadFrom(path));
            }

            UpgradeSchemaToVersionAttribute upgradeSchemaToVersionAttribute = GetUpgradeSchemaToVersionAttribute(entityAssemblies);

            if (upgradeSchemaToVersionAttribute == null)
            {
                throw new Exception("Can't determine the schemaName and UpgradeToSchemaVersion for the Create-Script");
            }
            
            foreach (Assembly assembly in entityAssemblies)
            {
                if (assembly.GetExportedTypes().Any(e => typeof(ILifecycle).IsAssignableFrom(e)))
                {
                    configuration.AddAssembly(assembly);
                }
            }

            IList<string> generatedSchema = new List<string>();
            IList<string> procedures = new List<string>();
            IList<string> types = new List<string>();
            // Procedures and triggers must start their own batch in SQL Server, so they and the
            // types are held back and appended after the tables, each preceded by "GO". Types come
            // before procedures. Other lines get a terminating semicolon.
            foreach (string line in configuration.GenerateSchemaCreationScript(Dialect.GetDialect()).Where(line => line != null))
            {
                if (line.StartsWith("CREATE PROCEDURE", StringComparison.OrdinalIgnoreCase)
                    || line.StartsWith("CREATE TRIGGER", StringComparison.OrdinalIgnoreCase))
                {
                    procedures.Add(line);
                }
                else if (line.StartsWith("CREATE TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    types.Add(line);
                }
                else
                {
                    generatedSchema.Add(line + ";");
                }
            }

            // For SchemaName "Core" and version 5 this yields VALUES (<reserved
            // id>,1,0,'Core',5,GETDATE()). The row is added after all table statements and before
            // the types.
            string dBSchemaScript = string.Format(@"INSERT INTO [dbo].[DatabaseSchema] ([DatabaseSchemaID],[Version],[SemanticVersion],[SchemaName],[SchemaNumber],[LastUpgradedAt]) VALUES ({0},1,0,'{1}',{2},GETDATE())", ReservedDatabaseIds.DatabaseSchemaEntryId, upgradeSchemaToVersionAttribute.SchemaName, upgradeSchemaToVersionAttribute.UpgradeToSchemaVersion);
            generatedSchema.Add(dBSchemaScript + ";");
            
            foreach (string line in types)
            {
                generatedSchema.Add("GO");
                generatedSchema.Add(line + ";");
            }

            foreach (string line in procedures)
            {
                generatedSchema.Add("GO");
                generatedSchema.Add(line + ";");
            }

            generateSchema = generatedSchema.ToArray();

            // The three lists are emptied and reused to collect the drop statements.
            generatedSchema.Clear();
            types.Clear();
            procedures.Clear();

            IList<string> droppedSchema = new List<string>();
            foreach (string line in configuration.GenerateDropSchemaScript(Dialect.GetDialect()).Where(line => line != null))
            {
                // Matches anywhere in the line, not just at the start. Drop output orders
                // procedures and triggers first, then types, then everything else, which reverses
                // the create order for those objects.
                if (line.IndexOf("DROP PROCEDURE ", StringComparison.OrdinalIgnoreCase) >= 0
                    || line.IndexOf("DROP TRIGGER ", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    procedures.Add(line);
                }
                else if (line.IndexOf("DROP TYPE ", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    types.Add(line);
                }
                else
                {
                    droppedSchema.Add(line);
                }
            }

            foreach (string line in procedures)
            {
                generatedSchema.Add(line);
            }

            foreach (string line in types)
            {
                generatedSchema.Add(line);
            }

            foreach (string line in droppedSchema)
            {
                generatedSchema.Add(line);
            }

            dropSchema = generatedSchema.ToArray();
        }

        /// <summary>
        /// Scans assemblies in the given order and returns the first attribute with a non-empty
        /// SchemaName and a non-negative version, or null if none qualifies.
        /// </summary>
        private static UpgradeSchemaToVersionAttribute GetUpgradeSchemaToVersionAttribute(IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                object[] attributes = assembly.GetCustomAttributes(false);
                foreach (object attribute in attributes)
                {
                    UpgradeSchemaToVersionAttribute u = attribute as UpgradeSchemaToVersionAttribute;
                    if (u != null && !string.IsNullOrEmpty(u.SchemaName) && u.UpgradeToSchemaVersion >= 0)
                    {
                        return u;
                    }
                }
            }

            return null;
        }

        private static void WriteScriptsToFile(string filePath, string content)
        {
            // Passing false overwrites any existing file, and WriteLine adds a trailing newline
            // after the content.
            using (StreamWriter scriptFile = new StreamWriter(filePath, false))
            {
                scriptFile.WriteLine(content);
            }
        }

        /// <summary>
        /// Each statement goes on its own line. Replace is case-sensitive, so only lowercase
        /// "create table [" is rewritten: "create table [Order] (" becomes "create table
        /// [dbo].[Order] (", while "CREATE TABLE [" is left unchanged. " Public " becomes a quoted
        /// identifier.
        /// </summary>
        private static string SaveDbSchemaFile(IEnumerable<string> schemalines)
        {
            StringBuilder createScript = new StringBuilder();
            foreach (string schemaLine in schemalines)
            {
                createScript.AppendLine(schemaLine.Replace(" Public ", " \"Public\" ").Replace("create table [", "create table [dbo].["));
            }

            return createScript.ToString();
        }

        private static string SaveDeleteRecordScript(IEnumerable<string> schemalines)
        {
            StringBuilder deleteScript = new StringBuilder();

            // Captures everything between "create table " and the first " (", for example
            // "[Order]". It runs on the raw lines, so no dbo prefix is added. GO lines, INSERT
            // lines and procedure lines do not match and are skipped.
            Regex tableNamePattern = new Regex(@"create table ([^\(]+) \(", RegexOptions.IgnoreCase);

            foreach (string schemaLine in schemalines)
            {
                Match match = tableNamePattern.Match(schemaLine);
                if (match.Success)
                {
                    deleteScript.Append("delete from ");
                    // Trim removes spaces left before " (" when the name is followed by extra
                    // whitespace.
                    deleteScript.Append(match.Groups[1].Captures[0].Value.Trim());
                    deleteScript.AppendLine(";");
                }
            }

            return deleteScript.ToString();
        }

        /// <summary>
        /// Joins the drop lines unchanged, one per line, in the order built by
        /// InitNHibernateConfiguration.
        /// </summary>
        private static string SaveDropTablesScript(IEnumerable<string> schemalines)
        {
            StringBuilder dropTableScript = new StringBuilder();
            foreach (string schemaLine in schemalines)
            {
                dropTableScript.AppendLine(schemaLine);
            }

            return dropTableScript.ToString();
        }
        #endregion
    }
}
