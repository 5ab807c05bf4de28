using UnityEngine;

namespace Planes.Localization
{
  // Tags a child of a GameObjectLocalizer with the language it is shown for.
  public class SerializedSystemLanguage : MonoBehaviour
  {
    public SystemLanguage Language;
  }
}
