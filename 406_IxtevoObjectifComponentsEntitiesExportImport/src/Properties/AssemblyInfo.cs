using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EntitiesExportImport.Tests")]
