/*
 * Creates or removes a Windows event log from the command line. With exactly four arguments (mode,
 * log name, app name, resource file name), "-c" creates the log with a source of the same name,
 * and "-r" deletes it. The message resource file is looked up under the common application data
 * folder. Any other argument count or mode prints usage.
 */
using System;
using System.IO;
using System.Diagnostics;


namespace WindowsEventTools {
    class Program {
        static void Main(string[] args) {
            for (int iarg = 0; iarg < args.Length; iarg++) {
                Console.WriteLine("iarg {0}", args[iarg]);
            }
            // Any other argument count, including zero, skips straight to the usage text.
            if (args.Length == 4) {
                string mode = args[0];
                string logName = args[1];
                string appName = args[2];
                string resourceFileName = args[3];

                // build path for message resource file
                string resource_file_path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // With appName "MyApp" and resourceFileName "msg.dll" this yields
                // CommonApplicationData\MyApp\bin\msg.dll.
                resource_file_path += "\\";
                resource_file_path += appName;
                resource_file_path += "\\bin\\";
                resource_file_path += resourceFileName;
                Console.WriteLine("message resource file {0}", resource_file_path);

                // A mode other than "-c" or "-r" falls out of this chain and prints usage.
                if (mode == "-c") {
                    long displayNameResourceId = 5001L;
                    if (EventLog.Exists(logName) == false) {
                        // Create log file
                        Console.WriteLine("Create Source {0}", logName);
                        // The source and the log share one name, so creating the source also
                        // creates the log.
                        EventSourceCreationData sourceData = new EventSourceCreationData(logName, logName);
                        if (File.Exists(resource_file_path)) {
                            // register message resource file
                            sourceData.MessageResourceFile = resource_file_path;
                            Console.WriteLine("Event source message resource file set to {0}", resource_file_path);
                            Console.WriteLine("Event source create");
                            EventLog.CreateEventSource(sourceData);
                            EventLog newEventLog = new EventLog(logName, ".", logName);
                            if (resource_file_path.Length > 0) {
                                Console.WriteLine("Registering new source {0} for event log {1}.", sourceData.Source, sourceData.LogName);
                                // Sets the log's display name to the string with resource id 5001
                                // in the message file.
                                newEventLog.RegisterDisplayName(resource_file_path, displayNameResourceId);
                            }
                        } else {
                            // With no resource file present, the source is created without message
                            // or display-name resources.
                            EventLog.CreateEventSource(sourceData);
                        }
                    } else {
                        Console.WriteLine("Event log already exist");
                    }
                    return;
                } else if (mode == "-r") {
                    if (EventLog.Exists(logName)) {
                        EventLog.Delete(logName);
                    }
                    return;
                }
            }
            Console.WriteLine("Usage eventlog.exe [-c/-r logname App_name resource_file]");
            Console.WriteLine("\t -c - Create Windows event");
            Console.WriteLine("\t -r - Remove Windows event");
        }
    }
}
