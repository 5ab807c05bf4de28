/*
 * Drives the puppet's face and body behaviours in response to feeding, poking, towel and splat
 * events, and lowers its mood when it is left alone. Public methods set the puppet's target, its
 * face behaviour by name and its body behaviour by type. The Is properties read state back by
 * comparing the current face behaviour's name. Coroutines add timing on top: a poke cooldown, a
 * chew watcher, a splat timeout, towel distance tracking and a neglect timer that runs for the
 * component's lifetime. Coroutines that are later stopped or restarted by name are also started by
 * name, because StopCoroutine with a string only affects coroutines started that way.
 */
using System.Collections;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Food 
{
    public class PuppetMaster : MonoBehaviour 
    {
        private Puppet m_Puppet;

        private Puppet Puppet 
        {
            get
            {
                m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();

                return m_Puppet;
            }
        }

        /// <summary>
        /// OnNeglect counts as idle, so the neglect countdown keeps running after the first mood
        /// drop.
        /// </summary>
        public bool IsIdle 
        {
            get 
            {
                return Puppet.FaceBehaviour.name == "Idle" || Puppet.FaceBehaviour.name == "OnNeglect";
            }
        }

        public bool IsMouthOpen 
        {
            get 
            {
                // Mouth opens only while wanting food and at Low mood or at High and above.
                return Puppet.FaceBehaviour.name == "WantFood" && (Puppet.Mood >= MoodKey.High || Puppet.Mood == MoodKey.Low);
            }
        }

        public bool WillEatFood 
        {
            get 
            {
                // Unlike IsMouthOpen, this ignores mood.
                return Puppet.FaceBehaviour.name == "WantFood";
            }
        }

        public bool IsWary 
        {
            get 
            {
                return Puppet.FaceBehaviour.name == "AvoidFood";
            }
        }

        public bool IsChewing 
        {
            get 
            {
                return Puppet.FaceBehaviour.name == "Chew";
            }
        }

        public BowlController WantedBowl { get; set; }
        /// <summary>
        /// Cleared for 2.5 s by PokeTimerAsync after each accepted poke.
        /// </summary>
        private bool CanPoke { get; set; }
        private float MoodChangeTime 
        {
            get { return 5f; }
        }
        /// <summary>
        /// Counts down only during idle frames. Pokes and each neglect step reset it; other
        /// activity does not.
        /// </summary>
        private float MoodDecreaseTimer { get; set; }

        private void Start() 
        {
            CanPoke = true;
            MoodDecreaseTimer = MoodChangeTime;
            // Started by name and never stopped here, so it runs for as long as this component is
            // active.
            StartCoroutine("DecreaseMoodOverTimeAsync");
        }

        private void Update() 
        {
            // Unity's equality treats a destroyed Transform as null, so an Interested puppet whose
            // target has gone away falls back to idle.
            if (Puppet.FaceBehaviour.name == "Interested" && Puppet.Target == null) 
            {
                Idle();
            }
        }

        public void Idle() 
        {
            Puppet.Target = null;
            Puppet.SetFaceBehaviour("Idle");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }

        /// <summary>
        /// Pokes during the cooldown are ignored, with no mood change. An accepted poke also
        /// restarts the neglect countdown.
        /// </summary>
        public void PokePuppet() 
        {
            if (!CanPoke) 
            {
                return;
            }

            Puppet.ApplyMoodChange(MoodChange.StepUp);
            Puppet.SetFaceBehaviour("OnPoke");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            StartCoroutine("PokeTimerAsync");
            MoodDecreaseTimer = MoodChangeTime;
        }

        /// <summary>
        /// Mood is taken from the bowl's food, so looking at a different bowl can move the mood
        /// either up or down.
        /// </summary>
        public void Interested(BowlController bowl) 
        {
            Puppet.Target = bowl.Transform;
            Puppet.Mood = bowl.FoodMood;
            Puppet.SetFaceBehaviour("Interested");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }

        public void Interested(FoodBlob foodBlob) 
        {
            Puppet.Target = foodBlob.Transform;
            Puppet.Mood = foodBlob.BowlController.FoodMood;
            Puppet.SetFaceBehaviour("Interested");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }

        public void ReactToFood(FoodBlob foodBlob) 
        {
            MoodKey mood = foodBlob.BowlController.FoodMood;
            Puppet.Mood = mood;

            // VeryLow means the food is refused; above Neutral the baby reaches, otherwise it stays
            // idle-bodied.
            if (mood == MoodKey.VeryLow) 
            {
                Wary(foodBlob.Transform);
            } 
            else 
            {
                Hungry(foodBlob.Transform);
                if (mood > MoodKey.Neutral) 
                {
                    Puppet.SetBodyBehaviour<ReachBodyBehaviour>();
                } 
                else 
                {
                    Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
                }
            }
        }

        /// <summary>
        /// Reacts only when the puppet has no current target, so moving food does not pull its
        /// attention away from something else.
        /// </summary>
        public void ReactToMovedFood(FoodBlob foodBlob) 
        {
            if (Puppet.Target == null) 
            {
                Puppet.Target = foodBlob.Transform;
                ReactToFood(foodBlob);
            }
        }

        public void Wary(Transform target) 
        {
            Puppet.Target = target;
            Puppet.SetFaceBehaviour("AvoidFood");
            Puppet.SetBodyBehaviour<AvoidBodyBehaviour>();
        }

        public void Hungry(Transform target) 
        {
            Puppet.Target = target;
            Puppet.SetFaceBehaviour("WantFood");
            Puppet.SetBodyBehaviour<ReachBodyBehaviour>();
        }

        /// <summary>
        /// The target is cleared so that ReactToFoodAfterChewAsync can tell whether anything new
        /// caught the puppet's attention while it chewed.
        /// </summary>
        public void Chew() 
        {
            Puppet.Target = null;
            Puppet.SetFaceBehaviour("Chew");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            StartCoroutine(ReactToFoodAfterChewAsync());
        }

        public void ReactToFeeding() 
        {
            Puppet.SetFaceBehaviour("FedReaction");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }

        public void OnFaceSplat() 
        {
            Puppet.Target = null;
            Puppet.SetFaceBehaviour("OnFaceSplat");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            StartCoroutine(SplatTimeoutAsync());
        }

        public void CleanedFace() 
        {
            StopCoroutine("ReactToTowelAsync");
            Puppet.SetFaceBehaviour("Interested");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            Puppet.ApplyMoodChange(MoodChange.StepUp);
        }

        /// <summary>
        /// Grabbing the towel it already watches does nothing, which keeps the tracker from
        /// restarting. Otherwise any running tracker is stopped before a fresh one captures the new
        /// target.
        /// </summary>
        public void OnGetTowel(Transform towel) 
        {
            if (towel == Puppet.Target) 
            {
                return;
            }

            StopCoroutine("ReactToTowelAsync");
            Puppet.Target = towel;
            Puppet.SetFaceBehaviour("Interested");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            StartCoroutine("ReactToTowelAsync");
        }

        public void OnBlobDiscard(FoodBlob foodBlob) 
        {
            // Only the blob the puppet was following triggers the discard reaction.
            if (Puppet.Target == foodBlob.Transform) 
            {
                Puppet.Target = null;
                Puppet.SetFaceBehaviour("OnBlobDiscard");
                Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
            }
        }

        public void FinishedFood() 
        {
            // Raises mood and changes the face, but leaves the body behaviour as it was.
            Puppet.ApplyMoodChange(MoodChange.StepUp);
            Puppet.Target = null;
            Puppet.SetFaceBehaviour("OnFinishedFood");
        }

        private IEnumerator SetIdleAsync(float delay) 
        {
            yield return new WaitForSeconds(delay);

            if (Puppet.Target == null) 
            {
                Idle();
            }
        }

        /// <summary>
        /// Polls every frame until the face behaviour is no longer Chew. If a new target was set in
        /// the meantime, the fed reaction and the delayed idle are skipped.
        /// </summary>
        private IEnumerator ReactToFoodAfterChewAsync() 
        {
            while (IsChewing) 
            {
                yield return null;
            }

            if (Puppet.Target == null) 
            {
                ReactToFeeding();
                StartCoroutine(SetIdleAsync(1.5f));
            }
        }

        /// <summary>
        /// Ends as soon as the target changes or is cleared. Two thresholds keep the face from
        /// flickering: it switches to OnClean below 1 unit and back to Interested only beyond 1.5.
        /// For example, a towel hovering at 1.2 keeps whichever face it last set.
        /// </summary>
        private IEnumerator ReactToTowelAsync() 
        {
            Transform towelTarget = Puppet.Target;
            bool towelIsClose = false;

            while (true) 
            {
                if (Puppet.Target == null || Puppet.Target != towelTarget) 
                {
                    yield break;
                }

                float towelDistance = Vector2.Distance(Puppet.Face.Transform.position, Puppet.Target.position);

                if (towelDistance < 1f && !towelIsClose) 
                {
                    towelIsClose = true;
                    Puppet.SetFaceBehaviour("OnClean");
                } 
                else if (towelDistance > 1.5f && towelIsClose) 
                {
                    towelIsClose = false;
                    Puppet.SetFaceBehaviour("Interested");
                }

                yield return null;
            }
        }

        /// <summary>
        /// Any other face behaviour, such as one set by a poke, ends this early and is left alone.
        /// After 1.5 s of unbroken OnFaceSplat the puppet goes idle. The first check runs in the
        /// same frame the coroutine starts.
        /// </summary>
        private IEnumerator SplatTimeoutAsync() 
        {
            float timer = 0f;
            float timeout = 1.5f;

            while (timer < timeout) 
            {
                timer += Time.deltaTime;

                if (Puppet.FaceBehaviour.name == "OnFaceSplat") 
                {
                    yield return null;
                } 
                else 
                {
                    yield break;
                }
            }

            Puppet.SetFaceBehaviour("Idle");
            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
        }

        /// <summary>
        /// The countdown keeps its value between idle spells. For example, 3 s idle, then feeding,
        /// then 2 s idle again still triggers a drop. Each drop sets OnNeglect and steps mood down.
        /// When a wanted bowl is known, the puppet reaches for it half the time.
        /// </summary>
        private IEnumerator DecreaseMoodOverTimeAsync() 
        {
            while (true) 
            {
                if (IsIdle) 
                {
                    MoodDecreaseTimer -= Time.deltaTime;

                    if (MoodDecreaseTimer <= 0f) 
                    {
                        Puppet.SetFaceBehaviour("OnNeglect");
                        Puppet.ApplyMoodChange(MoodChange.StepDown);
                        MoodDecreaseTimer = MoodChangeTime;
                        // Values 0 to 4 out of 0 to 9 give the even chance of reaching.
                        int rand = Random.Range(0, 10);
                        
                        if (rand < 5 && WantedBowl != null) 
                        {
                            Puppet.Target = WantedBowl.Transform;
                            Puppet.SetBodyBehaviour<ReachBodyBehaviour>();
                        } 
                        else 
                        {
                            Puppet.Target = null;
                            Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
                        }
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// The timer grows by frame time, so the cooldown lasts about 2.5 s at any frame rate.
        /// Afterwards the puppet returns to idle only if nothing has become its target.
        /// </summary>
        private IEnumerator PokeTimerAsync() 
        {
            CanPoke = false;
            float pokeTimeOut = 2.5f;
            float timer = Mathf.Epsilon;

            while (timer < pokeTimeOut) 
            {
                timer += Time.deltaTime;
                yield return null;
            }

            CanPoke = true;

            if (Puppet.Target == null) 
            {
                Idle();
            }
        }
    }
}
