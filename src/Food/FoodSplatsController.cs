/*
 * Keeps food splats stuck to the puppet's face and lets a towel wipe them off. CreateFoodSplats
 * builds a splat object with a random mesh, scale and spin, and records which face socket it
 * belongs to. LateUpdate then pins every recorded splat to its socket each frame. A held towel
 * calls CleanFoodSplats each frame, which starts a shrink pass for each nearby splat and sometimes
 * throws off a falling spray piece. A splat is removed only once repeated wipes take it below the
 * minimum size, and removing the last one reports the clean face to the scene controller and plays
 * the sparkle.
 */
using SagoMesh;
using System.Collections;
using System.Collections.Generic;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Food
{
    public class FoodSplatsController : MonoBehaviour
    {
        [SerializeField]
        public FoodSceneController SceneController;
        [SerializeField]
        public FaceFoodOverlay FaceFoodOverlay;
        [SerializeField]
        public GameObject PuppetHolder;
        [SerializeField]
        public List<Mesh> MainSplatMeshes;
        [SerializeField]
        public List<Mesh> SecondarySplatMeshes;

        /// <summary>
        /// Maps each live splat to the face socket it follows, holds at most MaxSplats entries, and
        /// is created on first use through FoodSplats.
        /// </summary>
        private Dictionary<FoodSplat, FacePartSocket> m_FoodSplats;
        private ParticleSystem m_SparkleController;

        /// <summary>
        /// Assigned in Awake, so it points at whichever instance woke last.
        /// </summary>
        public static FoodSplatsController Instance { get; set; }

        private Dictionary<FoodSplat, FacePartSocket> FoodSplats 
        {
            get 
            {
                m_FoodSplats = m_FoodSplats ?? new Dictionary<FoodSplat, FacePartSocket>();

                return m_FoodSplats;
            }
        }

        /// <summary>
        /// Found lazily as the first ParticleSystem under PuppetHolder, and played only when the
        /// last splat is wiped off.
        /// </summary>
        private ParticleSystem SparkleController 
        {
            get 
            {
                m_SparkleController = m_SparkleController ?? PuppetHolder.GetComponentInChildren<ParticleSystem>();

                return m_SparkleController;
            }
        }

        /// <summary>
        /// Once this many splats exist, CreateFoodSplats silently drops new ones.
        /// </summary>
        private int MaxSplats 
        {
            get { return 90; }
        }

        private void Awake() 
        {
            Instance = this;
        }

        /// <summary>
        /// Runs after Update so splats follow the sockets' final positions for the frame. Depth is
        /// fixed at 0.113 whatever the socket's z, and the z rotation is the overlay's rotation
        /// negated.
        /// </summary>
        private void LateUpdate() 
        {
            foreach (KeyValuePair<FoodSplat, FacePartSocket> splat in FoodSplats) 
            {
                FacePartSocket socket = splat.Value;
                Vector3 position = socket.Transform.position;
                FoodSplat foodSplat = splat.Key;
                position.z = 0.113f;
                foodSplat.Transform.position = position;
                foodSplat.Transform.eulerAngles = -Vector3.forward * FaceFoodOverlay.Transform.eulerAngles.z;
            }
        }

        public void CreateFoodSplats(FacePartSocket socket, FoodBlob blob, bool mainSplat) 
        {
            if (FoodSplats.Count >= MaxSplats)
            {
                return;
            }

            GameObject splatObject = new GameObject();
            splatObject.name = "FoodSplat";
            FoodSplat splat = splatObject.AddComponent<FoodSplat>();
            splat.Transform.parent = transform;
            splat.IsBeingCleaned = false;
            splat.Transform.eulerAngles = Vector3.forward * Random.Range(0f, 360f);
            splat.SplatMaterial = blob.BowlController.FaceSplatMaterial;
            splat.SprayMaterial = blob.BowlController.BlobMaterial;
            splat.MeshRenderer.material = splat.SplatMaterial;

            // A new GameObject starts at unit scale, so main splats end at 0.5 to 0.75 and
            // secondary ones at 0.5 to 1. The int Random.Range upper bound is exclusive, so any
            // mesh in the chosen list can be picked, and that list must not be empty.
            if (mainSplat) 
            {
                splatObject.AddComponent<MeshFilter>().sharedMesh = MainSplatMeshes[Random.Range(0, MainSplatMeshes.Count)];
                splatObject.transform.localScale *= Random.Range(0.5f, 0.75f);
            } 
            else 
            {
                splatObject.AddComponent<MeshFilter>().sharedMesh = SecondarySplatMeshes[Random.Range(0, SecondarySplatMeshes.Count)];
                splatObject.transform.localScale *= Random.Range(0.5f, 1f);
            }

            FoodSplats.Add(splat, socket);
        }

        /// <summary>
        /// Distance is measured in the XY plane against a fixed 0.5 radius. Splats already
        /// shrinking are skipped, so each wipe pass stains the towel and plays the sound once per
        /// splat rather than every frame.
        /// </summary>
        public void CleanFoodSplats(Towel towel) 
        {
            float radius = 0.5f;

            foreach (KeyValuePair<FoodSplat, FacePartSocket> splat in FoodSplats)
            {
                FoodSplat foodSplat = splat.Key;
                Vector2 position = foodSplat.Transform.position;
                if (!foodSplat.IsBeingCleaned && Vector2.Distance(towel.Transform.position, position) <= radius)
                {
                    StartCoroutine(CleanupSplat(foodSplat));
                    towel.AddFoodStain(foodSplat.MeshRenderer.material.color);
                    FoodSoundController.Instance.CleanedFaceSplat();
                }
            }
        }

        /// <summary>
        /// The spray starts half a unit along negative z from the splat, with the splat's scale,
        /// and is pushed at speed 0.5 in a random direction with light gravity. ScaleOverTimeAsync
        /// then shrinks and destroys it. SecondarySplatMeshes must hold at least one mesh.
        /// </summary>
        public void CreateFoodSpray(FoodSplat splat) 
        {
            GameObject spray = new GameObject();
            Transform transform = spray.GetComponent<Transform>();
            transform.position = splat.Transform.position - Vector3.forward * 0.5f;
            transform.parent = GetComponent<Transform>();
            transform.localScale = splat.Transform.localScale;
            spray.AddComponent<MeshFilter>().sharedMesh = SecondarySplatMeshes[0];
            spray.AddComponent<MeshRenderer>().material = splat.SprayMaterial;
            Rigidbody2D body = spray.AddComponent<Rigidbody2D>();
            body.gravityScale = 0.25f;
            body.isKinematic = false;
            body.velocity = 0.5f * (Vector3)Random.insideUnitCircle.normalized;
            StartCoroutine(ScaleOverTimeAsync(spray.transform));
        }

        /// <summary>
        /// One wipe pass lasts at most 0.3 s. During it the scale eases down by up to 0.3 from its
        /// starting value, stopping early once it reaches 0.2 or less. For example, a 0.6 splat
        /// ends near 0.3 and is kept, and the next pass takes it below 0.2, so it is removed.
        /// Clearing IsBeingCleaned lets a later CleanFoodSplats call start another pass.
        /// </summary>
        private IEnumerator CleanupSplat(FoodSplat splat) 
        {
            float splatMinSize = 0.2f;
            splat.IsBeingCleaned = true;
            float startScale = splat.Transform.localScale.x;

            // Random.Range(0, 10) yields 0 to 9, so four values in ten throw a spray.
            if (Random.Range(0, 10) < 4) 
            {
                CreateFoodSpray(splat);
            }

            float shrinkTime = 0.3f;
            float shrinkTimer = Mathf.Epsilon;

            while (shrinkTimer <= shrinkTime && splat.Transform.localScale.x > splatMinSize) 
            {
                float scaleVal = SagoEasing.Quadratic.EaseOut(0f, 1f, shrinkTimer / shrinkTime);
                splat.Transform.localScale = Vector3.one * (startScale - scaleVal * 0.3f);
                shrinkTimer += Time.deltaTime;

                yield return null;
            }

            splat.IsBeingCleaned = false;

            if (splat.Transform.localScale.x < splatMinSize) 
            {
                FoodSplats.Remove(splat);
                Destroy(splat.gameObject);

                // The face counts as clean only when this removal empties the dictionary.
                if (FoodSplats.Count == 0) 
                {
                    SceneController.CleanedFace();
                    SparkleController.Play();
                    FoodSoundController.Instance.FaceSparklyClean();
                }
            }
        }

        /// <summary>
        /// Example: a 0.6 spray starts at 1.05 and ends near 0.05, then its object is destroyed.
        /// </summary>
        private IEnumerator ScaleOverTimeAsync(Transform transform) 
        {
            // Starts at 1.75 times the splat size and subtracts up to 1 over 0.4 s, stopping at 0.
            float startScale = transform.localScale.x * 1.75f;
            float scaleTime = 0.4f;
            float timer = Mathf.Epsilon;

            while (timer <= scaleTime) 
            {
                transform.localScale = Vector3.one * Mathf.Max(0f, startScale - timer / scaleTime);
                timer += Time.deltaTime;

                yield return null;
            }

            Destroy(transform.gameObject);
        }
    }
}
