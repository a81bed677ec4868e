using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TreeQueryServices.Tests")]
