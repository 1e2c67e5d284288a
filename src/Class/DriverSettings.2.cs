/*
 * Keeps a settings object of type DriverStructureDataType in an XML file and gives keyed access to
 * the list of ListItemDataType records inside it. Open must run first: it records the file name,
 * makes sure the folder and file exist, deserializes the object or builds a default one, and finds
 * the record list by reflection. GetRecord and SetRecord then search that list by the text value
 * of a named property. Save serializes the whole object back over the file. GetRecord saves at
 * once when it adds a record, while SetRecord only changes memory.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

namespace EvviZo.Class
{
  public class DriverSettings<DriverStructureDataType, ListItemDataType>
  {
    string _driverDataFileName;
    DriverStructureDataType _driverDataObject;
    /// <summary>
    /// Set by Open to the value of the first property of type List&lt;ListItemDataType&gt;; stays
    /// null when the structure type has no such property.
    /// </summary>
    List<ListItemDataType> _DriverDataList;

    public bool Open(string fileName)
    {
      _driverDataFileName = fileName;

      try
      {
        // The full path gives a bare file name the current folder, which exists.
        string dir = Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName));

        if (!Directory.Exists(dir))
        {
          Directory.CreateDirectory(dir);
        }
      }
      catch(Exception x)
      {
        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FOLDER_ERROR) + ": " + x.Message, x.GetType().Name);
      }

      try
      {
        // Opening with FileMode.Open asks for read and write access, so a read-only or locked file
        // throws here and takes the error path below, just as a parse failure does.
        if (File.Exists(_driverDataFileName))
        {
          // Can we access the file, or is it being written to ?
          FileStream fs = new FileStream(_driverDataFileName, FileMode.Open);
          fs.Close();

          XmlSerializer serializer = new XmlSerializer(typeof(DriverStructureDataType));
          using (TextReader reader = new StreamReader(_driverDataFileName))
          {
            _driverDataObject = (DriverStructureDataType)serializer.Deserialize(reader);
          }
        }
        else
        {
          FileStream fs = File.Create(_driverDataFileName);
          fs.Close();
        }
      }

      catch(Exception x)
      {
        // Any failure above moves the unreadable file aside, e.g. drivers.xml becomes
        // drivers.xml.error, replacing an older copy. The next Open then finds no file and starts
        // from a default object.
        if (File.Exists(_driverDataFileName))
        {
          string backupFile = _driverDataFileName + ".error";
          if (File.Exists(backupFile))
          {
            File.Delete(backupFile);
          }
          File.Move(_driverDataFileName, backupFile);
        }
        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_ERROR) + "(" + fileName + "): " + x.Message, x.GetType().Name);
      }

      try
      {
        // Stays null after an empty or newly created file. A default instance is built and written
        // at once, and an object already held is written to a newly created file, so the file
        // always holds valid XML afterwards.
        if (_driverDataObject == null)
        {
          _driverDataObject = (DriverStructureDataType)Activator.CreateInstance(typeof(DriverStructureDataType));
          Save();
        }
        else if (new FileInfo(_driverDataFileName).Length == 0)
        {
          Save();
        }

        // Picks the first property whose type is exactly List<ListItemDataType>; with EMV and AID
        // as the type arguments this would be SupportedAIDs.
        PropertyInfo[] infos = (typeof(DriverStructureDataType)).GetProperties();
        foreach (PropertyInfo info in infos)
        {
          if (info.PropertyType == typeof(List<ListItemDataType>))
          {
            _DriverDataList = (List<ListItemDataType>)info.GetValue(_driverDataObject, null);
            break;
          }
        }
      }

      catch (Exception x)
      {
        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_OBJECT_ERROR) + ": " + x.Message, x.GetType().Name);
      }
      return true;
    }

    /// <summary>
    /// Returns the first record whose attributeKey property, turned to text, equals attributeValue
    /// exactly (case-sensitive). attributeKey must name a public property that is non-null on every
    /// record passed over, or the lookup throws. Without a match, a new record is made with its
    /// parameterless constructor and its key property is set to attributeValue, so that property
    /// must accept a string. The record is appended and written to the file at once.
    /// </summary>
    public ListItemDataType GetRecord(string attributeKey, string attributeValue)
    {
      foreach (ListItemDataType item in _DriverDataList)
      {
        string key = typeof(ListItemDataType).GetProperty(attributeKey).GetValue(item, null).ToString();
        if (key == attributeValue)
        {
          return item;
        }
      }
      
      // Return a blank record if there is no matching record
      ListItemDataType newItem = (ListItemDataType)Activator.CreateInstance(typeof(ListItemDataType));
      typeof(ListItemDataType).GetProperty(attributeKey).SetValue(newItem, attributeValue, null);
      _DriverDataList.Add(newItem);
      Save();
      return newItem;
    }

    /// <summary>
    /// Replaces the first matching record with recordValue in memory only, so Save must be called
    /// to keep it. Returns false and changes nothing when no key matches.
    /// </summary>
    public bool SetRecord(string attributeKey, string attributeValue, ListItemDataType recordValue)
    {
      for(int index=0; index<_DriverDataList.Count; index++)
      {
        // Finf the key property and retrieve key value
        string key = typeof(ListItemDataType).GetProperty(attributeKey).GetValue(_DriverDataList[index], null).ToString();
       
        if (key == attributeValue)
        {
          _DriverDataList[index] = recordValue;
          return true;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Skips writing when the file name is empty; before Open the name is null and Length throws.
    /// The access check and folder and file creation repeat Open's steps, so a file deleted since
    /// Open is recreated.
    /// </summary>
    public void Save()
    {
      if (_driverDataFileName.Length > 0)
      {
        try
        {
          if (File.Exists(_driverDataFileName))
          {
            // Can we access the file, or is it being written to ?
            FileStream fs = new FileStream(_driverDataFileName, FileMode.Open);
            fs.Close();
          }
          else
          {
            string dir = Path.GetDirectoryName(Path.GetFullPath(_driverDataFileName));
      
            if (!Directory.Exists(dir))
            {
              Directory.CreateDirectory(dir);
            }
            FileStream fs = File.Create(_driverDataFileName);
            fs.Close();
          }
        }
        catch(Exception x)
        {
          throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_ERROR) + "(" + _driverDataFileName + "): " + x.Message, x.GetType().Name);
        }
      
        try
        {
          XmlSerializer serializer = new XmlSerializer(typeof(DriverStructureDataType));
          using (TextWriter writer = new StreamWriter(_driverDataFileName))
          {
            //the following removes xmlns:xsi/xmlns:xsd attributes and replaces 
            //with an empty xmlns atttribute
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            serializer.Serialize(writer, _driverDataObject, ns);
          }
        }
        catch(Exception x)
        {
          throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.DRIVER_SETTINGS_FILE_WRITE_ERROR) + ": " + x.Message, x.GetType().Name);
        }
      }
    }
  }
}
