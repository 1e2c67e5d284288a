using System;
using System.Reflection;
using System.Globalization;
using System.Xml.Serialization;

namespace EvviZo.Class
{
  /// <summary>
  /// Singleton global class
  /// </summary>
  public class Globals
  {
    /// <summary>
    /// SystemTimeout is 120. Its unit is not stated in the code.
    /// </summary>
    public const int SystemTimeout = 120;

    static private Globals _global;

    /// <summary>
    /// Read-only name of compiled module (get only)
    /// </summary>
    public string Name
    {
      get
      {
        object[] attr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
        // Throws if the assembly has no AssemblyProduct attribute.
        return ((AssemblyProductAttribute)attr[0]).Product;
      }
    }

    /// <summary>
    /// Read-only long name of compiled module (get only)
    /// </summary>
    public string LongName
    {
      get
      {
        object[] attr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
        return ((AssemblyDescriptionAttribute)attr[0]).Description;
      }
    }

    /// <summary>
    /// Read-only version of compiled module (get only)
    /// </summary>
    public string Version
    {
      get
      {
        Version version = Assembly.GetExecutingAssembly().GetName().Version;
        // Minor is padded to two digits. Version 4.5.12 gives "4.05.12 (AssemblyName)".
        return string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:0} ({3})",version.Major, version.Minor, version.Build, Assembly.GetExecutingAssembly().GetName().Name);
      }
    }

    /// <summary>
    /// Read-only release date of compiled module (get only)
    /// </summary>
    public DateTime ReleaseDate
    {
      get
      {
        // Reads the assembly file's write time, so copying the file can change this value.
        return System.IO.File.GetLastWriteTime(System.Reflection.Assembly.GetExecutingAssembly().Location);
      }
    }

    /// <summary>
    /// This identifies based path on users's ProgramData or AppData/local folder
    /// </summary>
    public string DriversFolder { get; set; }

    /// <summary>
    /// Indicates the two-character ISO code for language: "EN", "HE"
    /// Used for driver dialogs, PIN Pads, etc.
    /// </summary>
    public TxnObject.Language SystemLanguage { get; set; }

    public Logger.Logger Log { get; private set; }

    /// <summary>
    /// Indicates if to include messages with the tracing
    /// </summary>
    public bool HostTraceWithProtocol { get; set; }

    /// <summary>
    /// Allow an SSL certificate with a name that does not match 'name' to be accepted
    /// </summary>
    public bool AllowSslCertificateNameMismatch { get; set; }

    public bool HostTimeoutTesting { get; set; }

    /// <summary>
    /// DLL-scope class instance, requires Instance from other classes/modules within DLL
    /// </summary>
    static public Globals Instance
    {
      get
      {
        // Global defined, but does this instance still reside in another scope?
        if (_global != null)
          return _global;

        // only one thread can access at a time
        lock(_obj)// thread blocks on "lock", ensures only one thread can access at a time
        {
          if (_global == null)
          {
            _global = new Globals();
          }
        }
        return _global;
      }
    }

    /// <summary>
    /// Initialized by the static initializer before any use of Instance.
    /// </summary>
    static readonly object _obj = new object();

    /// <summary>
    /// Constructor not public because this is singleton; use Globals.Instance instead
    /// </summary>
    private Globals()
    {
      Log = new Logger.Logger();
    }

  }
}
