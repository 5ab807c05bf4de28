/*
 * Lets the player pull a towel down out of a dispenser placed at the right screen edge. The first
 * touch on its touch area is tracked. Dragging it down between Top and Bottom stretches the
 * visible towel through a damped spring and pulls it after the finger. Dragging past Bottom spawns
 * a real Towel that takes over the touch and the current spring state. Releasing, or moving more
 * than one unit sideways, lets the stretcher spring back to Top.
 */
using UnityEngine;
using SagoTouch;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Food 
{
    public class TowelDispenser : MonoBehaviour 
    {
        [SerializeField]
        public FoodSceneController SceneController;
        [SerializeField]
        public GameObject TowelPrefab;
        [SerializeField]
        public Transform TowelStretcher;
        [SerializeField]
        public Transform TopTransform;
        [SerializeField]
        public Transform BottomTransform;
        [SerializeField]
        public float StretchDamping;
        [SerializeField]
        public float Strength;

        private Transform m_Transform;
        private TouchAreaObserver m_TouchAreaObserver;
        
        public Transform Transform 
        {
            get 
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();

                return m_Transform;
            }
        }

        public float Top 
        {
            get { return TopTransform.position.y; }
        }

        public float Bottom 
        {
            get { return BottomTransform.position.y; }
        }

        private TouchAreaObserver TouchAreaObserver
        {
            get 
            {
                m_TouchAreaObserver = m_TouchAreaObserver ?? GetComponent<TouchAreaObserver>();
                return m_TouchAreaObserver;
            }
        }

        private Touch Touch { get; set; }
        /// <summary>
        /// The stretch target at Bottom; StartStretch is the resting target at Top.
        /// </summary>
        private float EndScale
        {
            get { return 1.3f; }
        }
        private float StartStretch
        {
            get { return 0.85f; }
        }
        private float Stretch { get; set; }
        private float StretchVelocity { get; set; }
        private float TargetStretch { get; set; }

        private void Awake() 
        {
            // Handlers are hooked up in Awake, before any touch can arrive. Stretch starts at 0,
            // so the stretcher springs open from nothing.
            TouchAreaObserver.TouchDownDelegate = OnTouchDown;
            TouchAreaObserver.TouchUpDelegate = OnTouchUp;
            Stretch = 0f;
            TargetStretch = StartStretch;
        }

        private void Start() 
        {
            // Screen x at Screen.width maps to the right edge of the main camera's view; only the
            // dispenser's x is changed.
            float xPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x;
            Transform.position = new Vector3(xPosition, Transform.position.y, Transform.position.z);
        }

        private void Update() 
        {
            if (Touch != null) 
            {
                Vector2 position = Camera.main.ScreenToWorldPoint(Touch.Position);

                // Drifting more than one unit sideways from the stretcher drops the touch.
                if (Mathf.Abs(position.x - TowelStretcher.position.x) > 1f) 
                {
                    EndTouch();
                } else if (position.y < Top) 
                {
                    if (position.y < Bottom) 
                    {
                        CreateTowel();
                        // Returning skips this frame's spring step, since CreateTowel has just
                        // reset it.
                        return;
                    }

                    // InverseLerp gives 0 at Top and 1 at Bottom, so a finger halfway down sets
                    // the target to 1.075.
                    float scale = Mathf.InverseLerp(Top, Bottom, position.y);
                    TargetStretch = Mathf.Lerp(StartStretch, EndScale, scale);
                    Vector3 moveTo = new Vector3(TowelStretcher.position.x, position.y + 0.5f, TowelStretcher.position.z);
                    // Each frame the stretcher moves 20% of its vertical gap toward a point half a
                    // unit above the finger.
                    moveTo = Vector3.MoveTowards(TowelStretcher.position, moveTo, Mathf.Abs(moveTo.y - TowelStretcher.position.y) * 0.2f);
                    TowelStretcher.position = moveTo;
                }
            } 
            else 
            {
                Vector3 moveTo = new Vector3(TowelStretcher.position.x, TopTransform.position.y, TowelStretcher.position.z);
                moveTo = Vector3.MoveTowards(TowelStretcher.position, moveTo, Mathf.Abs(moveTo.y - TowelStretcher.position.y) * 0.2f);
                TowelStretcher.position = moveTo;
            }

            StretchVelocity += (TargetStretch - Stretch) * Strength;
            Stretch += StretchVelocity;
            Stretch *= StretchDamping;
            // Width is capped at 1, so stretches below 1 never widen the towel. At Stretch 0 the
            // float division gives infinity, and the cap keeps the width at 1.
            TowelStretcher.localScale = new Vector3(Mathf.Min(1f, 1f / Stretch), Stretch, 1f);
        }

        private void OnTouchDown(TouchArea touchArea, Touch touch) 
        {
            // Only one touch is tracked; later touches are ignored until that one ends.
            if (Touch == null) 
            {
                Touch = touch;
            }
        }

        private void OnTouchUp(TouchArea touchArea, Touch touch) 
        {
            if (Touch == touch) 
            {
                EndTouch();
            }
        }

        /// <summary>
        /// The new towel takes the touch, the current scale and the spring state so the motion
        /// carries over, then relaxes to a stretch of 1. The dispenser then clears its touch and
        /// resets the stretcher to Top with zero height before telling the scene controller.
        /// </summary>
        private void CreateTowel() 
        {
            GameObject towelObject = Instantiate(TowelPrefab);
            towelObject.SetActive(true);
            Towel towel = towelObject.GetComponent<Towel>();
            towel.Transform.parent = Transform;
            towel.Transform.position = BottomTransform.position - Vector3.forward * 2f;
            towel.Transform.localScale = TowelStretcher.localScale;
            towel.Initialize(Touch);
            towel.Stretch = Stretch;
            towel.TargetStretch = 1f;
            towel.StretchVelocity = StretchVelocity;
            Touch = null;
            Stretch = 0f;
            TargetStretch = StartStretch;
            TowelStretcher.position = new Vector3(TowelStretcher.position.x, TopTransform.position.y, TowelStretcher.position.z);
            TowelStretcher.localScale = new Vector3(1f, 0f, 1f);
            StretchVelocity = 0f;
            SceneController.GotTowel(towel);
        }

        private void EndTouch() 
        {
            Touch = null;
            TargetStretch = StartStretch;
        }
    }
}
