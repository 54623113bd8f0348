/*
 * Covers writing a USB provisioning setup.bin, finding a drive by its mount point, and starting
 * the KVM viewer. The constructor makes a fresh database for each test and points the shared
 * connection string at it. The KVM test chains several steps: it saves account and KVM settings,
 * discovers and adds one simulated client, opens a session, and then reads the command line that
 * the viewer writes to the KVMVIEW_LOG file.
 */
namespace Torritix.Command.vProOutOfBand.Tests
{
   using System;
   using System.IO;
   using System.Linq;
   using System.Security.Cryptography;
   using System.Security.Cryptography.X509Certificates;
   using System.Threading;
   using Torritix.Command.vProOutOfBand.Core;
   using Torritix.Command.vProOutOfBand.Core.Repository;
   using Torritix.Command.vProOutOfBand.Core.Settings;
   using Torritix.Command.vProOutOfBand.Data.Tasks;
   using Torritix.Command.vProOutOfBand.Defs;
   using Xunit;

   [Collection("Environment")]
   public class UsbAndKvmTests
   {
      /// <summary>
      /// A self-signed certificate (CN=Test Provisioning CA), DER.
      /// </summary>
      private const string Certificate = "MIICGjCCAYOgAwIBAgIULj5D8yv/0GP5VGjNWenCWoKAv0IwDQYJKoZIhvcNAQELBQAwHzEdMBsGA1UEAwwUVGVzdCBQcm92aXNpb25pbmcgQ0EwHhcNMjYxMjEzMTI0MzA3WhcNMzYxMjEwMTI0MzA3WjAfMR0wGwYDVQQDDBRUZXN0IFByb3Zpc2lvbmluZyBDQTCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAtkWhFcV81HD00Up6bgRJd5mJuXBGQtB4/ZcorrZNjlN6PLsLcXcSSD2UVJgC6orMFXGHAAWhDMDlsHfHf991i6L4k1c4mjmxSa5+Butv8XiebhqchmKS168KOMOXgaVvJkzzZP40bsu/a+6GPoKIEYDJtZN/60uJ217a+N0Xfk0CAwEAAaNTMFEwHQYDVR0OBBYEFNHh8m8nH66u5hJH4FJEjMUOEJ5KMB8GA1UdIwQYMBaAFNHh8m8nH66u5hJH4FJEjMUOEJ5KMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEAErnGLWMKYkUIQSgE6629tg3LEf7AI/9fMXOCvBNclrnUJdeRyxqflxNzZ+ccFcl8qW3I6DcyTnkPW9WhxO0ZGtew2nGmsO7XAtuaxA4VvhZFeunqpeJADDJ92OwpKJx38JSwuftjs9fgGomYfefvnEE8IqgSMqi0heBVMKF/eNI=";

      public UsbAndKvmTests()
      {
         TestEnvironment.CreateDatabase("usb-" + Guid.NewGuid().ToString("N"));
      }

      [Fact]
      public void ProvisioningKeyHoldsPasswordAndCertificateHash()
      {
         // A folder stands for the USB drive.
         string drive = Path.Combine(TestEnvironment.Root, "usb-drive") + "/";
         Directory.CreateDirectory(drive);
         string certificate = Path.Combine(TestEnvironment.Root, "ca.cer");
         // The base64 text is decoded to DER bytes and written as a file, because
         // CreateCertificate takes a path.
         File.WriteAllBytes(certificate, Convert.FromBase64String(Certificate));

         Assert.True(new UsbProvisioning().CreateCertificate("admin", "N3w!Passw0rd", drive, SetupFileVersionType.SETUP_VERSION_OOB, false, true, true, 5,
            FileSystemType.FAT32, HashAlgorithmType.SHA256, "Test CA", certificate));

         string[] setup = File.ReadAllLines(Path.Combine(drive, "setup.bin"));
         // The expected value is SHA-256 over the DER bytes, in uppercase hex. BitConverter gives
         // "AB-01" for bytes 0xAB 0x01, and removing the dashes gives "AB01".
         string hash = BitConverter.ToString(SHA256.Create().ComputeHash(new X509Certificate2(certificate).RawData)).Replace("-", string.Empty);
         // setup.bin is read as text lines, and each Contains must match a whole line exactly.
         Assert.Contains("NewPassword=N3w!Passw0rd", setup);
         Assert.Contains("Records=5", setup);
         Assert.Contains("CertificateHashAlgorithm=sha256", setup);
         Assert.Contains("CertificateHash=" + hash, setup);
      }

      [Fact]
      public void ProvisioningKeyWithoutCertificate()
      {
         string drive = Path.Combine(TestEnvironment.Root, "usb-plain") + "/";
         Directory.CreateDirectory(drive);

         Assert.True(new UsbProvisioning().CreateCertificate("admin", "N3w!Passw0rd", drive, SetupFileVersionType.DCIV, false, false, false, 5,
            FileSystemType.FAT32, null, null, null));

         string[] setup = File.ReadAllLines(Path.Combine(drive, "setup.bin"));
         Assert.Contains("Version=2", setup);
         // The call passes 5 records, yet this version is expected to write Records=1.
         Assert.Contains("Records=1", setup);
         Assert.DoesNotContain(setup, l => l.StartsWith("CertificateHash"));
      }

      [Fact]
      public void DriveIsFoundByItsMountPointAndNotByALetter()
      {
         bool removable;
         string format;
         // The root mount point must resolve and report a file system format.
         Assert.True(new UsbProvisioning().GetDriveInformation("/", out removable, out format));
         Assert.NotEqual(string.Empty, format);
         // A Windows drive letter is not found, and the format comes back empty instead of null.
         Assert.False(new UsbProvisioning().GetDriveInformation("E:", out removable, out format));
         Assert.Equal(string.Empty, format);
      }

      [Fact]
      public void KvmViewerIsStartedWithTheClientAndTheSavedSettings()
      {
         Assert.True(new AccountSetup().Save(string.Empty, "operator", "Op3rator!", string.Empty, "admin", "admin", string.Empty, "false", string.Empty, string.Empty, string.Empty));
         Assert.True(new KvmSetup().Save(new KvmSettingsCore { UserConsentTimeOut = 77, SessionTimeOut = 9 }));
         string log = Environment.GetEnvironmentVariable("KVMVIEW_LOG");
         // Deleting the log first means the wait below only sees a file written by this session.
         File.Delete(log);

         // One address is both the first and last of the range, so discovery scans and adds only
         // this simulated client.
         TestEnvironment.DiscoverAndAdd("127.0.0.61");
         // Single() fails unless exactly one system is available, which the fresh database from
         // the constructor ensures.
         Assert.True(KVMFacade.EstablishKVMSession(new Client(TestEnvironment.ClientNames().Single()), new UserKVMSettings { VideoOutput = VideoOutputType.Secondary, UserConsent = true }));

         // Polls for at most 100 × 100 ms = 10 s. If the log never appears, ReadAllText below
         // throws and the test fails.
         for (int i = 0; i < 100 && !File.Exists(log); i++)
         {
            Thread.Sleep(100);
         }

         string session = File.ReadAllText(log);
         Assert.Contains("-host 127.0.0.61 -user admin -pass ******", session);
         // SessionTimeOut 9 and UserConsentTimeOut 77 from the saved KvmSettingsCore must reach
         // the viewer's flags.
         Assert.Contains("-sessiontimeout 9", session);
         Assert.Contains("-optintimeout 77", session);
         // The operator password saved above must not appear in the viewer's command line.
         Assert.DoesNotContain("Op3rator!", session);
      }
   }
}
