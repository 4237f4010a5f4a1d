using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;

public class ResourcesTests
{
    public static TheoryData<string> ImagesMainWindowLoads()
    {
        var names = new TheoryData<string> { "Dummyskin" };
        for (int button = 1; button <= 5; button++)
            foreach (var state in new[] { "active", "non_active", "on_mouse", "on_click" })
                names.Add($"_0{button}_{state}");
        return names;
    }

    /// <summary>
    /// Reads each image through the built exe's own Properties.Resources, as MainWindow's constructor does:
    /// a missing one is null there, and the window throws before it shows.
    /// </summary>
    [Theory]
    [MemberData(nameof(ImagesMainWindowLoads))]
    public void BuiltExeHoldsTheImage(string name)
    {
        var exe = Assembly.LoadFile(Path.Combine(AppContext.BaseDirectory, "SolriVel.exe"));
        var resources = exe.GetType("DownApp.Properties.Resources", true)!;
        var image = resources.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
        Assert.IsType<Bitmap>(image);
    }
}
