using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvviZo.Class
{
  /// <summary>
  /// The root element name is part of the saved statistics file format.
  /// </summary>
  [XmlRoot("ZendaNiaStats")]
  public class EngineStatistics
  {
    // Note: there is no long/datetime data type...must convert to string and back
    public class StatItem
    {
      [XmlAttribute("Description")]
      public string Description { get; set; }

      [XmlElement("Value")]
      public int Value { get; set; }

      public StatItem()
      {
        Description = "";
        Value = 0;
      }

      public StatItem(string description, int value)
      {
        Description = description;
        Value = value;
      }
    }

    /// <summary>
    /// XmlAttribute on a list property: a List cannot be written as an XML attribute, so whether
    /// XmlSerializer accepts this mapping is not shown here. StatList has no initializer and is
    /// null until it is assigned.
    /// </summary>
    [XmlAttribute("StatList")]
    public List<StatItem> StatList { get; set; }

  }
}
