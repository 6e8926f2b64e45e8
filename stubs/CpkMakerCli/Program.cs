// Stand-in for CpkMaker.exe, the CpkMaker tool's command line from another maker:
// CpkMaker.exe LIST OUTPUT [options]. The options are accepted and not used.
namespace CpkMakerCli
{
    class Program
    {
        static void Main(string[] args)
        {
            CpkMaker.Packer.Pack(args[0], args[1]);
        }
    }
}
