/*
 * Checks that every report layout named in the program's source exists and matches. It searches
 * all C# files under src for references to .repx files, expects exactly ten different names, and
 * then checks that each layout file has the same name and declares a NombreEmpresa parameter.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests;

/// <summary>Every report the program prints has its layout in src/Reportes, copied beside the program.</summary>
public class ReportesTests
{
    [Fact]
    public void EveryLayoutTheProgramLoads_ShipsWithTheCompanyParameters()
    {
        string raiz = AppContext.BaseDirectory;
        // Climbs up from the test output folder until it reaches the folder holding SybeNix.sln.
        // If it never finds it, it ends up at the filesystem root and throws an exception.
        while (!File.Exists(Path.Combine(raiz, "SybeNix.sln")))
            raiz = Path.GetDirectoryName(raiz);
        // The \\+ in the pattern allows one or more backslashes, so both escaped and verbatim path
        // strings in the source are matched.
        var nombres = Directory.EnumerateFiles(Path.Combine(raiz, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Reportes\\+(\w+)\.repx").Select(m => m.Groups[1].Value))
            .Distinct().ToList();

        Assert.Equal(10, nombres.Count);
        foreach (string nombre in nombres)
        {
            var layout = XDocument.Load(Path.Combine(raiz, "src", "Reportes", nombre + ".repx")).Root;
            Assert.Equal(nombre, (string)layout.Attribute("Name"));
            Assert.Contains(layout.Elements("Parameter"), p => (string)p.Attribute("Name") == "NombreEmpresa");
        }
    }
}
