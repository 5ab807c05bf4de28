/*
 * On Start, hides every descendant that has a SerializedSystemLanguage, including inactive ones,
 * then shows only those whose language matches LocalizationUtil.Language.
 */
using UnityEngine;

namespace Planes.Localization
{
  public class GameObjectLocalizer : MonoBehaviour
  {
    void Start()
    {
      Localize();
    }

    void Localize()
    {
      var localized = GetComponentsInChildren<SerializedSystemLanguage>( true );

      var map = new 
        System.Collections.Generic.Dictionary
        <
          SystemLanguage,
          System.Collections.Generic.List<GameObject>
        >();

      foreach( var x in localized )
      {
        if( !map.ContainsKey( x.Language ) )
          map.Add( x.Language, new System.Collections.Generic.List<GameObject>() );

        map[ x.Language ].Add( x.gameObject );
        x.gameObject.SetActive( false );
      }

      var language = LocalizationUtil.Language;

      // If no descendant matches that language, the ones tagged Unknown are shown instead. If
      // there are none of those either, every tagged object stays hidden.
      var key = map.ContainsKey( language ) 
        ? language 
        : SystemLanguage.Unknown;

      if( map.ContainsKey( key ) )
      {
        foreach( var x in map[ key ] )
        {
          x.SetActive( true );
        }
      }
    }
  }
}
