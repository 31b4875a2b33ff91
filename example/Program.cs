// Does the host program's part, and no more: `write OUT.dwg IN.xml` puts IN.xml's text on the
// clipboard and calls ClassCad.write; `read IN.dwg` calls ClassCad.read and prints the clipboard.
using System;
using System.IO;
using System.Windows.Forms;
using ACadLib;

static class Program
{
    [STAThread]
    static unsafe int Main(string[] args)
    {
        bool write = args.Length == 3 && args[0] == "write";
        if (!write && (args.Length != 2 || args[0] != "read"))
        {
            Console.Error.WriteLine("usage: Example.exe write OUT.dwg IN.xml | read IN.dwg");
            return 2;
        }
        if (write)
            Clipboard.SetText(File.ReadAllText(args[2]));

        bool result;
        fixed (char* filename = args[1])
            result = write ? new ClassCad().write(filename) : new ClassCad().read(filename);
        if (result && !write)
            Console.WriteLine(Clipboard.GetText());
        Console.WriteLine(args[0] + " returned " + result);
        return result ? 0 : 1;
    }
}
