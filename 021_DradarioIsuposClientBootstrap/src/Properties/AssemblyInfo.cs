using System.Reflection;

// Application.CommonAppDataPath (the data folder) is made of company, product and version.
[assembly: AssemblyTitle("Dradario.Isupos.Client.Bootstrap")]
[assembly: AssemblyCompany("ISUPOS")]
[assembly: AssemblyProduct("Kassa")]
[assembly: AssemblyVersion("3.0.0.0")]
