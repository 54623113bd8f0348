// REPLACEMENT for Intel's USBFile.exe, which Data embeds and runs to write setup.bin to a USB key.
// Takes the same arguments:
//   -create <file> <current password> <new password> -v <setup file version> -amt -ztc 1 -prov <0|1>
//   [-consume 1 -nrec <number of systems>] -userConsentPolicy <0|1> [-hash <certificate> <friendly name> <sha1|sha256|sha384>]
// and writes the file as "Name=Value" lines, one a setting; the certificate hash is computed from
// the certificate file with the algorithm given. Exits 0 when the file is written, 1 otherwise.
namespace Torritix.Stubs.USBFile
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                List<string> list = args.ToList();
                int create = list.IndexOf("-create");
                List<string> positional = list.Skip(create + 1).TakeWhile(a => !a.StartsWith("-")).ToList();
                string file = positional[0];
                List<string> lines = new List<string>
                {
                    "CurrentPassword=" + (positional.Count > 1 ? positional[1] : string.Empty),
                    "NewPassword=" + (positional.Count > 2 ? positional[2] : string.Empty),
                    "Version=" + Option(list, "-v", 0),
                    "ZeroTouch=" + Option(list, "-ztc", 0),
                    "StartProvisioning=" + Option(list, "-prov", 0),
                    "Consumable=" + (Option(list, "-consume", 0) ?? "0"),
                    "Records=" + (Option(list, "-nrec", 0) ?? "1"),
                    "UserConsentPolicy=" + Option(list, "-userConsentPolicy", 0)
                };

                string certificate = Option(list, "-hash", 0);
                if (certificate != null)
                {
                    string algorithm = Option(list, "-hash", 2);
                    using (HashAlgorithm hash = HashAlgorithm.Create(algorithm.ToUpperInvariant()))
                    {
                        byte[] digest = hash.ComputeHash(new X509Certificate2(certificate).RawData);
                        lines.Add("CertificateName=" + Option(list, "-hash", 1));
                        lines.Add("CertificateHashAlgorithm=" + algorithm);
                        lines.Add("CertificateHash=" + BitConverter.ToString(digest).Replace("-", string.Empty));
                    }
                }

                File.WriteAllLines(file, lines);
                Console.WriteLine("Created " + file);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
        }

        private static string Option(List<string> args, string name, int offset)
        {
            int at = args.IndexOf(name);
            return at >= 0 && at + 1 + offset < args.Count ? args[at + 1 + offset] : null;
        }
    }
}
