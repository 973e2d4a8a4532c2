/*
 * Writes add-in messages to the Windows Application event log under a source named after the
 * plugin, filtered by the client's log level, and can dump that source's entries to a stream. The
 * static constructor registers the source if needed and opens the log. Any failure there leaves
 * eventLog null; later writes, Close and Save then fail silently inside their catch blocks, and
 * EventList returns null.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ADXAddIn8x8
{
#region Logger class
internal static class Logger
{
  private const string LOG_NAME   = "Application";
  private const int LEVEL_LOW     = 0;
  private const int LEVEL_HIGH    = 2;
  private static EventLog eventLog;
  private static readonly string SOURCE;

  public static EventLogEntryCollection EventList
  {
    get
    {
      if (eventLog == null)
        return null;

      return eventLog.Entries;
    }
  }

  static Logger()
  {
    SOURCE = UtilityClass.PluginName;

    try
    {
      if (!EventLog.SourceExists(SOURCE))
      {
        EventLog.CreateEventSource(SOURCE, LOG_NAME);
      }

      eventLog = new EventLog(LOG_NAME, ".", SOURCE);
    }
    catch { }
  }

  public static void Close()
  {
    try
    {
      eventLog.Close();
    }
    catch { }
  }

  private static void WriteEntry(string message, EventLogEntryType type)
  {
    try
    {
      eventLog.WriteEntry(message, type);
    }
    catch { }
  }

  public static void Info(object message)
  {
    // Information entries are written only at log level 2, warnings at any level above 0, and
    // errors always.
    if (AddinModule.Client.LogLevel == LEVEL_HIGH && message != null)
      WriteEntry(message.ToString(), EventLogEntryType.Information);
  }

  public static void Warn(object message)
  {
    if (AddinModule.Client.LogLevel > LEVEL_LOW && message != null)
      WriteEntry(message.ToString(), EventLogEntryType.Warning);
  }

  public static void Error(object message)
  {
    if (message != null)
      WriteEntry(message.ToString(), EventLogEntryType.Error);
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public static void Save(Stream stream)
  {
    if (stream == null)
      return;

    System.IO.StreamWriter output = null;
    try
    {
      output = new System.IO.StreamWriter(stream);
      foreach (EventLogEntry entry in eventLog.Entries)
      {
        // The Application log also holds other sources' entries, so only those from this source
        // are written; closing the writer also closes the passed stream.
        if (SOURCE.Equals(entry.Source))
        {
          output.WriteLine(entry.TimeGenerated.ToString("yyyy-MM-dd HH:mm:ss") + " " + entry.EntryType.ToString().ToUpper() + " - " + entry.Message);
        }
      }
    }
    catch {}

    if (output != null)
    {
      try
      {
        output.Close();
      }
      catch {}
    }
  }
}
#endregion

}
