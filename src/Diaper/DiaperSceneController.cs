/*
 * Runs the diaper-changing loop. Each cycle lets the puppet be distracted for two seconds, fills
 * the diaper, creates a stain, and waits for the puppet's face to change before marking the diaper
 * full. Pulling the full diaper spawns a dirty diaper that follows the touch and makes the stain
 * cleanable. Once the stain is cleaned and the dirty diaper is disposed of, the hugbot brings a
 * new diaper, the overlay resets, and a fresh cycle starts. Child components are found lazily and
 * cached.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using SagoTouch;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Diaper {

	public class DiaperSceneController : ActivitySceneController {
		[SerializeField] public GameObject DirtyDiaperObject;
		[SerializeField] public Transform FloorHeight;
		[SerializeField] public Transform FloorLeft;
		[SerializeField] public Transform FloorRight;
		
		private PuppetMaster m_PuppetMaster;
		private HugbotController m_HugbotController;
		private StainController m_StainController;
		private DiaperOverlay m_DiaperOverlay;
		private Trashcan m_Trashcan;
		private TissueBox m_TissueBox;

		public HugbotController HugbotController {
			get {
				m_HugbotController = m_HugbotController ?? GetComponentInChildren<HugbotController>();
				return m_HugbotController;
			}
		}

		public PuppetMaster PuppetMaster {
			get {
				m_PuppetMaster = m_PuppetMaster ?? GetComponentInChildren<PuppetMaster>();
				return m_PuppetMaster;
			}
		}

		public DiaperOverlay DiaperOverlay {
			get {
				m_DiaperOverlay = m_DiaperOverlay ?? GetComponentInChildren<DiaperOverlay>();
				return m_DiaperOverlay;
			}
		}

		public Trashcan Trashcan {
			get {
				m_Trashcan = m_Trashcan ?? GetComponentInChildren<Trashcan>();
				return m_Trashcan;
			}
		}

		public bool IsDiaperFull { get; private set; }

		StainController StainController {
			get {
				m_StainController = m_StainController ?? GetComponentInChildren<StainController>();
				return m_StainController;
			}
		}

		TissueBox TissueBox {
			get {
				m_TissueBox = m_TissueBox ?? GetComponentInChildren<TissueBox>();
				return m_TissueBox;
			}
		}

		Touch Touch { get; set; }
		DirtyDiaper DirtyDiaper { get; set; }

		protected override void Awake () {
			base.Awake();
			// Starts false, so touches cannot grab the diaper before the first fill.
			IsDiaperFull = false;
		}

		void Start () {
			StartCoroutine(DiaperCycleAsync());
		}

		public void CreateDirtyDiaper(Vector3 fromPos, Touch touch) {
			// The template is cloned at the worn diaper's position, parented under this controller
			// and handed the pulling touch, so it follows the finger at once.
			var newDirtyDiaper = Instantiate(DirtyDiaperObject, fromPos, Quaternion.identity) as GameObject;
			newDirtyDiaper.SetActive(true);

			DirtyDiaper = newDirtyDiaper.GetComponent<DirtyDiaper>();
			DirtyDiaper.Transform.parent = transform;
			DirtyDiaper.SupplyTouch(touch);

			PuppetMaster.OnDirtyDiaperRemove(DirtyDiaper.Transform);

			// Clearing the flag stops the overlay from grabbing again until the next fill.
			IsDiaperFull = false;
			StainController.ReadyToClean();

			DiaperSoundController.Instance.GrabDirtyDiaper();
		}

		public void ThrowDiaper() {
			if (DirtyDiaper != null) {
				DiaperSoundController.Instance.ThrowAway();
				DirtyDiaper.EndTouch();
			}
		}

		public void DisposedOfDiaper() {
			DirtyDiaper = null;
			PuppetMaster.OnDisposeDiaper();
		}

		public void CleanedUpStain() {
			DiaperSoundController.Instance.StainSparklyClean();

			PuppetMaster.OnClean();
			StartCoroutine(HugbotBringInNewDiaperAsync());
		}

		public override void OnPokePuppet (Puppet puppet) {
			PuppetMaster.PokePuppet();
		}

		IEnumerator DiaperCycleAsync() {
			PuppetMaster.CanBeDistracted = true;
			PuppetMaster.OnSceneEnter();

			yield return new WaitForSeconds(2f);

			PuppetMaster.CanBeDistracted = false;
			FillDiaper();

			string currentPuppetFace = PuppetMaster.CurrentFace();
			// The fill counts as finished only once the face string changes from the one read
			// right after FillDiaper; until then, the diaper cannot be grabbed.
			while (PuppetMaster.CurrentFace() == currentPuppetFace) {
				yield return null;
			}
			PuppetMaster.OnPostDiaperFill();
			IsDiaperFull = true;
			PuppetMaster.CanBeDistracted = true;
		}

		IEnumerator HugbotBringInNewDiaperAsync() {
			// wait for diaper to be thrown away
			while (DirtyDiaper != null) {
				yield return null;
			}

			yield return new WaitForSeconds(1.5f);

			yield return StartCoroutine(HugbotController.BringInCleanDiaper());

			yield return new WaitForSeconds(0.5f);

			DiaperOverlay.ResetDiaper();

			DiaperSoundController.Instance.NewDiaper();

			PuppetMaster.OnNewDiaper();
			HugbotController.SlideOut();

			yield return new WaitForSeconds(2f);
			// The next cycle is started rather than yielded, so this coroutine ends while the new
			// cycle runs.
			StartCoroutine(DiaperCycleAsync());
		}

		void FillDiaper() {
			DiaperOverlay.FillDiaper();
			StainController.CreateStain();
			PuppetMaster.OnDiaperFill();
		}
	}
}
