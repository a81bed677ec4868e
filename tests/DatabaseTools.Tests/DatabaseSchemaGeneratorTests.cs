using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseSchemaGenerator;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using NHibernate.Cfg;
using NHibernate.Dialect;
using Xunit;

namespace DatabaseTools.Tests
{
    /// <summary>
    /// DatabaseSchemaGenerator (148) on the entity assemblies, as the server's build starts it (the
    /// dialect from the configuration file, as the generator's own).
    /// </summary>
    public class DatabaseSchemaGeneratorTests
    {
        [Fact]
        public void TheCreateScriptHoldsEveryMappedTableAndTheSchemaRow()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var scripts = new[] { "CreateTablesScript.sql", "DropTablesScript.sql", "DeleteRecordsScript.sql" }.Select(name => Path.Combine(folder, name)).ToList();
                var entityAssemblies = new[] { typeof(IElement), typeof(IElementRevision), typeof(UpgradeActions) }.Select(type => type.Assembly.Location).ToList();

                new DatabaseSchemaGenerator(AppDomain.CurrentDomain.BaseDirectory, entityAssemblies, scripts);

                var mappings = new Configuration();
                mappings.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(MsSql2008Dialect).AssemblyQualifiedName);
                mappings.AddAssembly(typeof(IElement).Assembly);
                mappings.AddAssembly(typeof(IElementRevision).Assembly);
                mappings.BuildMappings();
                var tables = mappings.ClassMappings.Select(c => c.Table).Concat(mappings.CollectionMappings.Select(c => c.CollectionTable))
                    .Where(table => table != null && table.IsPhysicalTable).Select(table => table.Name).Distinct().ToList();
                var schemaVersion = typeof(UpgradeActions).Assembly.GetCustomAttributes(false).OfType<UpgradeSchemaToVersionAttribute>().Single();

                string createScript = File.ReadAllText(scripts[0]);
                // A table named by a keyword is quoted, in the dbo schema: create table [dbo].[User] (
                var created = Regex.Matches(createScript, @"^create table (?:\[dbo\]\.\[)?(\w+)\]? \(", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value);
                Assert.Contains("IElement", created);
                Assert.Empty(tables.Except(created));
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
