using System;
using System.Collections.Generic;

namespace EvviZo.Class
{
  /// <summary>
  /// Argument that contains all event information
  /// </summary>
  public class EventLogArgs : EventArgs
  {
    /// <summary>
    /// EventLogArgs levels (controlled by owner)
    /// </summary>
    public enum Level
    {
      /// <summary>
      /// Event data top-level entry, typically new transaction or high-level process
      /// </summary>
      TopLevel = 1,

      /// <summary>
      /// Event data second-level entry, typically begin/end&result data of lower operation
      /// </summary>
      Level2 = 2,

      /// <summary>
      /// Event data third-level entry, typically lower-level property assignment or result
      /// </summary>
      Level3 = 3,

      /// <summary>
      /// Event data forth-level entry, maximum expected level for report data
      /// </summary>
      Level4 = 4
    }

    /// <summary>
    /// Level of the current event or task entry
    /// </summary>
    public Level EventLevel { get; set; }

    /// <summary>
    /// List of text entries for event or task
    /// </summary>
    public List<string> EventText { get; set; }

    /// <summary>
    /// Indicates if current event or task was a error condition
    /// </summary>
    public bool Error { get; set; }

    /// <summary>
    /// Default constructor
    /// </summary>
    public EventLogArgs()
    {
    }

    /// <summary>
    /// Convenience constructor for log entry
    /// </summary>
    /// <param name="level"></param>
    /// <param name="text"></param>
    public EventLogArgs(Level level, string text)
    {
      // The text is wrapped in a new single-entry list.
      EventLevel = level;
      EventText = new List<string>(new string[] { text });
      Error = false;
    }

    /// <summary>
    /// Convenience constructor for log entry
    /// </summary>
    /// <param name="level"></param>
    /// <param name="text"></param>
    /// <param name="error"></param>
    public EventLogArgs(Level level, string text, bool error)
    {
      EventLevel = level;
      EventText = new List<string>(new string[] { text });
      Error = error;
    }

    /// <summary>
    /// Convenience constructor for log entry
    /// </summary>
    /// <param name="level"></param>
    /// <param name="textLines"></param>
    /// <param name="error"></param>
    public EventLogArgs(Level level, List<string> textLines, bool error)
    {
      // The caller's list is stored by reference, so later changes to it show up in this event.
      EventLevel = level;
      EventText = textLines;
      Error = error;
    }
  }
}
