/*
 * Ties a puppet's child components together and drives them each frame. Most accessors find their
 * component among the children on first use and cache it. The behaviour controllers may instead be
 * replaced by serialized ones and are initialized at that first access. Update runs the body
 * behaviours, face behaviours, pull controller and look controller in that order. The mood methods
 * all end in SetMood, which clamps to the MoodKey range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SagoUtils;

namespace JaltaRen.BabyPuppet
{
	public class Puppet : MonoBehaviour
	{
		private BodyAnimator m_BodyAnimator;
		private FaceAnimator m_FaceAnimator;
		
		private BodyBehaviourController m_BodyBehaviourController;
		private FaceBehaviourController m_FaceBehaviourController;
		
		private LookController m_LookController;
		
		private PullController m_PullController;
		private PullTorsoController m_PullTorsoController;
		private PullBodyPartController m_PullBodyPartController;

		private Torso m_Torso;
		private HashSet<BodyPart> m_BodyParts;
		private Dictionary<BodyPartKey, BodyPart> m_BodyPartsByKey;

		private Face m_Face;
		private List<IPuppetObserver> m_Observers;
		
		private Transform m_Target;
		private Transform m_Transform;
		
		[SerializeField]
		[Header("Debug")]
		public bool ShowDebug;

		[Header("Controls")]
		[SerializeField]
		public MoodKey Mood;
		
		/// <summary>
		/// Also clamped to 0..1 at the start of each Update, so out-of-range values set from code
		/// are corrected there.
		/// </summary>
		[Range(0, 1)]
		[SerializeField] public float PanicLevel;
		
		[Header("Target Clamping")]
		[Range(1, 5)]
		public float TargetDistanceLimit;

		[Header("Behaviours")]
		[SerializeField]
		public BodyBehaviourController BodyBehaviours;
		[SerializeField]
		public FaceBehaviourController FaceBehaviours;
		
		/// <summary>
		/// Counts the MoodKey values; the mood arithmetic below treats moods as the integers 0 to
		/// MoodCount-1.
		/// </summary>
		public static int MoodCount
		{
			get { return Enum.GetValues(typeof(MoodKey)).Length; }
		}

		/// <summary>
		/// Returns whether the given puppet has a corresponding FacePart on its body.
		/// </summary>
		public static bool PuppetHasFacePart(BabyName name, FacePartKey key)
		{
			// Robin has only the four listed parts, Harvey has everything except whiskers, and
			// every other name has everything except hair.
			switch (name)
			{
				case BabyName.Robin: switch (key)
				{
					case FacePartKey.EyeLeft:
					case FacePartKey.EyeRight:
					case FacePartKey.Hair:
					case FacePartKey.Mouth:
						return true;
					default:
						return false;
				}
				case BabyName.Harvey: switch (key)
				{
					case FacePartKey.WhiskerLeft:
					case FacePartKey.WhiskerRight:
						return false;
					default:
						return true;
				}
				default:
					return (key != FacePartKey.Hair);
			}
		}
		
		public BodyBehaviour BodyBehaviour
		{
			get { return BodyBehaviourController.ActiveBehaviour; }
		}
		
		public FaceBehaviour FaceBehaviour
		{
			get { return FaceBehaviourController.ActiveBehaviour; }
		}
		
		public FaceExpression FaceExpression
		{
			get { return Face.Expression; }
		}
		
		public Transform Target
		{
			get { return m_Target; }
			set
			{
				if (m_Target != value)
				{
					m_Target = value;
				}
			}
		}

		public BodyAnimator BodyAnimator
		{
			get
			{
				// Unity's bool test treats a destroyed component as missing, so this and the other
				// lazy getters look the component up again if the cached one was destroyed.
				if (!m_BodyAnimator)
				{
					m_BodyAnimator = GetComponentInChildren<BodyAnimator>();
				}
				return m_BodyAnimator;
			}
		}

		public FaceAnimator FaceAnimator
		{
			get
			{
				if (!m_FaceAnimator)
				{
					m_FaceAnimator = GetComponentInChildren<FaceAnimator>();
				}
				return m_FaceAnimator;
			}
		}

		public BodyBehaviourController BodyBehaviourController
		{
			get
			{
				// get the child BehaviourController if we need to.
				if (!m_BodyBehaviourController)
				{
					m_BodyBehaviourController = GetComponentInChildren<BodyBehaviourController>();
					// if this prefab has prescripted BodyBehaviours, replace the other ones with it
					if (BodyBehaviours)
					{
						// When a serialized controller is assigned, the child controller found
						// above is destroyed and the serialized one is reparented under this
						// puppet.
						Destroy(m_BodyBehaviourController.gameObject);
						m_BodyBehaviourController = BodyBehaviours;
						m_BodyBehaviourController.Transform.parent = Transform;
					}
					// Init runs only when the controller is first resolved, so the first read of
					// this property initializes it; Update reads it from the first frame.
					m_BodyBehaviourController.Init();
				}
				return m_BodyBehaviourController;
			}
		}

		public FaceBehaviourController FaceBehaviourController
		{
			get
			{
				// get the child BehaviourController if we need to.
				if (!m_FaceBehaviourController)
				{
					m_FaceBehaviourController = GetComponentInChildren<FaceBehaviourController>();
					// if this prefab has prescripted FaceBehaviours, replace the other ones with it
					if (FaceBehaviours)
					{
						// This is the same replacement as for the body controller.
						Destroy(m_FaceBehaviourController.gameObject);
						m_FaceBehaviourController = FaceBehaviours;
						m_FaceBehaviourController.Transform.parent = Transform;
					}
					m_FaceBehaviourController.Init();	
				}
				return m_FaceBehaviourController;
			}
		}
		
		public LookController LookController
		{
			get
			{
				// get the child LookController if we need to.
				if (!m_LookController)
				{
					m_LookController = GetComponentInChildren<LookController>();
				}
				return m_LookController;
			}
		}

		public PullController PullController
		{
			get
			{
				if (!m_PullController)
				{
					m_PullController = GetComponentInChildren<PullController>();
				}
				return m_PullController;
			}
		}
		
		public PullBodyPartController PullBodyPartController
		{
			get
			{
				if (!m_PullBodyPartController)
				{
					m_PullBodyPartController = GetComponentInChildren<PullBodyPartController>();
				}
				return m_PullBodyPartController;
			}
		}
		
		public PullTorsoController PullTorsoController
		{
			get
			{
				if (!m_PullTorsoController)
				{
					m_PullTorsoController = GetComponentInChildren<PullTorsoController>();
				}
				return m_PullTorsoController;
			}
		}
		
		public Torso Torso
		{
			get
			{
				if (!m_Torso)
				{
					m_Torso = GetComponentInChildren<Torso>();
				}
				return m_Torso;
			}
		}
		
		public HashSet<BodyPart> BodyParts
		{
			get
			{
				if (m_BodyParts == null)
				{
					// Filled once, so body parts added under the puppet later are not included.
					m_BodyParts = new HashSet<BodyPart>(Transform.GetComponentsInChildren<BodyPart>());
				}
				return m_BodyParts;
			}
		}
		
		public Dictionary<BodyPartKey, BodyPart> BodyPartsByKey
		{
			get
			{
				if (m_BodyPartsByKey == null)
				{
					m_BodyPartsByKey = new Dictionary<BodyPartKey, BodyPart>();
					foreach (BodyPart part in BodyParts)
					{
						// Dictionary.Add throws if two parts share a Key.
						m_BodyPartsByKey.Add(part.Key, part);
					}
				}
				return m_BodyPartsByKey;
			}
		}
		
		public Face Face
		{
			get
			{
				if (!m_Face)
				{
					m_Face = GetComponentInChildren<Face>();
				}
				return m_Face;
			}
		}
		
		public List<IPuppetObserver> Observers
		{
			get
			{
				if (m_Observers == null)
				{
					m_Observers = new List<IPuppetObserver>();
				}
				return m_Observers;
			}
		}
		
		public Transform Transform
		{
			get
			{
				if (!m_Transform)
				{
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}

		#region Public Methods

		public void AddObserver(IPuppetObserver observer)
		{
			// Adding an observer that is already present does nothing.
			if (!Observers.Contains(observer))
			{
				Observers.Add(observer);
			}
		}

		public void RemoveObserver(IPuppetObserver observer)
		{
			Observers.Remove(observer);
		}

		public void SetBodyBehaviour<T>() where T : BodyBehaviour
		{
			BodyBehaviourController.SetBehaviour<T>();
		}
		
		public void SetBodyBehaviour(String name)
		{
			BodyBehaviourController.SetBehaviour(name);
		}
		
		public void SetFaceBehaviour<T>() where T : FaceBehaviour
		{
			FaceBehaviourController.SetBehaviour<T>();
		}

		public void SetFaceBehaviour(String name)
		{
			FaceBehaviourController.SetBehaviour(name);
		}
		
		public void ApplyMoodChange(MoodChange change)
		{
			switch (change)
			{
				// Any other MoodChange value leaves the mood unchanged.
				case MoodChange.StepDown : 
					ShiftMood(-1);
					break;
				case MoodChange.StepUp : 
					ShiftMood(1);
					break;
				case MoodChange.StepRandom :
					ShiftMood();
					break;
				case MoodChange.PolarRandom :
					SetRandomPolarMood();
					break;
				case MoodChange.Random :
					SetRandomMood();
					break;
				case MoodChange.Flip :
					FlipMood();
					break;
			}
		}

		/// <summary>
		/// Clamps the current mood between the given min and max.
		/// </summary>
        public void ClampMood(MoodKey min, MoodKey max)
        {
            // For example, mood 4 clamped to 1..3 becomes 3.
            int value = Mathf.Clamp((int)Mood, (int)min, (int)max);
            SetMood(value);
        }

		/// <summary>
		/// Flips the mood around the middle.
		/// </summary>
		public void FlipMood()
		{
			// Mirrors the mood's index across the range. With 5 moods, index 1 gives t 0.25, 1-t
			// is 0.75, and round(3) gives mood 3.
			float t = (int)Mood / ((MoodCount - 1) * 1f);
			float it = 1 - t;
			SetMood(Mathf.RoundToInt(it * (MoodCount - 1)));
		}

		/// <summary>
		/// Sets a mood based on a random value, wrapped around the mood size.
		/// </summary>
		public void SetRandomMood()
		{
			// Integer Random.Range excludes its upper bound, so the offset is 1..MoodCount-1 and
			// the new mood differs from the current one whenever there are at least two moods. For
			// example, with 5 moods, mood 3 and offset 4, the result is 7 % 5 = 2.
			SetMood((((int)Mood) + UnityEngine.Random.Range(1, MoodCount)) % MoodCount );
		}

		/// <summary>
		/// Sets mood randomly between the given start and end.
		/// </summary>
		public void SetRandomMood(MoodKey min, MoodKey max)
		{
			// The +1 makes max itself reachable, because the integer upper bound is exclusive.
			int value = UnityEngine.Random.Range((int)min, (int)max + 1);
            SetMood(value);
		}

		/// <summary>
		/// Sets a mood of 0 or max.
		/// </summary>
		public void SetRandomPolarMood()
		{
			// Range(0, 2) yields 0 or 1, so this passes 0 or MoodCount; the clamp in SetMood turns
			// MoodCount into the last mood.
			SetMood(UnityEngine.Random.Range(0, 2) * MoodCount);
		}

		/// <summary>
		/// Sets a given mood.
		/// </summary>
		public void SetMood(int value)
		{
			// Every mood change passes through this clamp, so out-of-range values stop at the
			// first or last mood.
			Mood = (MoodKey)Mathf.Clamp(value, 0, MoodCount - 1);
		}
		
		/// <summary>
		/// Changes mood up or down the mood scale in a random direction.
		/// </summary>
		public void ShiftMood()
		{
			ShiftMood((int)MathUtil.RandomSign());
		}

		/// <summary>
		/// Changes mood up or down the mood scale by the given amount.
		/// </summary>
		public void ShiftMood(int amount)
		{
			// Shifts do not wrap: stepping up from the last mood leaves it there.
			SetMood(((int)Mood + amount));
		}

		private void Start()
		{
			// Registers DebugOnGUI with the dev UI. The client is enabled only if ShowDebug is
			// set, and a null client is skipped.
			var onguiClient = SagoDebug.DevUI.AddDebugOnGUI("Puppet", this, DebugOnGUI, false, false);
			if (onguiClient != null)
			{
				onguiClient.IsEnabled = ShowDebug;
			}
		}

		private void Update()
		{
			PanicLevel = Mathf.Clamp01(PanicLevel);

			// Reading the controller properties here also resolves and initializes them on the
			// first frame.
			BodyBehaviourController.ApplyUpdate();
			FaceBehaviourController.ApplyUpdate();
			PullController.ApplyUpdate();
			LookController.ApplyUpdate();
		}

		#endregion // Public Methods

		#region Private Methods

		private void DebugOnGUI()
		{
			// Draws a 350 by 100 box in the top-right corner; a missing expression or target shows
			// as empty text.
			Rect screenRect = new Rect(Screen.width - 350, 0, 350, 100);
			GUILayout.BeginArea(screenRect, GUI.skin.box);
			GUILayout.Label(string.Format(
				"Mood: {0}\nBody: {1}\nFace: {2}\nExpression: {3}\nTarget: {4}",
				Mood, BodyBehaviour, FaceBehaviour, FaceExpression ? FaceExpression.name : string.Empty, Target ? Target.name : string.Empty
			));	
			GUILayout.EndArea();

		}
		
		#endregion // Private Methods
	}
}
