using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseSchemaGenerator;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Xunit;

namespace DatabaseTools.Tests
{
    /// <summary>
    /// DatabaseSchemaGenerator (148) on the entity assemblies, as the server's build starts it, with
    /// the generator's own configuration file (its dialect).
    /// </summary>
    public class DatabaseSchemaGeneratorTests
    {
        [Fact]
        public void TheCreateScriptHoldsEachEntityAssemblysTablesAndTheSchemaRow()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var scripts = new[] { "CreateTablesScript.sql", "DropTablesScript.sql", "DeleteRecordsScript.sql" }.Select(name => Path.Combine(folder, name)).ToList();
                var entityAssemblies = new[] { typeof(IElement), typeof(IElementRevision), typeof(UpgradeActions) }.Select(type => type.Assembly.Location).ToList();

                new DatabaseSchemaGenerator(AppDomain.CurrentDomain.BaseDirectory, entityAssemblies, scripts);

                var schemaVersion = typeof(UpgradeActions).Assembly.GetCustomAttributes(false).OfType<UpgradeSchemaToVersionAttribute>().Single();

                string createScript = File.ReadAllText(scripts[0]);
                // A table named by a keyword is quoted, in the dbo schema: create table [dbo].[User] (
                var created = Regex.Matches(createScript, @"^create table (?:\[dbo\]\.\[)?(\w+)\]? \(", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value);
                // Tables of each entity assembly: a class, a joined subclass, one named by a keyword,
                // the schema row's, and the revisions' class and joined subclass.
                Assert.Contains("IElement", created);
                Assert.Contains("Organization", created);
                Assert.Contains("User", created);
                Assert.Contains("DatabaseSchema", created);
                Assert.Contains("IElementRevision", created);
                Assert.Contains("ProjectRevision", created);
                Assert.Contains($",'{schemaVersion.SchemaName}',{schemaVersion.UpgradeToSchemaVersion},GETDATE());", createScript);
                Assert.Contains("delete from IElement;", File.ReadAllText(scripts[2]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
