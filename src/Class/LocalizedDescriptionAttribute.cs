/*
 * Supplies a property description from PINPad message resources. It chooses the Hebrew or English
 * set once, at construction, from Globals.Instance.SystemLanguage. A missing or empty entry shows
 * as the key in double brackets, e.g. [[Amount]].
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace EvviZo.Class
{
  public class LocalizedDescriptionAttribute : DescriptionAttribute
  {
    private readonly string _resourceKey;
    private readonly ResourceManager _resource;

    public LocalizedDescriptionAttribute(string resourceKey)
    {
      Type resourceFile = (Globals.Instance.SystemLanguage == TxnObject.Language.Hebrew) ? typeof(Resources.PINPadMessages_HE) : typeof(Resources.PINPadMessages_EN);
      _resource = new ResourceManager(resourceFile);
      _resourceKey = resourceKey;
    }

    public override string Description
    {
      get
      {
        string displayName = _resource.GetString(_resourceKey);
        return string.IsNullOrEmpty(displayName) ? string.Format("[[{0}]]", _resourceKey) : displayName;
      }
    }
  }
}
