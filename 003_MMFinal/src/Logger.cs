/*
 * Writes timestamped text and exception details to log.log while enabled, flushing after each
 * write so the file stays current. The file is opened lazily the first time Enabled becomes true,
 * which truncates it and writes a timestamp header. That same stream then stays open until the
 * finalizer closes it. While logging is disabled, every write method returns at once without
 * touching the file.
 */
using System;
using System.IO;

namespace MMFinal
{
    /// <summary>
    /// This class is to make debugging easier using some information about computer and
    /// error description
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Opened once by Enabled and reused after that; null until logging is first enabled.
        /// </summary>
        FileStream fs;
        StreamWriter ts;

        bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set 
            {
                enabled = value;
                // Opened only once, so turning logging off and on again keeps the same file and
                // writes no second header; the relative path puts log.log in the current working
                // directory, and FileMode.Create empties an existing one.
                if (enabled && fs == null)
                {
                    fs = new FileStream("log.log", FileMode.Create);
                    ts = new StreamWriter(fs);
                    WriteHeader();
                }
            }
        }


        /// <summary>
        /// destructor of Logger
        /// </summary>
        ~Logger()
        {
            // Exceptions are swallowed because a finalizer has no caller to report them to; the
            // writer is closed before the stream it wraps.
            try
            {
                if (ts != null) 
                    ts.Close();
                if (fs != null) 
                    fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// This function appends new header to log file
        /// </summary>
        public void WriteHeader()
        {
            if (!enabled)
                return;

            // Rebuilds the writer over the open stream if the writer is missing; with no stream
            // there is nowhere to write, so it returns.
            if (ts == null)
                if (fs == null)
                    return;
                else 
                    ts = new StreamWriter(fs);

            // The header is only the current date and time, in the current culture's format.
            WriteLine(DateTime.Now.ToString());
            ts.Flush();
            fs.Flush();



        }

        /// <summary>
        /// Writes down given exception to file
        /// </summary>
        /// <param name="ex">Exception that you need to write</param>
        public void WriteError(Exception ex)
        {
            if (!enabled)
                return;

            if (ts == null)
                if (fs == null)
                    return;
                else
                    ts = new StreamWriter(fs);

            // Each entry starts with a separator, then the message, stack trace and source, each
            // followed by a blank line.
            ts.WriteLine("\n\n############################\n\n");
            ts.WriteLine("Message :\n" + ex.Message + "\n");
            ts.WriteLine("StackTrace  :\n" + ex.StackTrace + "\n");
            ts.WriteLine("Source  :\n" + ex.Source + "\n");

            // Flushes the writer into the stream and the stream into the file, so the entry
            // reaches the file before the method returns.
            ts.Flush();
            fs.Flush();
        }

        /// <summary>
        /// Writes simple string to file, useful for debugging 
        /// if you want to see trace information
        /// </summary>
        /// <param name="str"></param>
        public void WriteLine(string str)
        {
            if (!enabled)
                return;

            if (ts == null)
                if (fs == null)
                    return;
                else
                    ts = new StreamWriter(fs);

            ts.WriteLine(str);
            // Flushed on every line, so trace output is written out even if the process ends right
            // after.
            ts.Flush();
            fs.Flush();
        }


        /// <summary>
        /// Maps Platform and Version to a name: Win32NT 5.0 gives Windows 2000, any other 5.x gives
        /// XP, and any 6.x gives Vista; versions outside the listed cases return Unknown Windows
        /// Version.
        /// </summary>
        private string GetWindowsVersion()
        {
            OperatingSystem os = System.Environment.OSVersion;
            switch (os.Platform)
            {
                case System.PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            return "Windows 95 (" + os.ServicePack + ")";
                        case 10:
                            if (os.Version.Revision.ToString() == "2222A")
                                return "Windows 98 Deuxième Édition (" + os.ServicePack + ")";
                            else
                                return "Windows 98 (" + os.ServicePack + ")";
                        case 90:
                            return "Windows Me (" + os.ServicePack + ")";
                    }
                    break;
                case System.PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3:
                            return "Windows NT 3.51 (" + os.ServicePack + ")";
                        case 4:
                            return "Windows NT 4.0 (" + os.ServicePack + ")";
                        case 5:
                            if (os.Version.Minor == 0)
                                return "Windows 2000 (" + os.ServicePack + ")";
                            else
                                return "Windows XP (" + os.ServicePack + ")";
                        case 6:
                            return "Windows Vista  (" + os.ServicePack + ")";
                    }
                    break;
            }
            return "Unknown Windows Version";
        }


    }
}
