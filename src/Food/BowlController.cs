using System.Collections;
using JaltaRen.BabyPuppet;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Food {
    // A bowl of food: a touch makes the baby look at it; sliding the finger off takes a blob of
    // food along. When its last portion is eaten the baby has finished, and the bowl is full again.
    public class BowlController : MonoBehaviour, ITouchAreaObserver {
        [SerializeField] public FoodSceneController SceneController;
        [SerializeField] public MoodKey FoodMood;
        [SerializeField] public Material FaceSplatMaterial;
        [SerializeField] public Material BlobMaterial;
        [SerializeField] public GameObject BlobTemplate;

        private const int Portions = 3;

        private Transform m_Transform;
        private Touch m_Touch;
        private int m_Eaten;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        public void Eat() {
            if (++m_Eaten < Portions) return;
            m_Eaten = 0;
            StartCoroutine(FinishedFoodAsync());
        }

        private IEnumerator FinishedFoodAsync() {
            // After the last bite is chewed, and after the chew's own reaction has had its frame.
            while (SceneController.PuppetMaster.IsChewing) yield return null;
            yield return null;
            SceneController.PuppetMaster.FinishedFood();
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch) {
            m_Touch = touch;
            SceneController.PuppetMaster.Interested(this);
        }

        public void OnTouchExit(TouchArea touchArea, Touch touch) {
            if (touch != m_Touch) return;
            m_Touch = null;
            GameObject blobObject = Instantiate(BlobTemplate);
            blobObject.SetActive(true);
            blobObject.GetComponent<MeshRenderer>().material = BlobMaterial;
            FoodBlob blob = blobObject.GetComponent<FoodBlob>();
            blob.BowlController = this;
            blob.Initialize(touch);
        }

        public void OnTouchEnter(TouchArea touchArea, Touch touch) {
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch) {
            m_Touch = null;
        }

        public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
            m_Touch = null;
        }
    }
}
