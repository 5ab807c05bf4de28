using UnityEngine;

namespace JaltaRen.Diaper
{
    // The stain under the diaper: made at fill time, wipeable once the diaper is off; a tissue
    // rubbing within WipeRadius shrinks it by the distance it moves, and when it is gone the scene
    // hears CleanedUpStain once.
    public class StainController : MonoBehaviour
    {
        [SerializeField]
        public DiaperSceneController SceneController ;

        [SerializeField]
        public Transform Stain ;

        float Amount { get ; set ; }
        bool IsReadyToClean { get ; set ; }

        float WipeRadius => 0.6f ;
        float WipeDistance => 3.0f ;

        public void CreateStain()
        {
            Amount = 1.0f ;
            IsReadyToClean = false ;
            Stain.localScale = Vector3.one ;
            Stain.gameObject.SetActive( true ) ;
        }

        public void ReadyToClean()
        {
            IsReadyToClean = true ;
        }

        // Called each frame by a held tissue with its speed (distance per frame).
        public void Wipe( Vector2 position, float speed )
        {
            if( !IsReadyToClean || Vector2.Distance( position, Stain.position ) > WipeRadius )
            {
                return ;
            }

            DiaperSoundController.Instance.UpdateTissueSpeed( speed ) ;
            DiaperSoundController.Instance.WipeProgress() ;

            Amount -= speed / WipeDistance ;
            Stain.localScale = Vector3.one * Mathf.Max( Amount, 0.0f ) ;

            if( Amount <= 0.0f )
            {
                IsReadyToClean = false ;
                Stain.gameObject.SetActive( false ) ;
                SceneController.CleanedUpStain() ;
            }
        }
    }
}
