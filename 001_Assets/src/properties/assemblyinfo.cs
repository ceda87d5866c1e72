using System.Reflection;

[assembly: AssemblyCopyright("(c) Selbezo 2012 all rights reserved")]
[assembly: AssemblyVersion("0.0.0.0")]
[assembly: AssemblyCompany("SelbezoGames")]
[assembly: AssemblyProduct("Selbezo")]
[assembly: AssemblyTitle("Selbezo")]
[assembly: AssemblyTrademark("SelbezoGames")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyFileVersion("0.0.0.0")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCulture("")]
