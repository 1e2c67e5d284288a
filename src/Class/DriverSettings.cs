/*
 * Keeps one settings object of the type parameter in step with an XML file. Open stores the path,
 * makes sure its folder exists, then reads the file into the held object or creates an empty file.
 * If no object results, Open builds a default one and writes it out through Save. Save rewrites
 * the whole file from the held object, using the path that Open stored, so Open has to run first.
 * Each stage rethrows its errors as TxnException with its own operator message.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace EvviZo.Class
{
    /// <summary>
    /// Driver Settings - Used internally by the different USB Drivers
    /// </summary>
    /// <typeparam name="DriverStructureDataType">Driver Structure Data type</typeparam>
    public class DriverSettings<DriverStructureDataType>
    {
        /// <summary>
        /// Set by Open and reused by Save; Save writes nothing while this is empty.
        /// </summary>
        private string _driverDataFileName;
        /// <summary>
        /// Kept as it is when the file is missing, and replaced by the deserialized object when the
        /// file exists.
        /// </summary>
        private DriverStructureDataType _driverDataObject;

        /// <summary>
        /// Driver Properties
        /// </summary>
        public DriverStructureDataType DriverProperties
        {
            get { return _driverDataObject; }
            // Assigning here does not touch the file; call Save to store the change.
            set { _driverDataObject = value; }
        }

        /// <summary>
        /// Open Driver Settings. Read data from external file.
        /// </summary>
        /// <param name="fileName">full file name</param>        
        public bool Open(string fileName)
        {
            _driverDataFileName = fileName;
         
            try
            {   
                // GetFullPath resolves a relative name against the current directory, so a bare
                // "drv.xml" yields the working folder as the directory to check.
                if( ! Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName))) )
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName)));
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FOLDER_ERROR) + ": "+ ex.Message, ex.GetType().Name);
            }
         
            try
            {
                if (File.Exists(_driverDataFileName))
                {
                    // The default FileStream access is read/write, so a read-only file or one held
                    // open elsewhere fails here, before deserializing, and goes to the error
                    // handler below.
                    FileStream fs = new FileStream(_driverDataFileName, FileMode.Open);
                    fs.Close();
                  
                    XmlSerializer x = new XmlSerializer(typeof(DriverStructureDataType));

                    using (TextReader reader = new StreamReader(_driverDataFileName))
                    {                     
                        // XML that does not match the type throws and is handled by the
                        // rename-to-error path below.
                        _driverDataObject = (DriverStructureDataType)x.Deserialize(reader);
                    }
                }
                else
                {
                    // A missing file is created empty, and the object is supplied in the step
                    // below.
                    FileStream fs = File.Create(_driverDataFileName);
                    fs.Close();
                }
            }            
            catch (Exception ex)
            {
                // Rename File to Error File
                if (File.Exists(_driverDataFileName))
                {
                    // Moving the bad file aside means the next Open no longer finds it and takes
                    // the new-file path.
                    string errFile = _driverDataFileName + ".error";

                    if (File.Exists(errFile))
                    {
                        // File.Move throws when the target already exists, so an older .error file
                        // is removed first.
                        File.Delete(errFile);
                    }
                    File.Move(_driverDataFileName, errFile); 
                }     
        
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_ERROR) + "("+fileName+"): "+ ex.Message, ex.GetType().Name);
            }

            // Create Driver Object for a new file, or for a File where the Object does not exist
            try
            {
                // Covers the new file, and also keeps any object already held when the file is
                // missing; that object is then saved to the new file. The type needs a public
                // parameterless constructor for Activator.
                if (_driverDataObject == null)
                {
                    _driverDataObject = (DriverStructureDataType)Activator.CreateInstance(typeof(DriverStructureDataType));
                    // Writing the new default at once leaves the file with a complete XML document
                    // after the first Open.
                    Save();
                }      
                else if (new FileInfo(_driverDataFileName).Length == 0)
                {
                    Save();
                }
                
                // Open only ever returns true; every failure reaches the caller as a TxnException.
                return true;
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_OBJECT_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Save Driver Properties data
        /// </summary>
        public void Save()
        {
            if (_driverDataFileName.Length > 0)
            {
                try
                {
                    if (File.Exists(_driverDataFileName))
                    {
                        // Same early check as in Open: an existing file that cannot be opened for
                        // read/write fails here, before serializing.
                        FileStream fs = new FileStream(_driverDataFileName, FileMode.Open);
                        fs.Close();
                    }
                    else
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName))))
                        {
                            // The folder and file are rebuilt if they were removed after Open ran.
                            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName)));
                        }
                        FileStream fs = File.Create(_driverDataFileName);
                        fs.Close();
                    }
                }
                catch (Exception ex)
                {
                    throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_ERROR) + "(" + _driverDataFileName + "): " + ex.Message, ex.GetType().Name);
                }

                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(DriverStructureDataType));

                    // Without the append flag StreamWriter truncates, so the file holds only the
                    // current object.
                    using (TextWriter writer = new StreamWriter(_driverDataFileName))
                    {                        
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                        // adding xsi and xsd declarations to the root element.
                        ns.Add("", "");
                        xs.Serialize(writer, _driverDataObject, ns);                        
                    }
                }
                catch (Exception ex)
                {
                    throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_WRITE_ERROR) + ": " + ex.Message, ex.GetType().Name);
                }
            }
        }
    }

}
