/*
 * Turns JSON text, read from a file or passed in directly, into a validated Configuration. Both
 * entry points parse through ReadConfigInternal and then run Configuration.Validate. When any
 * errors were collected, they log them through EventController and return null. Only LoadFromFile
 * catches exceptions; Load lets parse and cast failures reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web.Script.Serialization;

namespace Melmeto.Data.Configuration
{
    public class ConfigurationReader
    {
        public static Configuration LoadFromFile(string path)
        {
            try
            {
                // FileShare.Read lets other readers open the file at the same time while this one
                // reads it to the end.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (TextReader reader = new StreamReader(fs))
                {
                    var rawConfig = reader.ReadToEnd();
                    Configuration configuration = ReadConfigInternal(rawConfig);
                    List<string> errors = new List<string>();

                    Configuration.Validate(configuration, errors);

                    if (errors.Count > 0)
                    {
                        EventController.Log.Write(EventLogEntryType.Error, "Error reading configuration file {0}. The following errors detected: {1}{2}{1}",
                            path, Environment.NewLine, String.Join(Environment.NewLine, errors.ToArray()));
                        return null;
                    }

                    return configuration;
                }
            }
            catch (Exception exp)
            {
                // Any failure, such as a missing file, malformed JSON or a value of the wrong
                // type, is logged with its exception text and turned into null.
                EventController.Log.WriteException(exp, "Error reading configuration file {0}. {1}", path, exp);
                return null;
            }
        }

        public static Configuration Load(String rawConfig)
        {
            Configuration configuration = ReadConfigInternal(rawConfig);
            List<string> errors = new List<string>();

            Configuration.Validate(configuration, errors);

            if (errors.Count > 0)
            {
                EventController.Log.Write(EventLogEntryType.Error, "Error loading configuration. The following errors detected: {0}{1}{0}",
                    Environment.NewLine, String.Join(Environment.NewLine, errors.ToArray()));
                return null;
            }

            return configuration;
        }

        private static Configuration ReadConfigInternal(string rawConfig)
        {
            // A fresh serializer is built per call with the converter registered, so
            // Deserialize<Configuration> goes through Configuration.Deserialise. Raw keeps the
            // exact text that was parsed.
            JavaScriptSerializer serialiser = new JavaScriptSerializer();
            serialiser.RegisterConverters(new JavaScriptConverter[] { new ConfigurationConvertor() });
            var config = serialiser.Deserialize<Configuration>(rawConfig);
            if (config != null)
                config.Raw = rawConfig;
            return config;
        }
    }
}
