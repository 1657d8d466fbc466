/*
 * Runs the licence checks the way App.OnStartup does: each test gets its own temporary directory
 * and starts with the two run date values removed from LicenseValidator.LicenseRegKey, so the
 * validator sees a first start. Start sets FirstRunDate before calling CheckLicense, and the
 * assertions rest on that order.
 */
using System;
using System.IO;
using Licensing;
using Xunit;

// The tests share the registry key and the working directory, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MindMap.Tests
{
    public class LicensingTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LicensingTests()
        {
            Directory.CreateDirectory(dir);
            // Passing false means a value that is already absent raises no error.
            ClearRunDates();
        }

        static void ClearRunDates()
        {
            LicenseValidator.LicenseRegKey.DeleteValue("FRD", false);
            LicenseValidator.LicenseRegKey.DeleteValue("LRD", false);
        }

        public void Dispose()
        {
            // The recursive delete also removes any licence files that a test wrote.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// As App.OnStartup: the first run date is set, then the licence beside the program is checked.
        /// </summary>
        static LicenseType Start(DateTime firstRun, string licenseFile)
        {
            LicenseValidator.FirstRunDate = firstRun;
            return new LicenseValidator().CheckLicense(licenseFile);
        }

        [Fact]
        public void TrialGate()
        {
            string missing = Path.Combine(dir, "License.slf");
            // With no licence file and a first run of now, the trial counts as Valid.
            Assert.Equal(LicenseType.Valid, Start(DateTime.Now, missing));

            ClearRunDates();
            // The clear before this start is needed because FirstRunDate keeps its first value. A
            // first run eight days back then gives Expired.
            Assert.Equal(LicenseType.Expired, Start(DateTime.Now.AddDays(-8), missing));

            // Without false, DeleteValue throws if FRD is absent, so this line also requires the
            // previous Start to have written it. After that, a last run date one hour after now
            // turns a one-day-old first run into Bad.
            LicenseValidator.LicenseRegKey.DeleteValue("FRD");
            LicenseValidator.LastRunDate = DateTime.Now.AddHours(1);
            Assert.Equal(LicenseType.Bad, Start(DateTime.Now.AddDays(-1), missing));
        }

        [Fact]
        public void FirstRunDateIsWrittenOnce()
        {
            DateTime first = DateTime.Now.AddDays(-2);
            LicenseValidator.FirstRunDate = first;
            // The second assignment is ignored, as the assertion checks.
            LicenseValidator.FirstRunDate = DateTime.Now;
            Assert.Equal(first, LicenseValidator.FirstRunDate);
        }

        [Fact]
        public void UnsignedLicenseArgumentIsRefusedAndTrialGoesOn()
        {
            // As App.OnStartup with a .slf argument on a first start: it is refused, then the trial runs.
            string file = Path.Combine(dir, "name.slf");
            new License { Name = "Ann", SurName = "Lee", ComputerId = "" }.ToXMLFile(file);
            // A file written only by ToXMLFile is refused as Bad. The next check, on the missing
            // License.slf, still gives Valid, so the refusal does not end the trial.
            Assert.Equal(LicenseType.Bad, Start(DateTime.Now, file));
            Assert.Equal(LicenseType.Valid, new LicenseValidator().CheckLicense(Path.Combine(dir, "License.slf")));
        }

        [Fact]
        public void LicenseFileRoundTripAndNoOverwrite()
        {
            string file = Path.Combine(dir, "a.slf");
            License license = new License { ClientId = 7, Name = "Ann", SurName = "Lee", CompanyName = "Acme", ComputerId = "CPU1", RegistrationDate = new DateTime(2026, 1, 2) };
            license.ToXMLFile(file);

            License read = License.FromFile(file);
            Assert.Equal(7, read.ClientId);
            Assert.Equal("Ann", read.Name);
            Assert.Equal("Lee", read.SurName);
            Assert.Equal("Acme", read.CompanyName);
            Assert.Equal("CPU1", read.ComputerId);
            Assert.Equal(new DateTime(2026, 1, 2), read.RegistrationDate);

            // Writing to a path that already holds a file throws IOException and does not replace
            // the file.
            Assert.Throws<IOException>(() => license.ToXMLFile(file));
        }
    }
}
