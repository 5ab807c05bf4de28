/*
 * A sud drawn as NumParticles child particles that reuse its mesh and material, while its own
 * renderer stays hidden. Lather moves a target progress. Each Update eases ScaleProgress toward
 * that target. Every change of progress rescales the particles and draws them from their offsets
 * in toward the centre as the sud grows.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using SagoUtils;

namespace JaltaRen.Bath {
	public class BodySoapSud : MonoBehaviour {
		#region Inspector
		[SerializeField]
		[Range(0f, 1f)]
		public float MinScale;

		[SerializeField]
		[Range(0.66f, 2f)]
		public float FullScale;

		[SerializeField]
		[Range(0f, 0.2f)]
		public float ScaleResponse;

		[SerializeField]
		[Range(0f, 0.01f)]
		public float ScaleTolerance;

		[Range(1, 5)]
		[SerializeField]
		public int NumParticles;
		#endregion

		#region Components
		private HashSet<BodySoapSudParticle> m_Particles;
		private Transform m_ParticleContainer;

		private MeshFilter m_MeshFilter;
		public MeshFilter MeshFilter {
			get {
				if (m_MeshFilter == null) {
					m_MeshFilter = GetComponent<MeshFilter>();
				}
				return m_MeshFilter;
			}
		}

		private MeshRenderer m_MeshRenderer;
		public MeshRenderer MeshRenderer {
			get {
				if (m_MeshRenderer == null) {
					m_MeshRenderer = GetComponent<MeshRenderer>();
				}
				return m_MeshRenderer;
			}
		}

		private Transform m_Transform;
		public Transform Transform {
			get {
				if (!m_Transform) {
					m_Transform = GetComponent<Transform>();
				}
				return m_Transform;
			}
		}
		#endregion

		#region Protected
		private float m_ScaleProgress;
		public float ScaleProgress {
			get {
				return m_ScaleProgress;
			}
			set {
				// Setting progress clamps it to 0..1 and at once rescales all particles to
				// progress times FullScale.
				m_ScaleProgress = Mathf.Clamp01(value);
				Scale = m_ScaleProgress * FullScale;
			}
		}

		private float m_ScaleProgressTarget;
		public float ScaleProgressTarget {
			get {
				return m_ScaleProgressTarget;
			}
			set {
				value = Mathf.Clamp01(value);

				// A target of 0 clears the sud, but any positive target is raised to at least
				// MinScale: with MinScale 0.3, a first touch of 0.025 jumps the target to 0.3, so
				// a visible sud appears straight away.
				m_ScaleProgressTarget = value == 0f ? 0f : Mathf.Max(MinScale, value);
			}
		}
		#endregion

		#region Support
		public void Lather(float amount) {
			ScaleProgressTarget += amount;
		}
		#endregion

		#region Protected
		protected HashSet<BodySoapSudParticle> Particles {
			get {
				if (m_Particles == null) {
					m_Particles = new HashSet<BodySoapSudParticle>();
				}
				return m_Particles;
			}
		}

		protected float Scale {
			get {
				return ScaleProgress * FullScale;
			}
			set {
				SetScale(value);
			}
		}
		#endregion

		#region Unity
		protected virtual void Start() {
			Init();
		}

		protected virtual void Update() {
			UpdateScale();
		}
		#endregion

		#region Support
		protected void Init() {
			// Particles are created until the count reaches NumParticles; each new one is smaller
			// and further out than the one before.
			while (Particles.Count < NumParticles) {
				CreateParticle(
					MeshFilter.sharedMesh,
					MeshRenderer.sharedMaterial
				);
			}

			ScaleProgress = 0f;
			ScaleProgressTarget = 0f;

			// Only the particles draw; the sud's own mesh serves as their template.
			MeshRenderer.enabled = false;
			SetScale(0f);
		}
		
		protected void CreateParticle(Mesh mesh, Material material) {
			var particle = new GameObject("Particle").AddComponent<BodySoapSudParticle>();
			particle.MeshFilter.sharedMesh = mesh;
			particle.MeshRenderer.sharedMaterial = material;
			particle.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			particle.MeshRenderer.receiveShadows = false;
			
			// The offset length is FullScale times the mesh's half-width, but GetRandomOffset
			// gives the first particle no offset, so it stays centred.
			particle.Offset = GetRandomOffset(FullScale * mesh.bounds.extents.x);
			// Size ratios shrink geometrically: 1, 0.75, 0.5625, and so on.
			particle.SizeRatio = Mathf.Pow(0.75f, Particles.Count);

			particle.Transform.parent = Transform;
			
			Particles.Add(particle);
		}

		protected void UpdateScale() {
			var delta = ScaleProgressTarget - ScaleProgress;
			// Progress moves only while the gap exceeds ScaleTolerance, by a ScaleResponse
			// fraction of it: with a response of 0.1 and a gap of 0.5 it rises by 0.05 this frame.
			if (Mathf.Abs(delta) > ScaleTolerance) {
				ScaleProgress += ScaleResponse * delta;
			}
		}

		protected void SetScale(float value) {
			foreach (var atom in Particles) {
				// Position atom
				UpdateParticle(atom, value);
			}
		}

		protected void UpdateParticle(BodySoapSudParticle atom, float scale) {
			// At progress 0 the ease returns 1 and the particle sits at its full offset; at
			// progress 1 it returns 0 and the particle is centred.
			atom.Transform.localPosition = SagoEasing.Sine.EaseOut(0f, 1f, 1f - ScaleProgress) * atom.Offset;
			atom.Scale = atom.SizeRatio * scale;
		}
		#endregion

		#region Support
		private Vector2 GetRandomOffset(float length) {
			length = Particles.Count > 0 ? length : 0f;
			// Random.Range with ints excludes the maximum, so the angle is one of 0, 30, 60, 90,
			// 120 or 150 degrees.
			var angle = Random.Range(0, 6) * 30f;
			return Quaternion.Euler(angle * Vector3.forward) * (length * Vector3.right);
		}
		#endregion
	}
}
