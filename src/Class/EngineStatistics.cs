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
    /// Written as a StatList element holding one StatItem element per item. StatList has no
    /// initializer and is null until it is assigned.
    /// </summary>
    [XmlArray("StatList")]
    public List<StatItem> StatList { get; set; }

  }
}
