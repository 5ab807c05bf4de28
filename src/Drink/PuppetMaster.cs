/*
 * Drives a baby puppet's mood, gaze target, body pose, face behaviour and panic level from bottle
 * events in the drink activity. The bottle handlers set the puppet's state directly. Update then
 * enforces an idle pose whenever nothing is targeted, eases panic toward PanicTarget, and fires a
 * bored reaction after a quiet spell. Most bottle-driven face changes pass through
 * CanChangeFaceBehaviour, which blocks them while the drink face is showing or, once a bottle has
 * been picked up, until the current expression has run for MinExpressionDuration. Face behaviours
 * are addressed by name: each DrinkEvent's enum name, plus a literal "Idle".
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using JaltaRen.BabyPuppet;
using JaltaRen.Activity;

namespace JaltaRen.Drink
{
    public class PuppetMaster : MonoBehaviour
    {
        #region Enums
        // Description of each of the events
        public enum DrinkEvent
        {
            OnPickupBottle = 0,
            OnDropBottle,

            OnGiveBottle,
            OnDrink,
            OnDrinkEndByBaby,
            OnDrinkEndByEmpty,
            OnDrinkEndByPlayer,

            OnPoke,
            OnBored
        }
        #endregion

        #region DrinkAppealData
        [System.Serializable]
        public class DrinkAppealData
        {
            public MoodKey Mood;
            [Range(0, 1)] public float Amount = 0.35f;
            public float Time = 5.0f;
            
            public DrinkAppealData(MoodKey mood, float amount = 0.35f, float time = 5.0f)
            {
                Mood = mood;
                Amount = amount;
                Time = time;
            }
        }
        #endregion

        #region CustomPuppetData
        [System.Serializable]
        public class CustomPuppetData
        {
            public BabyName Baby;
            public Vector2 MouthOffset;

            public CustomPuppetData(BabyName baby)
            {
                Baby = baby;
            }
        }
        #endregion

        #region Fields
        // References to nodes in the Drink activity hierarchy
        [SerializeField] protected Transform      m_DrinkFocus;

        // Configuration
        [SerializeField] [Range(0.0f,  3.0f)] protected float m_MinExpressionDuration = 0.0f;
        /// <summary>
        /// Seconds that both the face behaviour and the face expression must have been enabled
        /// before IsBored can report true.
        /// </summary>
        [SerializeField] [Range(0.0f, 10.0f)] protected float m_TimeUntilBored;
        /// <summary>
        /// Fraction of the gap between the current panic level and PanicTarget that is closed on
        /// each Update.
        /// </summary>
        [SerializeField] [Range(0.0f,  1.0f)] protected float m_PanicResponse;
        /// <summary>
        /// Scales the bottle's distance from the torso's resting end point into an easing
        /// parameter; at 0.5 the parameter saturates at a distance of 2.
        /// </summary>
        [SerializeField] [Range(0.0f,  1.0f)] protected float m_PanicFalloff;
        [SerializeField] protected List<DrinkAppealData> m_DrinkAmounts;
        [SerializeField] protected List<CustomPuppetData> m_CustomPuppetSettings;

        // Cache
        [System.NonSerialized] protected Dictionary<BabyName, CustomPuppetData>  m_CustomPuppetDataMap = null;
        /// <summary>
        /// Both maps are built on first access and then reused, so changes to the serialized lists
        /// after that point are not picked up.
        /// </summary>
        [System.NonSerialized] protected Dictionary<MoodKey, DrinkAppealData> m_DrinkAmountsMap = null;
        [System.NonSerialized] protected Collider2D     m_GiveBottleCollider           = null;
        [System.NonSerialized] protected Puppet         m_Puppet                       = null;
        [System.NonSerialized] protected Transform      m_Transform                    = null;
        #endregion
        #region Properties
        public virtual Vector2 CustomMouthOffset
        {
            get
            {
                // Indexing cannot miss here, because the map is seeded with every BabyName value
                // before the configured entries are applied.
                return CustomPuppetSettings[ActivityBabyChooser.ActiveBaby].MouthOffset;
            }
        }
        public virtual Dictionary<BabyName, CustomPuppetData> CustomPuppetSettings
        {
            get
            {
                if (m_CustomPuppetDataMap == null)
                {
                    m_CustomPuppetDataMap = new Dictionary<BabyName, CustomPuppetData>();

                    foreach (BabyName name in System.Enum.GetValues(typeof(BabyName)).Cast<BabyName>())
                    {
                        m_CustomPuppetDataMap.Add(name, new CustomPuppetData(name));
                    }

                    // Configured entries replace the seeded defaults; if a baby is listed twice,
                    // the later entry wins.
                    foreach (CustomPuppetData data in m_CustomPuppetSettings)
                    {
                        m_CustomPuppetDataMap[data.Baby] = data;
                    }
                }

                return m_CustomPuppetDataMap;
            }
        }
        public virtual Dictionary<MoodKey, DrinkAppealData> DrinkAmounts
        {
            get
            {
                if (m_DrinkAmountsMap == null)
                {
                    m_DrinkAmountsMap = new Dictionary<MoodKey, DrinkAppealData>();

                    foreach (MoodKey mood in System.Enum.GetValues(typeof(MoodKey)).Cast<MoodKey>())
                    {
                        m_DrinkAmountsMap.Add(mood, new DrinkAppealData(mood));
                    }

                    // Listed moods override the per-mood defaults; a duplicate mood keeps its last
                    // entry.
                    foreach (DrinkAppealData drinkAmount in m_DrinkAmounts)
                    {
                        m_DrinkAmountsMap[drinkAmount.Mood] = drinkAmount;
                    }
                }

                return m_DrinkAmountsMap;
            }
        }
        public virtual Transform  DrinkFocus       { get { return m_DrinkFocus;                 } }
        public virtual Collider2D GiveBottleCollider
        {
            get
            {
                m_GiveBottleCollider = m_GiveBottleCollider ?? GetComponent<Collider2D>();
                return m_GiveBottleCollider;
            }
        }
        /// <summary>
        /// Set true by OnGiveBottle and OnDrink, and set false by both drink-end handlers.
        /// </summary>
        public virtual bool       IsDrinking       { get; protected set;                        }
        public virtual float      MinExpressionDuration { get { return m_MinExpressionDuration; } }
        public virtual float      PanicFalloff     { get { return m_PanicFalloff;               } }
        public virtual float      PanicResponse    { get { return m_PanicResponse;              } }
        public virtual Puppet     Puppet
        {
            get
            {
                m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
                return m_Puppet;
            }
        }
        /// <summary>
        /// Null when the current activity scene is not a DrinkSceneController; GetRandomBottle
        /// depends on this.
        /// </summary>
        public virtual DrinkSceneController Scene  { get { return ActivitySceneController.Current as DrinkSceneController; } }
        public virtual float      TimeUntilBored   { get { return m_TimeUntilBored;             } }
        public virtual Transform  Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
        #endregion

        #region Events
        #region General
        /// <summary>
        /// A <see cref="Bottle"/> has entered the scene
        /// </summary>
        public void OnNewBottle(Bottle bottle)
        {
        }

        /// <summary>
        /// The player has dragged a <see cref="Bottle"/> into range but not yet started giving
        /// </summary>
        public void OnPickupBottle(Bottle bottle)
        {
            // The whole reaction is skipped while the gate is closed, which leaves the target
            // unset.
            if (CanChangeFaceBehaviour)
            {
                SetMood    (bottle.Appeal);
                SetTarget  (bottle);
                SetBodyBehaviourByItem(bottle);
                SetFaceBehaviour(DrinkEvent.OnPickupBottle);
                NewBottleHasBeenTargeted = true;
            }
        }

        /// <summary>
        /// The player is dragging a <see cref="Bottle"/> into range but not yet started giving
        ///     The <see cref="Bottle"/> may be a different one to the prior pickup if the player
        ///     has jogged their arm up and down
        /// </summary>
        public void OnDragBottle(Bottle bottle)
        {
            // With no current target, a drag counts as a fresh pickup. The pickup can be refused,
            // in which case the panic update below does not run either.
            if (IsTargetBottle(null))
            {
                OnPickupBottle(bottle);
            }

            if (IsTargetBottle(bottle))
            {
                // Baby gets more scared the longer the bottle is in their face
                var distance    = ((Vector2)bottle.Transform.position - Puppet.Torso.RestingEndPoint).magnitude;
                // Panic target falls as the bottle moves away: a distance of 0 gives t = 0 and the
                // eased value starts at 1. With PanicFalloff 0.5, any distance of 2 or more clamps
                // t to 1.
                var t           = Mathf.Clamp01(distance * PanicFalloff);
                PanicTarget = SagoEasing.Sine.EaseInOut(1.0f, 0.0f, t);
            }
        }

        /// <summary>
        /// The player stopped dragging a <see cref="Bottle"/>
        /// </summary>
        public void OnDropBottle(Bottle bottle)
        {
            // Drops of bottles other than the one the puppet is looking at are ignored.
            if (!IsTargetBottle(bottle)) return;

            PanicTarget = 0.0f;
            SetTarget  (null);

            if (CanChangeFaceBehaviour)
            {
                // The mood is floored at Neutral, so a drop never sets a mood below it even for
                // a low-appeal bottle, then FlipMood is applied to it.
                Puppet.SetMood                  (Mathf.Max((int)MoodKey.Neutral, (int)bottle.Appeal));
                Puppet.FlipMood                 ();
                SetFaceBehaviour                (DrinkEvent.OnDropBottle);
            }

            // The pose returns to idle even when the face gate blocked the mood and face change
            // above.
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>          ();
        }

        /// <summary>
        /// The player has successfully given a <see cref="Bottle"/>
        /// </summary>
        public void OnGiveBottle(Bottle bottle)
        {
            if (IsTargetBottle(bottle))
            {
                PanicTarget = 0.0f;
                SetTarget  (null);
            }

            // Unlike a pickup, giving a bottle changes mood and face without checking
            // CanChangeFaceBehaviour.
            SetMood                         (bottle.Appeal);
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>          ();
            SetFaceBehaviour                (DrinkEvent.OnGiveBottle);
            IsDrinking                    = true;
        }

        /// <summary>
        /// The <see cref="Bottle"/> has reached the mouth, the BavyPuppet is drinking
        /// </summary>
        public void OnDrink(Bottle bottle)
        {
            SetFaceBehaviour    (DrinkEvent.OnDrink);
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>          ();
            // The gaze moves to the fixed drink focus rather than the bottle. Afterwards neither
            // IsTargetBottle(bottle) nor IsTargetBottle(null) holds, so Update does not force the
            // idle pose while drinking.
            Puppet.Target       = DrinkFocus;
            IsDrinking          = true;
        }

        /// <summary>
        /// The <see cref="Bottle"/> has been emptied or rejected by the BabyPuppet
        /// </summary>
        public void OnDrinkEndByBaby(Bottle bottle)
        {
            // An empty bottle only clears the gaze, while a rejected one clears it through
            // SetTarget. In both cases the body idles and the matching end face plays.
            if (bottle.IsEmpty)
            {
                Puppet.Target   = null;
                Puppet.SetBodyBehaviour<IdleBodyBehaviour>      ();
                SetFaceBehaviour(DrinkEvent.OnDrinkEndByEmpty);
            }
            else
            {
                SetTarget       (null);
                Puppet.SetBodyBehaviour<IdleBodyBehaviour>      ();
                SetFaceBehaviour(DrinkEvent.OnDrinkEndByBaby);
            }
            IsDrinking      = false;
        }

        public void OnDrinkEndByPlayer(Bottle bottle)
        {
            PanicTarget     = 0.0f;

            // For Low appeal or anything ordered at or below it, the puppet looks away. Higher
            // appeal makes it keep looking at the bottle and reach for it.
            if (bottle.Appeal <= MoodKey.Low)
            {
                SetTarget       (null);
                Puppet.SetBodyBehaviour<IdleBodyBehaviour>  ();
            }
            else
            {
                SetTarget       (bottle);
                Puppet.SetBodyBehaviour<ReachBodyBehaviour> ();
            }

            SetFaceBehaviour      (DrinkEvent.OnDrinkEndByPlayer);
            IsDrinking          = false;
        }

        public void OnPoke()
        {
            if (CanChangeFaceBehaviour)
            {
                Puppet.SetBodyBehaviour<IdleBodyBehaviour>          ();
                // Retrigger restarts the poke face even when it is already the current behaviour.
                SetFaceBehaviour                (DrinkEvent.OnPoke, true);
            }
        }
        #endregion
    
        #region Callbacks
        public void FinishedSingleTakeAnim()
        {
            // Sets the face by literal name, bypassing CanChangeFaceBehaviour.
            Puppet.SetFaceBehaviour("Idle");
        }
        #endregion
        #endregion

        #region Methods
        public virtual void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor; this replaces
            // the field initializer's 0.
            m_MinExpressionDuration   = 0.5f;
        }
        #endregion

        #region Implementation
        #region Reflex reactions
        protected virtual void Update()
        {
            // With no target, any reach or avoid pose is dropped, so those poses only last while a
            // target exists.
            if (IsTargetBottle(null))
            {
                if (!(Puppet.BodyBehaviour is IdleBodyBehaviour))
                {
                    Puppet.SetBodyBehaviour<IdleBodyBehaviour> ();
                }
            }

            UpdatePanic();
            UpdateBored();
        }

        protected bool IsBored
        {
            get
            {
                // A puppet holding a target can only become bored while its face is already the
                // bored or Idle behaviour. Without a target, any face qualifies once both timers
                // pass.
                if (!IsTargetBottle(null) && !IsCurrentFaceBehaviour(DrinkEvent.OnBored) && !IsCurrentFaceBehaviour("Idle")) return false;
                if (Puppet.FaceBehaviour .TimeSinceEnabled < TimeUntilBored) return false;
                if (Puppet.FaceExpression.TimeSinceEnabled < TimeUntilBored) return false;
                return true;
            }
        }
        /// <summary>
        /// Set by OnPickupBottle. Nothing in this class clears it, so the minimum expression
        /// duration only starts to apply after the first pickup.
        /// </summary>
        protected bool NewBottleHasBeenTargeted { get; set; }
        protected float PanicTarget             { get; set; }

        private bool IsTargetBottle(Bottle bottle)
        {
            // Unity's object truth test treats a destroyed bottle like null. Passing null asks
            // whether the puppet has no target at all.
            return bottle ? bottle.Transform == Puppet.Target : Puppet.Target == null;
        }

        private void SetFaceBehaviour(DrinkEvent drinkEvent)
        {
            SetFaceBehaviour(drinkEvent, false);
        }

        private void SetFaceBehaviour(DrinkEvent drinkEvent, bool retrigger)
        {
            // Without retrigger, requesting the face already showing does nothing, which keeps
            // repeated drag events from restarting it.
            if (retrigger || !IsCurrentFaceBehaviour(drinkEvent))
            {
                Puppet.SetFaceBehaviour(BehaviourName(drinkEvent));
            }
        }

        private bool CanChangeFaceBehaviour
        {
            // Closed while the drink face is showing, or while the min-duration rule holds.
            get { return !IsTooSoonForExpressionChange && !IsCurrentFaceBehaviour(DrinkEvent.OnDrink); }
        }

        private bool IsCurrentFaceBehaviour(string behaviourName)
        {
            return Puppet.FaceBehaviour.name == behaviourName;
        }

        private bool IsCurrentFaceBehaviour(DrinkEvent drinkEvent)
        {
            return Puppet.FaceBehaviour.name == BehaviourName(drinkEvent);
        }

        private bool IsTooSoonForExpressionChange
        {
            // Only applies once a bottle has been picked up (NewBottleHasBeenTargeted).
            get { return Puppet.FaceExpression.TimeSinceEnabled < MinExpressionDuration && NewBottleHasBeenTargeted; }
        }

        private string BehaviourName(DrinkEvent drinkEvent)
        {
            // The enum member name is used verbatim as the puppet face behaviour name.
            return drinkEvent.ToString();
        }

        private void SetBodyBehaviourByItem(Bottle bottle)
        {
            // VeryHigh and High reach, Low and VeryLow avoid, and every other appeal, such as
            // Neutral, idles.
            switch (bottle.Appeal)
            {
            case MoodKey.VeryHigh:
            case MoodKey.High:
                Puppet.SetBodyBehaviour<ReachBodyBehaviour>();
                break;

            case MoodKey.Low:
            case MoodKey.VeryLow:
                Puppet.SetBodyBehaviour<AvoidBodyBehaviour>();
                break;

            default:
                Puppet.SetBodyBehaviour<IdleBodyBehaviour> ();
                break;
            }
        }

        private void SetMood(MoodKey mood)
        {
            SetMood(((int)mood));
        }

        private void SetMood(int mood)
        {
            Puppet.SetMood(mood);
        }

        private void SetTarget(Bottle bottle)
        {
            Puppet.Target = bottle ? bottle.Transform : null;
        }

        private Bottle GetRandomBottle()
        {
            var bottles = new List<Bottle>();

            // Empty bottles are skipped. Unity's integer Random.Range excludes its upper bound, so
            // every remaining bottle can be picked, and null comes back when none remain.
            foreach (Bottle bottle in Scene.GetComponentsInChildren<Bottle>())
            {
                if (bottle.IsEmpty) continue;
                bottles.Add(bottle);
            }

            if (bottles.Count > 0)
            {
                return bottles[Random.Range(0, bottles.Count)];
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region Update functions
        private void UpdatePanic()
        {
            // Exponential approach applied once per Update: with PanicResponse 0.2, level 0 and
            // target 1, the level goes to 0.2, then 0.36, then 0.488.
            Puppet.PanicLevel += PanicResponse * (PanicTarget - Puppet.PanicLevel);
        }

        private void UpdateBored()
        {
            if (IsBored)
            {
                // Boredom alternates between two states. An untargeted puppet looks at a random
                // non-empty bottle, taking on its appeal as mood and pose, while a targeted one
                // looks away at Neutral mood.
                if (IsTargetBottle(null))
                {
                    var bottle = GetRandomBottle();
                    if (bottle)
                    {
                        SetMood                     (bottle.Appeal);
                        SetTarget                   (bottle);
                        SetBodyBehaviourByItem      (bottle);
                    }
                }
                else
                {
                    SetMood                         (MoodKey.Neutral);
                    SetTarget                       (null);
                    Puppet.SetBodyBehaviour<IdleBodyBehaviour>  ();
                }
                // Retriggered so the bored face restarts even when it is already current.
                SetFaceBehaviour                (DrinkEvent.OnBored, true);
            }
        }
        #endregion
        #endregion
    }
}
