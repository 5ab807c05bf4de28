/*
 * At Start, gives MeshFilter the mesh of the first Meshes entry whose season matches the active
 * app theme as reported by ChooseSeasonalBackground; when no entry matches, the mesh already set
 * in the scene stays.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    public class MeshSwapperRelativeToAppTheme : MonoBehaviour
    {
        [SerializeField]
        private MeshFilter MeshFilter;
        [SerializeField]
        private MeshTheme[] Meshes;

        [System.NonSerialized]
        private Transform m_Transform;
        public Transform Transform{ get{ return m_Transform = m_Transform ?? GetComponent<Transform>() ; } }

        
        private void Start()
        {
            // The loop stops at the first match, so entry order matters only when a season appears
            // more than once.
            foreach( var theme in Meshes )
            {
                if( ChooseSeasonalBackground.IsEaster && theme.Season == Seasons.Easter )
                {
                    MeshFilter.mesh = theme.Mesh ;
                    break ;
                }
                else if( ChooseSeasonalBackground.IsHalloween && theme.Season == Seasons.Halloween )
                {
                    MeshFilter.mesh = theme.Mesh ;
                    break ;
                }
                else if( ChooseSeasonalBackground.IsHoliday && theme.Season == Seasons.Holiday )
                {
                    MeshFilter.mesh = theme.Mesh ;
                    break ;
                }
            }
        }
    }
}
