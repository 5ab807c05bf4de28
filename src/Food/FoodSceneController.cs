/*
 * Scene root for feeding. It finds the PuppetMaster and FaceFoodOverlay among its children on
 * first use and caches them. In Start it points the overlay at the puppet's face. It forwards
 * face-cleaning, towel and poke events to the PuppetMaster.
 */
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Food {
    public class FoodSceneController : ActivitySceneController {
        private PuppetMaster m_PuppetMaster;
        private FaceFoodOverlay m_FaceFoodOverlay;

        public PuppetMaster PuppetMaster {
            get {
                // Unity's ! check also treats a destroyed cached component as missing, so the
                // lookup runs again.
                if (!m_PuppetMaster) m_PuppetMaster = GetComponentInChildren<PuppetMaster>();
                return m_PuppetMaster;
            }
        }

        public FaceFoodOverlay FaceFoodOverlay {
            get {
                if (!m_FaceFoodOverlay) m_FaceFoodOverlay = GetComponentInChildren<FaceFoodOverlay>();
                return m_FaceFoodOverlay;
            }
        }

        private void Start() {
            // The overlay's face tests depend on this; Puppet comes from the base class.
            FaceFoodOverlay.Face = Puppet.Face;
            // The baby longs for the bowl it likes best.
            foreach (BowlController bowl in GetComponentsInChildren<BowlController>()) {
                // Compares FoodMood with >, so a later bowl with an equal mood does not replace
                // the earlier one.
                if (!PuppetMaster.WantedBowl || bowl.FoodMood > PuppetMaster.WantedBowl.FoodMood) PuppetMaster.WantedBowl = bowl;
            }
        }

        public void CleanedFace() {
            PuppetMaster.CleanedFace();
        }

        public void GotTowel(Towel towel) {
            PuppetMaster.OnGetTowel(towel.Transform);
        }

        public override void OnPokePuppet(Puppet puppet) {
            PuppetMaster.PokePuppet();
        }
    }
}
