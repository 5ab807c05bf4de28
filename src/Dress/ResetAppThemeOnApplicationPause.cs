/*
 * Clears the cached theme flags on load and on every pause or resume, so the next read sees any
 * theme change made while away.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    public class ResetAppThemeOnApplicationPause : MonoBehaviour
    {
        void Awake()
        {
            ChooseSeasonalBackground.RefreshAppTheme() ;
        }

        void OnApplicationPause( bool pause )
        {
            ChooseSeasonalBackground.RefreshAppTheme() ;
        }
    }
}
