/*
 * Lays out a temporary game folder with an install folder beside download/, runs the built
 * ModLoader.exe there under Mono, and checks its output and the files it leaves. Install builds
 * the folders, Run starts the loader and returns all it printed, and each test adds files before
 * Run and inspects them after.
 */
using System.Diagnostics;
using System.Text;
using Xunit;

// Runs the built loader under Mono, as the README starts it, in a game folder laid out in a temp folder.
public class LoaderTests
{
    static string Built(string name) => Path.Combine(AppContext.BaseDirectory, name);

    // A game folder holding download/, and beside it an install folder holding the loader exe and CpkMaker.dll.
    static string Install()
    {
        string game = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(game, "download"));
        string install = Directory.CreateDirectory(Path.Combine(game, "Loader")).FullName;
        File.Copy(Built("ModLoader.exe"), Path.Combine(install, "ModLoader.exe"));
        File.Copy(Built("CpkMaker.dll"), Path.Combine(install, "CpkMaker.dll"));
        return install;
    }

    static string Run(string install)
    {
        // The loader is started by relative name, so the install folder must be the working
        // directory.
        var start = new ProcessStartInfo("mono", "ModLoader.exe") { WorkingDirectory = install, RedirectStandardInput = true, RedirectStandardOutput = true };
        // Mono then matches paths case-insensitively and accepts backslash separators.
        start.Environment["MONO_IOMAP"] = "all";
        using var loader = Process.Start(start)!;
        // Closing input makes any prompt read end of stream instead of blocking the test.
        loader.StandardInput.Close();
        // Output is read to the end before waiting, so a full pipe cannot stall the exit.
        string output = loader.StandardOutput.ReadToEnd();
        loader.WaitForExit();
        return output;
    }

    [Fact]
    public void HalfInstallAsksForReinstall()
    {
        // Only CpkMaker.dll is present here, without CpkMaker.exe.
        string install = Install();

        Assert.Contains("CpkMaker.dll or CpkMaker.exe file not found", Run(install));
        Assert.False(File.Exists(Path.Combine(install, "CpkFiles.csv")));
        Assert.False(File.Exists(Path.Combine(install, "Mods.cpk")));
    }

    [Fact]
    public void PacksModsIntoDownload()
    {
        string install = Install();
        string tool = Path.Combine(install, "CpkMaker.exe");
        File.Copy(Built("CpkMakerCli.exe"), tool);
        // Without the execute bit the copied packer could not be started.
        File.SetUnixFileMode(tool, File.GetUnixFileMode(tool) | UnixFileMode.UserExecute);
        Directory.CreateDirectory(Path.Combine(install, "Kits", "Home"));
        File.WriteAllText(Path.Combine(install, "Kits", "Home", "shirt.dds"), "first mod bytes");
        File.WriteAllText(Path.Combine(install, "Kits", "ball.bin"), "second mod bytes");
        File.WriteAllText(Path.Combine(install, "top.bin"), "third mod bytes");
        string archive = Path.Combine(install, "..", "download", "Mods.cpk");
        // The stale content lets the test check that the archive is replaced.
        File.WriteAllText(archive, "older archive");

        Run(install);

        string packed = Encoding.UTF8.GetString(File.ReadAllBytes(archive));
        Assert.Contains("Kits/Home/shirt.dds", packed);
        Assert.Contains("first mod bytes", packed);
        Assert.Contains("Kits/ball.bin", packed);
        Assert.Contains("second mod bytes", packed);
        Assert.Contains("third mod bytes", packed);
        // Files of the loader and the packer in the install folder must stay out of the archive.
        Assert.DoesNotContain("CpkMaker", packed);
        Assert.DoesNotContain("ModLoader", packed);
        Assert.DoesNotContain("older archive", packed);
        // The list file must not remain once packing is done.
        Assert.False(File.Exists(Path.Combine(install, "CpkFiles.csv")));
    }
}
