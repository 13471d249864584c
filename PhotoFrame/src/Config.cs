/*
 * Saves and loads a ClassCFG object as XML in a file whose path is the executing assembly's
 * location plus ".cfg". ReadCFG first writes the given object if no file exists, then replaces the
 * caller's reference with the deserialized copy. Every I/O or serialization error is swallowed, so
 * a failed read leaves the caller's object unchanged.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;


namespace PhotoFrame
{
    public class Config
    {


        /// <summary>
        /// Example: /opt/pf/PhotoFrame.exe gives /opt/pf/PhotoFrame.exe.cfg.
        /// </summary>
        private string ConfigPthName()
        {
             Assembly asm = Assembly.GetExecutingAssembly();
             String configPthName = asm.Location;
        
            // nie ".config": Mono czyta PhotoFrame.exe.config jako konfigurację aplikacji i XmlSerializer przestaje działać
            return configPthName += ".cfg";
        }

        public void WriteCFG(ClassCFG cfg)
        {
            string plikTXT = ConfigPthName();
            try
            {
                // FileMode.Create truncates any existing file, so no bytes from a longer old
                // document remain.
                using (FileStream fs = new FileStream(plikTXT, FileMode.Create))
                {
                    XmlSerializer xmlFormat = new XmlSerializer(cfg.GetType());
                    xmlFormat.Serialize(fs, cfg);
                    fs.Close();
                }
            }
            catch { }

        }

        public void ReadCFG(ref ClassCFG cfg)
        {
            string plikTXT = ConfigPthName();
            if (!File.Exists(plikTXT))
            {
                WriteCFG(cfg);
            }
            try
            {
                using (FileStream fs = new FileStream(plikTXT, FileMode.Open))
                {
                    XmlSerializer xmlFormat = new XmlSerializer(cfg.GetType());
                    cfg = (ClassCFG)xmlFormat.Deserialize(fs);
                    fs.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public Config()
        {
        }
    }
    


    

    }
