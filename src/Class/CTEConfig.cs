using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace EvviZo.Class
{
    /// <summary>
    /// System Configuration - Manages the Configuration Components.
    /// </summary>
    public class CTEConfig
    {
        //****************************************
        // Step 1) Set Config Object   
        private ConfigObject _configObj;
        //****************************************

        /// <summary>
        /// PINPad device - the device used to capture electronic transaction. This is the main device - PIN Pad.
        /// </summary>
        [CategoryAttribute("CTEConfig Configuration Properties")]    // This is important for displaying in property grid
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PINPad PINPad
        {
            get { return _configObj.PINPad; }
            set { _configObj.PINPad = value; }
        }

        /// <summary>
        /// Event for external Trace of Device serial data.
        /// </summary>
        public Action<object, PinPadBase.SerialDataReceivedLogEventArgs> SerialDataReceivedAction {get; set;}

        /// <summary>
        /// Event for external Trace of Device serial data.
        /// </summary>
        public Action<object, PinPadBase.SerialDataSentLogEventArgs> SerialDataSentAction {get; set;}
       
        // - - - - - - - - -
        /// <summary>
        /// CTE Configuration - Constructor
        /// </summary>
        public CTEConfig()
        {           
            _configObj = new ConfigObject();            
        }

        /// <summary>
        /// Load Configuration data from a file. (uses XmlFileHelper)
        /// </summary>
        /// <param name="configFileName">file name</param>
        /// <param name="xmlRootAttributeName">xml root name - used to determine if the file containers CTE settings. The default is "CTESettings"</param>
        public void LoadFromFile(string configFileName, string xmlRootAttributeName)
        {
            // Any failure while reading the root element or deserializing is rethrown as a
            // TxnException carrying the operator text and the inner message, so callers only need
            // to catch TxnException.
            try
            {
                string defaultRootAttribute = "CTESettings";
                // A file whose first element matches the caller's root name is read with that
                // root; any other file, including one with no element at all (GetRootElement
                // returns ""), falls back to "CTESettings".
                if (GetRootElement(configFileName) == xmlRootAttributeName)
                {
                    defaultRootAttribute = xmlRootAttributeName;
                }
                XmlFileHelper<ConfigObject> xmlFileHelper = new XmlFileHelper<ConfigObject>(defaultRootAttribute);                           
                // The loaded object replaces the current one wholesale, so settings set before the
                // load are discarded.
                _configObj = xmlFileHelper.LoadFromFile(configFileName);
               
            }   
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.LOAD_CONFIG_FILE_ERROR) + ": " + ex.Message);
            }
        }       
        
        /// <summary>
        /// Save Configuration to a file (uses XmlFileHelper)
        /// </summary>
        /// <param name="configFileName">file name</param>
        /// <param name="xmlRootAttributeName">xml root name - used to determine if the file containers CTE settings. The default is "CTESettings"</param>
        public void SaveToFile(string configFileName, string xmlRootAttributeName)
        {
            try
            {
                // Set Version number in Config File
                _configObj.CTEVersion = Globals.Instance.Version;

                // Unlike LoadFromFile, the caller's root name is used as given, with no fallback
                // to "CTESettings".
                XmlFileHelper<ConfigObject> xmlFileHelper = new XmlFileHelper<ConfigObject>(xmlRootAttributeName);

                xmlFileHelper.SaveToFile(configFileName, _configObj);                
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.SAVE_CONFIG_FILE_ERROR) + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Validate each of the settings
        /// </summary>
        public void Validate()
        {
            _configObj.Validate();
        }

        /// <summary>
        /// Populate the objects with Default values.
        /// </summary>
        public void SetDefaultValues()
        {
            _configObj.SetDefaultValues();
        }

        /// <summary>
        /// Get XML Root Element
        /// </summary>
        /// <param name="xmlFile">XML File Name</param>
        /// <returns>the Root element</returns>
        private static string GetRootElement(string xmlFile)
        {
            // Returns the name of the first element node, skipping the declaration, comments and
            // whitespace; a missing or malformed file throws from the reader.
            using (XmlReader xmlReader = XmlReader.Create(xmlFile))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        return xmlReader.Name;
                    }
                }
            }
            return "";
        }

        // AttributeSettings are used for proper Serialization to XML format 
        [XmlRoot("CTESettings")]
        public class ConfigObject
        {
            public PINPad PINPad {get; set;}                
            [XmlAttribute]
            public string CTEVersion = Globals.Instance.Version;        
                                    
            public ConfigObject()
            {                             
                PINPad = new PINPad();
            }

            public override string ToString()
            {
                return "CTEConfig Config Object";
            }

            public void SetDefaultValues()
            {
                PINPad.SetDefaultValues();
            }

            public void Validate()
            {
                PINPad.Validate();                             
            }
        }
    }

}
