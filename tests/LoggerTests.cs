/*
 * Checks the Logger behind App.OnStartup's -debug mode. Each test runs with a fresh temporary
 * directory as the current directory, where the logger creates log.log, and Dispose restores the
 * previous directory.
 */
using System;
using System.IO;
using MMFinal;
using Xunit;

namespace MindMap.Tests
{
    public class LoggerTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string oldDir = Directory.GetCurrentDirectory();

        public LoggerTests()
        {
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
        }

        [Fact]
        public void DebugLogWritesHeaderLinesAndErrors()
        {
            // As App.OnStartup with "-debug".
            Logger log = new Logger();
            // Enabled is switched off and then on, as at startup. The first line of the file must
            // then parse as a date, so the header comes before any written line.
            log.Enabled = false;
            log.Enabled = true;
            log.WriteLine("Normal Startup");
            log.WriteError(new InvalidOperationException("boom"));

            string text;
            // FileShare.ReadWrite lets the file be read while the logger may still hold it open.
            using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(dir, "log.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            string[] lines = text.Split('\n');
            DateTime header;
            Assert.True(DateTime.TryParse(lines[0].Trim(), out header));
            Assert.Equal("Normal Startup", lines[1].Trim());
            // Carriage returns are stripped so the check holds whichever line ending is written.
            // The exception message must follow "Message :" on the next line.
            Assert.Contains("Message :\nboom", text.Replace("\r", ""));
        }

        [Fact]
        public void DisabledLogWritesNothing()
        {
            Logger log = new Logger();
            log.Enabled = false;
            log.WriteLine("Normal Startup");
            log.WriteError(new InvalidOperationException("boom"));
            // While Enabled is false, neither call creates the file.
            Assert.False(File.Exists(Path.Combine(dir, "log.log")));
        }
    }
}
