/*
 * A body part overlay for the bath shadow; it adds a cached lookup of its child MeshFilter, and
 * its Align and Update just call the base versions.
 */
using UnityEngine;

using JaltaRen.BabyPuppet;
using JaltaRen.Util;

namespace JaltaRen.Bath {
	public class BathShadowOverlay : BodyPartOverlay {
		#region Components
		private MeshFilter m_MeshFilter;
		public MeshFilter MeshFilter {
			get {
				if (!m_MeshFilter) {
					m_MeshFilter = GetComponentInChildren<MeshFilter>();
				}
				return m_MeshFilter;
			}
		}
		#endregion
		
		#region Setup
		/// <summary>
		/// ContextMenu lets Align be run from the component's inspector menu.
		/// </summary>
		[ContextMenu("Align")]
		public override void Align () {
			base.Align();
		}
		#endregion

		#region Updates
		protected override void Update () {
			base.Update();
		}
		#endregion
	}
}
