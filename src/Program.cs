using System;
using System.IO;
using System.Diagnostics;

namespace Pro_Evolution_Soccer_2015_Mod_Loader
{
    class Program
    {
        static string installFolder;
        static string gameFolder;

        static void CreateCSVFile()
        {
            decimal i = 1;
            // The temp folder exists only so its Parent can be read: installFolder becomes the working
            // folder and gameFolder that folder's parent, where the download folder is expected.
            Directory.CreateDirectory("temp");
            DirectoryInfo temp = new DirectoryInfo("temp");
            installFolder = temp.Parent.FullName;
            gameFolder = temp.Parent.Parent.FullName;
            Directory.Delete("temp");

            if (File.Exists("CpkFiles.csv"))
                File.Delete("CpkFiles.csv");
            StreamWriter sw = new StreamWriter("CpkFiles.csv");
            sw.Write("");
            string[] files = Directory.GetFiles(installFolder, "*.*", System.IO.SearchOption.AllDirectories);
            foreach(string f in files)
            {
                // The loader's and the tool's own files and the list itself are left out of the list
                // by name; every other file is written.
                string name = f.Substring(installFolder.Length + 1);
                if (name != AppDomain.CurrentDomain.FriendlyName && name != "CpkMaker.dll" && name != "CpkMaker.exe" && name != "CpkFiles.csv")
                {
                    // The + 1 drops the separator, leaving a path relative to the working folder,
                    // followed by its running index.
                    sw.WriteLine(f.Substring(installFolder.Length + 1) + ", " + i);
                    Console.WriteLine("Preparing (" + i + "/" + files.Length + "), " + f.Substring(installFolder.Length + 1));
                    i++;
                }
            }
            
            // The writer must be closed before CpkMaker reads the list.
            sw.Close();
            CreateCPKFile();
        } 

        static void CreateCPKFile()
        {
            Process cpk = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo("CpkMaker.exe", "CpkFiles.csv Mods.cpk -code=UTF-8 -mode=FILENAME -mask");
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            cpk = Process.Start(startInfo);
            // Waiting ensures Mods.cpk is fully written before it is moved.
            cpk.WaitForExit();
            // A failed run leaves the older archive in the download folder.
            if (cpk.ExitCode != 0)
                throw new Exception("CpkMaker failed with exit code " + cpk.ExitCode + ".");
            cpk.Close();
            Console.WriteLine("Moving file to download folder...");
            // File.Move throws if the target exists, so an older archive is removed first.
            if (File.Exists(gameFolder + @"\download\Mods.cpk"))
                File.Delete(gameFolder + @"\download\Mods.cpk");
            File.Move("Mods.cpk", gameFolder + @"\download\Mods.cpk");
            if (File.Exists("CpkFiles.csv"))
                File.Delete("CpkFiles.csv");
        }

        static void Main(string[] args)
        {
            // The run needs both CpkMaker files: if either is missing, the loader asks for a reinstall.
            if (File.Exists("CpkMaker.dll") == false || File.Exists("CpkMaker.exe") == false)
            {
                Console.Title = "PES 2015 Mod Loader";
                Console.WriteLine("CpkMaker.dll or CpkMaker.exe file not found. Please, install PES 2015 Mod Loader again.");
                Console.WriteLine("[CpkMaker.dll veya CpkMaker.exe dosyaları bulunamadı. Lütfen PES 2015 Mod Loader'i tekrar kurun.]");
                Console.ReadKey();
            }
            else
            {
                Console.Title = "PES 2015 Mod Loader - Loading Mods...";
                Console.WriteLine("Pro Evolution Soccer 2015 Mod Loader by Lanrazo U. [Turkish Translate]");
                Console.WriteLine("");
                Console.WriteLine("Please, wait for mods loading. This may take a long time depending on size of the your patches. Do not close this window while mods are loading.");
                Console.WriteLine("[Lütfen modların yüklenmesi için bekleyin. Bu yamalarınızın boyutuna bağlı olarak uzun zaman alabilir. Modlar yüklenirken bu pencereyi kapatmayın.]");
                Console.WriteLine("");
                Console.WriteLine("");
                Console.WriteLine("Preparing...");
                CreateCSVFile();
            }
        }
    }
}
