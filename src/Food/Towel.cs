/*
 * A towel follows the finger that pulled it out, wipes face splats while held, and then crumples
 * and falls away. While the touch lasts, Update calls CleanFoodSplats each frame and steers toward
 * the touch. On release it starts the crumple animation and lets the towel drift downward until it
 * passes fixed world bounds and is destroyed. Each wiped splat tints the stain, whose scale eases
 * toward a size set by its opacity.
 */
using System.Collections;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Food 
{
    public class Towel : MonoBehaviour 
    {
        [SerializeField]
        public FoodSplatsController FoodSplatsController;
        [SerializeField]
        public Transform TowelMesh;
        [SerializeField]
        public Transform CrumpleMesh;
        [SerializeField]
        public MeshRenderer TowelStain;
        [SerializeField]
        public MeshRenderer CrumpleStain;
        [SerializeField]
        public float StretchDamping;
        [SerializeField]
        public float Strength;

        private Transform m_Transform;

        public Transform Transform 
        {
            get 
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
        /// <summary>
        /// Spring state, seeded by the dispenser when it creates the towel.
        /// </summary>
        public float Stretch { get; set; }
        public float StretchVelocity { get; set; }
        public float TargetStretch { get; set; }
        private Touch Touch { get; set; }
        private Vector2 Velocity { get; set; }
        private float TargetStainScale { get; set; }

        private void Start() 
        {
        }

        private void Update() 
        {
            if (Touch != null) 
            {
                if (Touch.IsCancelledOrEnded) 
                {
                    // Clearing Touch first ensures the crumple coroutine starts only once.
                    Touch = null;
                    StartCoroutine(ConvertToCrumpleAsync());
                }
                else 
                {
                    FoodSplatsController.CleanFoodSplats(this);

                    Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Touch.Position);
                    // Velocity is 15% of the gap to the finger, applied per frame, so the towel
                    // eases toward the touch rather than snapping to it.
                    Velocity = (touchPosition - (Vector2)Transform.position) * 0.15f;
                }
            } else {
                // Once released, velocity gains 0.0025 downward per frame, with no time scaling.
                Velocity -= Vector2.up * 0.0025f;
            }

            Transform.position += (Vector3)Velocity;
            // A damped spring pulls Stretch toward TargetStretch. Width is 1/Stretch, so width
            // times height stays 1; for example, Stretch 1.25 gives 0.8 by 1.25.
            StretchVelocity += (TargetStretch - Stretch) * Strength;
            Stretch += StretchVelocity;
            Stretch *= StretchDamping;
            Transform.localScale = new Vector3(1f / Stretch, Stretch, 1f);

            if (Transform.position.y < -3f || Mathf.Abs(Transform.position.x) > 5f) 
            {
                Destroy(gameObject);
            }

            // Stain opacity from 0 to 0.4 maps to a target scale from 0.65 to 1; for example,
            // alpha 0.2 gives 0.825. The stain then closes 1.25% of the gap per frame.
            TargetStainScale = Mathf.Lerp(0.65f, 1f, Mathf.InverseLerp(0f, 0.4f, TowelStain.material.color.a));
            float currentScale = TowelStain.gameObject.transform.localScale.x;
            float diff = TargetStainScale - currentScale;
            TowelStain.gameObject.transform.localScale = Vector3.one * (currentScale + diff * 0.0125f);
        }

        public void Initialize(Touch touch) 
        {
            Touch = touch;
            Color color = TowelStain.material.color;
            // The stain starts fully transparent but keeps its colour channels.
            TowelStain.material.color = new Color(color.r, color.g, color.b, 0f);
        }

        /// <summary>
        /// Each call moves the colour 10% of the way to the food colour and adds 0.0045 alpha,
        /// capped at 0.4, which takes about 89 calls to reach.
        /// </summary>
        public void AddFoodStain(Color color) 
        {
            Color existingColor = TowelStain.material.color;
            Color newColor = Color.Lerp(existingColor, color, 0.1f);
            float newAlpha = existingColor.a + 0.0045f;
            newAlpha = Mathf.Clamp(newAlpha, 0f, 0.4f);
            TowelStain.material.color = new Color(newColor.r, newColor.g, newColor.b, newAlpha);
        }

        /// <summary>
        /// Copies the stain colour to the crumple first. Over 0.75 s the towel mesh shrinks to zero
        /// and the crumple mesh, at a random angle, grows to full size, both with a back ease.
        /// </summary>
        private IEnumerator ConvertToCrumpleAsync() 
        {
            CrumpleStain.material.color = TowelStain.material.color;
            float towelScale = TowelMesh.localScale.x;
            CrumpleMesh.eulerAngles = new Vector3(0f,0f,Random.Range(0f, 360f));
            float scaleTime = 0.75f;
            float timer = Mathf.Epsilon;
            FoodSoundController.Instance.TowelCrumple();

            while (timer <= scaleTime) 
            {
                timer += Time.deltaTime;
                TowelMesh.localScale = Vector3.one * SagoEasing.Back.EaseOut(towelScale, 0f, timer / scaleTime);
                CrumpleMesh.localScale = Vector3.one * SagoEasing.Back.EaseOut(0f, 1f, timer / scaleTime);

                yield return null;
            }
        }
    }
}
