/*
 * Opens the configuration file that sits beside an assembly and reads named values from it.
 * GetConfiguration must run first, since GetConnectionStrings and GetAppSettings read the
 * Configuration it returns.
 */
using System;
using System.Reflection;
using System.IO;
using System.Configuration;

namespace DockLibrary
{
    class Config
    {
        /// <summary>
        /// A missing name throws ConfigurationErrorsException, which names it.
        /// </summary>
        public string GetConnectionStrings(Configuration cfg, string name)
        {
            string result = null;
            try
            {
                result = cfg.ConnectionStrings.ConnectionStrings[name].ConnectionString;
            }
            catch (System.Exception e)
            {
                throw new ConfigurationErrorsException("Connection string " + name + ": " + e.Message, e);
            }

            return result;
        }

        public string GetAppSettings(Configuration cfg, string name)
        {
            string result = null;

            try
            {
                // Settings[name] is null for a missing key, so reading .Value throws, and that
                // exception is rethrown here with the key name in front.
                result = cfg.AppSettings.Settings[name].Value;
            }
            catch (Exception ex)
            {
                throw new ConfigurationErrorsException("App setting " + name + ": " + ex.Message, ex);
            }

            return result;
        }


        public Configuration GetConfiguration()
        {
            // Uses the assembly of the method that called this one: an assembly named Dock in
            // directory D is read from D\Dock.dll.config.
            Assembly cAssembly = System.Reflection.Assembly.GetCallingAssembly();

            Uri uExecutable = new Uri(cAssembly.CodeBase);
            ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
            configFile.ExeConfigFilename = Path.Combine(Path.GetDirectoryName(uExecutable.LocalPath),
            cAssembly.GetName().Name + ".dll.config");
            return ConfigurationManager.OpenMappedExeConfiguration(
            configFile, ConfigurationUserLevel.None);
        }

        public string GetProPath()
        {
            Assembly cAssembly = System.Reflection.Assembly.GetCallingAssembly();

            string exepath = Path.GetDirectoryName(cAssembly.CodeBase);
            // CodeBase is a URI, so the directory taken from it still starts with the file: prefix
            // removed here.
            exepath = exepath.Replace(@"file:\","");

            return exepath;
        }
    }
}
