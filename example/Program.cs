// Does the host program's part: hands in the stand-in security API and a help callback, gives the
// certificates read from standard input to export, and prints those imported.
using System;
using Vector.CANalyzer.Wlan.Security;

namespace Vector.CANalyzer.Wlan.Example
{
    static class Program
    {
        /// <summary>
        /// Main returns 2 on bad usage, 1 when Open returns false, and 0 after a full export or
        /// import.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Exactly two arguments are required, and the mode word is matched case-sensitively,
            // so "Export" is rejected with the usage message.
            if (args.Length != 2 || (args[0] != "export" && args[0] != "import"))
            {
                Console.Error.WriteLine("usage: Example.exe export|import FILE");
                return 2;
            }
            IApi api = new StandInApi();
            Util.Help help = () => Console.WriteLine("Help requested");
            if (args[0] == "export")
            {
                CertificateFileExport export = new CertificateFileExport(api, help);
                // Open gets null as its first argument plus the file path. On false the program
                // exits without calling Close.
                if (!export.Open(null, args[1]))
                {
                    Console.WriteLine("Export cancelled or refused");
                    return 1;
                }
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    // PROTOCOL NAME TRUSTED CERT [VFYKEY [ENCKEY]], '-' for a missing key
                    string[] field = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    // Blank lines and lines with fewer than four fields are skipped silently.
                    if (field.Length < 4)
                    {
                        continue;
                    }
                    // Enum.Parse throws on an unknown protocol name, and bool.Parse throws on
                    // anything but "true" or "false" in any case, so one bad line ends the program
                    // with an unhandled exception.
                    VProtocol protocol = (VProtocol)Enum.Parse(typeof(VProtocol), field[0]);
                    // For the fields "P n true c - k", vfyKey is null and encKey is "k". Any
                    // fields after the sixth are ignored.
                    string vfyKey = field.Length > 4 && field[4] != "-" ? field[4] : null;
                    string encKey = field.Length > 5 && field[5] != "-" ? field[5] : null;
                    bool accepted = export.Write(protocol, field[1], bool.Parse(field[2]), field[3], vfyKey, encKey);
                    Console.WriteLine("{0}: {1}", field[1], accepted ? "accepted" : "not accepted");
                }
                // Close runs only after standard input reaches end of stream.
                export.Close();
            }
            else
            {
                CertificateFileImport import = new CertificateFileImport(api, help);
                if (!import.Open(null, args[1]))
                {
                    Console.WriteLine("Import cancelled or refused");
                    return 1;
                }
                VProtocol protocol;
                string name, certificate, vfyKey, encKey;
                bool trusted;
                // Read is called until it returns false, and each true result fills all six out
                // values.
                while (import.Read(out protocol, out name, out trusted, out certificate, out vfyKey, out encKey))
                {
                    // Null keys print as empty text.
                    Console.WriteLine("{0} {1} {2} {3} {4} {5}", protocol, name, trusted ? "true" : "false", certificate, vfyKey, encKey);
                }
                import.Close();
            }
            return 0;
        }
    }
}
