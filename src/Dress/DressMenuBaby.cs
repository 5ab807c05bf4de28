/*
 * Drives one baby puppet in a selection menu. It reacts to touches and positions by looking at
 * them, picking random head and arm poses and playing a NoticeTouch face behaviour. A timer
 * periodically returns it to Idle with a new random pose and gaze. A poke selects the baby when
 * IsSelectable is true, raising OnSelect, and OnSelectedBehaviourComplete fires once the Selected
 * face behaviour ends. On enable it sets stencil values so face parts draw against the head, and
 * photo hooks mute audio and sometimes play a sped-up reaction.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
	using BabyPuppet;
	using SagoTouch;

	public class DressMenuBaby : MonoBehaviour, IPuppetObserver
	{
		[Header("Baby")]
		public BabyName BabyName;
		public AudioClip VoiceOver;

		[Header("Head Stencil")]
		[SerializeField][Range(0, 3)] public int StencilRefBit;

		[Header("Look Target")]
		public Transform LookTarget;

		private Puppet m_Puppet;
		private DressMenuBabyTimer m_Timer;
		private Transform m_Transform;

		public event System.Action<DressMenuBaby> OnSelect;
		public event System.Action<DressMenuBaby> OnSelectedBehaviourComplete;

		public bool IsSelectable { get; set; }
		/// <summary>
		/// Selection is detected from the running face behaviour's name, so once Selected plays,
		/// notice and follow calls are ignored.
		/// </summary>
		private bool IsSelected { get { return Puppet.FaceBehaviour.name == SelectedBehaviourName; } }
		public Touch Touch { get; private set; }
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		private Puppet Puppet
		{
			get
			{
				m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
				return m_Puppet;
			}
		}

		private DressMenuBabyTimer Timer
		{
			get
			{
				m_Timer = m_Timer ?? GetComponent<DressMenuBabyTimer>();
				return m_Timer;
			}
		}

		void OnEnable()
		{
			ApplyStencilRefBit();
		}

		void Start()
		{
			InitHeadAngle();
			InitLookTarget();

			Puppet.AddObserver(this);

			Timer.Action = OnTimer;
		}

		public void NoticePosition(Vector2 pos)
		{
			if (IsSelected) return;

			SetRandomHeadAngle();
			SetRandomArmAngles();

			Puppet.Target = LookTarget;
			// Restarting the timer makes the idle routine wait a full interval after this notice.
			LookTarget.position = pos;

			TriggerNoticeTouchBehaviour();
			Timer.ResetInterval();
		}

		public void NoticeTouch(Touch touch, Camera camera)
		{
			if (IsSelected) return;

			// Remembering the touch means FollowTouch and ReleaseTouch react only to it, and
			// SetRandomLookTarget leaves the gaze alone while it is held.
			Touch = touch;

			SetRandomHeadAngle();
			SetRandomArmAngles();

			TriggerNoticeTouchBehaviour();
		}

		public void FollowTouch(Touch touch, Camera camera)
		{
			if (Touch != touch || IsSelected) return;
			Puppet.Target = LookTarget;
			LookTarget.position = camera.ScreenToWorldPoint(touch.Position);
		}

		public void ReleaseTouch(Touch touch)
		{
			if (Touch != touch) return;

			Touch = null;
			Timer.ResetInterval();
		}

		public void Neutralize()
		{
			TriggerIdleBehaviour();
		}

		// Photo

		public void PhotoTaken()
		{
			Puppet.FaceAnimator.AudioAnimator.Mute();
			// The integer Range excludes 10, so only 0 or 1 out of ten values pass: a 20% chance
			// of the fast ExtremeReaction.
			if (Random.Range(0, 10) <= 1)
			{
				Puppet.Target = null;
				// PhotoFinished restores normal speed, and PhotoSlidOut unmutes the audio.
				Puppet.FaceAnimator.PlaybackSpeed = 6;
				Puppet.SetFaceBehaviour("ExtremeReaction");
			}
		}

		public void PhotoFinished()
		{
			Puppet.FaceAnimator.PlaybackSpeed = 1;
		}

		public void PhotoSlidOut()
		{
			Puppet.FaceAnimator.AudioAnimator.Unmute();
		}

		// IPuppetObserver

		public void OnBodyBehaviourComplete(BodyBehaviour behaviour)
		{
		}

		public void OnFaceBehaviourComplete(FaceBehaviour behaviour)
		{
			if (behaviour.name == SelectedBehaviourName && OnSelectedBehaviourComplete != null) OnSelectedBehaviourComplete(this);
		}

		public void OnGrabPuppet(Puppet puppet, Touch touch)
		{
		}

		public void OnReleasePuppet(Puppet puppet, Touch touch)
		{
		}

		public void OnPokePuppet(Puppet puppet)
		{
			// A poke is the only path into selection.
			HandleSelectInput();
		}

		// Selecting

		private void HandleSelectInput()
		{
			if (!IsSelectable) return;

			// Stopping the timer keeps its idle routine from replacing the Selected behaviour.
			Timer.enabled = false;
			TriggerSelectedBehaviour();

			// Notify menu controller
			if (OnSelect != null) OnSelect(this);
		}

		private bool HitTest(Touch touch)
		{
			return Puppet.PullController.HitTest(touch, true) != null;
		}

		// Timer

		private void OnTimer()
		{
			TriggerIdleBehaviour();
			SetRandomHeadAngle();
			SetRandomArmAngles();
			SetRandomLookTarget();
		}

		// Head

		private void InitHeadAngle()
		{
			Head.LocalRestingRotation = SagoUtils.MathUtil.RandomSign() * RandomHeadAngle;
		}

		private void SetRandomHeadAngle()
		{
			const float minSeconds = 1;

			// The head flips sides at most once per second. Example: a resting angle of 5 gives a
			// sign of -1, so the new angle lies between 0 and -9.
			if (Time.time - HeadAngleTimestamp > minSeconds)
			{
				// Mathf.Sign returns 1 for 0, so an angle of 0 moves to the negative side.
				float sign = -Mathf.Sign(Head.LocalRestingRotation);
				Head.LocalRestingRotation = sign * RandomHeadAngle;
				HeadAngleTimestamp = Time.time;
			}
		}

		private float RandomHeadAngle
		{
			// The integer overload gives whole numbers from 0 to 9.
			get { return Random.Range(0, 10); }
		}

		private BodyPart Head
		{
			get { return Puppet.BodyPartsByKey[BodyPartKey.Head]; }
		}

		private float HeadAngleTimestamp { get; set; }

		// Arms

		private void SetRandomArmAngles()
		{
			float angle = RandomArmAngle;
			// The arms mirror each other: an angle of 7 puts the left arm at -7 and the right arm
			// at 7.
			ArmLeft.LocalRestingRotation = -angle;
			ArmRight.LocalRestingRotation = angle;
		}

		private float RandomArmAngle
		{
			get { return Random.Range(0, 10); }
		}

		private BodyPart ArmLeft
		{
			get { return Puppet.BodyPartsByKey[BodyPartKey.ArmLeft]; }
		}

		private BodyPart ArmRight
		{
			get { return Puppet.BodyPartsByKey[BodyPartKey.ArmRight]; }
		}

		// Look target

		private void InitLookTarget()
		{
			SetRandomLookTarget();
		}

		private void SetRandomLookTarget()
		{
			if (Touch != null) return;
			// Picks a point within 1 unit of the face; the direction angle is a whole degree from
			// 0 to 359.
			LookTarget.position = Puppet.Face.Position + RandomLookTargetRadius * RandomLookTargetDirection;
			Puppet.Target = LookTarget;
		}

		private float RandomLookTargetRadius
		{
			get { return Random.Range(0.0f, 1.0f); }
		}

		private Vector2 RandomLookTargetDirection
		{
			get { return Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) * Vector2.right; }
		}

		// Behaviours

		private void TriggerIdleBehaviour()
		{
			Puppet.SetFaceBehaviour(IdleBehaviourName);
		}

		private void TriggerNoticeTouchBehaviour()
		{
			const float minSeconds = 1;
			// The notice behaviour restarts only after the current expression has been shown for
			// more than a second.
			if (Puppet.FaceExpression.TimeSinceEnabled > minSeconds)
			{
				Puppet.SetFaceBehaviour(NoticeTouchBehaviourName);
			}
		}

		private void TriggerSelectedBehaviour()
		{
			Puppet.FaceBehaviourController.SetBehaviour(SelectedBehaviourName);
			Puppet.BodyAnimator.ResetRestingState();
			Puppet.Target = null;
		}

		private string IdleBehaviourName { get { return "Idle"; } }
		private string NoticeTouchBehaviourName { get { return "NoticeTouch"; } }
		private string SelectedBehaviourName { get { return "Selected"; } }
		
		// Stencil masking

		private void ApplyStencilRefBit()
		{
			// Head stencil ref bit
			int stencilRef = (int) Mathf.Pow(2, StencilRefBit);

			// Set ref and write on head
			BodyPart head = Puppet.BodyPartsByKey[BodyPartKey.Head];
			var headRenderer = head.GetComponentInChildren<Renderer>();
			// Reading material gives this renderer its own copy, so other renderers that share the
			// material are not changed.
			var headMaterial = headRenderer.material;
			headMaterial.SetInt("_Ref", stencilRef);
			headMaterial.SetInt("_WriteMask", stencilRef);

			// Set read on all face parts
			foreach (var renderer in Puppet.Face.GetComponentsInChildren<Renderer>()) ApplyStencilValue(renderer, stencilRef);
		}
		
		private void ApplyStencilValue(Renderer renderer, int value)
		{
			var sharedMaterial = renderer.sharedMaterial;
			// Checking the shared material first avoids creating material copies for shaders that
			// lack these properties.
			if (!sharedMaterial.HasProperty("_Ref") || !sharedMaterial.HasProperty("_ReadMask")) return;
			var material = renderer.material;
			material.SetInt("_Ref", value);
			material.SetInt("_ReadMask", value);
		}
	}
}
