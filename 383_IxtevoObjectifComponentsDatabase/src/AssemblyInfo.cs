using Ixtevo.RiaFramework.RiaRevisionControl;

// App.InitRevisionHandling reads this attribute from the executing assembly.
[assembly: EnableRevisionControl(true)]
