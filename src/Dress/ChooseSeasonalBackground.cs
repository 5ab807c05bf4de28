/*
 * Picks which seasonal scenery to show from the stored app theme. Three static flags each read the
 * theme from PlayerPrefs once and cache the answer until RefreshAppTheme clears the caches; before
 * reading, each first moves a legacy "appTheme" entry to the current key. At Start, SetSeason
 * turns the flags into one season, and every configured SeasonObjectPair is switched on if its
 * season matches and off otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.Dress
{
    /// <summary>
    /// A season and the objects shown only for it; Serializable so it can be edited as a list entry
    /// in the inspector.
    /// </summary>
    [System.Serializable]
    public class SeasonObjectPair
    {
        #region Serialized
        [SerializeField]
        public Seasons Season ;

        [SerializeField]
        public List< GameObject > SeasonObjects ;
        #endregion Serialized

        #region Methods
        public void Enable()
        {
            foreach( var seasonObject in SeasonObjects )
            {
                seasonObject.SetActive( true ) ;
            }
        }

        public void Disable()
        {
            foreach( var seasonObject in SeasonObjects )
            {
                seasonObject.SetActive( false ) ;
            }
        }
        #endregion Methods
    }

    public class ChooseSeasonalBackground : MonoBehaviour
    {
        public static bool IsHalloween
        {
            get
            {
                // Cached after the first read, so a theme change is seen only after
                // RefreshAppTheme.
                if( !m_HalloweenWasSet )
                {
                    UpdatePlayerPrefs() ;
                    string appTheme = PlayerPrefs.GetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Default ) ;
                    // The default comparison runs first; the result is true only when the stored
                    // theme equals the Halloween constant and not the default one.
                    if( appTheme == ContentInfo.AppTheme_Default )
                    {
                        m_IsHalloween = false ;
                    }
                    else if( appTheme == ContentInfo.AppTheme_Halloween )
                    {
                        m_IsHalloween = true ;
                    }
                    else
                    {
                        m_IsHalloween = false ;
                    }

                    m_HalloweenWasSet = true ;
                }

                return m_IsHalloween ;
            }
        }

        public static bool IsEaster
        {
            get
            {
                // Same read-once pattern as IsHalloween, true only for the Easter theme.
                if( !m_EasterWasSet )
                {
                    UpdatePlayerPrefs() ;
                    string appTheme = PlayerPrefs.GetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Default ) ;
                    if( appTheme == ContentInfo.AppTheme_Default )
                    {
                        m_IsEaster = false ;
                    }
                    else if( appTheme == ContentInfo.AppTheme_Easter )
                    {
                        m_IsEaster = true ;
                    }
                    else
                    {
                        m_IsEaster = false ;
                    }

                    m_EasterWasSet = true ;
                }

                return m_IsEaster ;
            }
        }
        
        public static bool IsHoliday
        {
            get
            {
                // Same read-once pattern again, true only for the Holiday theme.
                if( !m_HolidayWasSet )
                {
                    UpdatePlayerPrefs() ;
                    string appTheme = PlayerPrefs.GetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Default ) ;
                    if( appTheme == ContentInfo.AppTheme_Default )
                    {
                        m_IsHoliday = false ;
                    }
                    else if( appTheme == ContentInfo.AppTheme_Holiday )
                    {
                        m_IsHoliday = true ;
                    }
                    else
                    {
                        m_IsHoliday = false ;
                    }

                    m_HolidayWasSet = true ;
                }
                
                return m_IsHoliday ;
            }
        }

        /// <summary>
        /// Resets only the "already read" flags; each cached value is recomputed on the next access
        /// to its property.
        /// </summary>
        public static void RefreshAppTheme()
        {
            m_HalloweenWasSet = false ;
            m_EasterWasSet = false ;
            m_HolidayWasSet = false ;
        }

        #region Serialized
        [SerializeField]
        public List< SeasonObjectPair > SeasonObjectPairs ;
        #endregion Serialized

        #region Fields
        /// <summary>
        /// Static, so the cache is shared by every instance and by other classes reading these
        /// properties.
        /// </summary>
        static bool m_IsHalloween = false ;
        static bool m_HalloweenWasSet = false ;

        static bool m_IsEaster = false ;
        static bool m_EasterWasSet = false ;
        
        static bool m_IsHoliday = false ;
        static bool m_HolidayWasSet = false ;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Normal unless one of the theme flags is true.
        /// </summary>
        Seasons Season{ get ; set ; }
        #endregion Properties

        #region Lifecycle methods
        void Start()
        {
            SetSeason() ;

            // Every pair is set either way here, and several pairs with the same season are all
            // enabled.
            foreach( var pair in SeasonObjectPairs )
            {
                if( pair.Season == Season )
                {
                    pair.Enable() ;
                }
                else
                {
                    pair.Disable() ;
                }
            }
        }
        #endregion Lifecycle methods

        void SetSeason()
        {
            Season = Seasons.Normal ;

            // Checked in the order Halloween, Easter, Holiday; the first true flag wins.
            if( IsHalloween )
            {
                Season = Seasons.Halloween ;
            }
            else if( IsEaster )
            {
                Season = Seasons.Easter ;
            }
            else if( IsHoliday )
            {
                Season = Seasons.Holiday ;
            }
        }

        static void UpdatePlayerPrefs()
        {
            // Runs only while the old key exists and deletes it before the switch, so the
            // migration happens once.
            if( PlayerPrefs.HasKey( "appTheme" ) )
            {
                string appTheme = PlayerPrefs.GetString( "appTheme" ) ;

                //remove old player pref key
                PlayerPrefs.DeleteKey( "appTheme" ) ;

                // Values other than these four have no case and are dropped without writing the
                // new key.
                switch( appTheme )
                {
                    case "default":
                    {
                        PlayerPrefs.SetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Default ) ;
                        break ;
                    }

                    case "original":
                    {
                        PlayerPrefs.SetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Original ) ;
                        break ;
                    }

                    case "halloween":
                    {
                        PlayerPrefs.SetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Halloween ) ;
                        break ;
                    }

                    case "easter":
                    {
                        PlayerPrefs.SetString( ContentInfo.PlayerPref_Key_AppTheme, ContentInfo.AppTheme_Easter ) ;
                        break ;
                    }
                }
            }
        }
    }
}
