/*
 * Gives the device's system language, read again on every access.
 */
using UnityEngine;

namespace Planes.Localization
{
  public static class LocalizationUtil
  {
    public static SystemLanguage Language
    {
      get { return Application.systemLanguage; }
    }
  }
}
