using Ixtevo.RiaFramework.RiaRevisionControl;

// ProductlineService.InitWebServiceHost and DatabaseBuilder.InitRevisionHandling read this attribute from the executing assembly.
[assembly: EnableRevisionControl(true)]
