/*
 * On Start, builds the body's soap from child markers. Each BodySoapMarker becomes an instantiated
 * BodySoapSud under SudContainer at the marker's local position, and the marker is then hidden.
 * Suds are grouped by a square grid of TileSize cells into BodySoapTile instances, which are
 * created on demand under TileContainer. After all suds are added, each tile moves to the centroid
 * of its suds; the tiles are the ILather targets that lathering and rinsing reach.
 */
using System.Collections.Generic;

using UnityEngine;

using JaltaRen.BabyPuppet;
using JaltaRen.Util;

namespace JaltaRen.Bath {
	public class BodySoapOverlay : BodyPartOverlay {
		#region Inspector
		[Header("Tiling")]
		[SerializeField]
		public BodySoapTile TileAsset;

		[SerializeField]
		public Transform TileContainer;

		[SerializeField]
		[Range(0.1f, 0.5f)]
		public float TileSize;

		[Header("Suds")]
		[SerializeField]
		public BodySoapSud SudAsset;
		
		[SerializeField]
		public Transform SudContainer;
		#endregion

		#region Members
		private Dictionary<string, BodySoapTile> m_Tiles;
		private Dictionary<string, BodySoapTile> Tiles {
			get {
				if (m_Tiles == null) {
					m_Tiles = new Dictionary<string, BodySoapTile>();
				}
				return m_Tiles;
			}
		}
		#endregion

		#region Setup
		[ContextMenu("Align")]
		public override void Align () {
			base.Align();
		}
		#endregion

		#region Unity
		private void Start() {
			// Markers are collected before any are hidden, because hiding a marker also
			// deactivates its parent.
			var markers = GetComponentsInChildren<BodySoapMarker>();
			foreach (var marker in markers) {
				CreateSudForMarker(marker);
			}

			foreach (var tile in Tiles.Values) {
				PositionTile(tile);
			}
		}
		#endregion

		#region Support
		private void CreateSudForMarker(BodySoapMarker marker) {
			// Create sud
			var sud = Instantiate(SudAsset.gameObject).GetComponent<BodySoapSud>();
			sud.FullScale = marker.FullScale;
			sud.Transform.parent = SudContainer;
			// The sud copies the marker's local position, so it sits where the marker was only if
			// SudContainer shares the frame of the marker's parent.
			sud.Transform.localPosition = marker.Transform.localPosition;

			// Add to tile
			AddSudToTile(sud);

			// Hide parent handle
			marker.Renderer.enabled = false;
			// The marker's whole parent object is deactivated, not just the marker.
			marker.Transform.parent.gameObject.SetActive(false);
		}

		private void AddSudToTile(BodySoapSud sud) {
			var key = GetTileKey(sud.Transform.localPosition);
			var tile = GetTile(key);
			tile.Add(sud);
		}

		private void PositionTile(BodySoapTile tile) {
			// Centroid is an average of world positions, so bubbles start from the middle of the
			// tile's suds.
			tile.Transform.position = tile.Centroid;
		}

		private BodySoapTile GetTile(string key) {
			if (!Tiles.ContainsKey(key)) {
				// Create tile
				var tile = Instantiate(TileAsset.gameObject).GetComponent<BodySoapTile>();
				tile.Transform.parent = TileContainer;
				
				// Register tile
				Tiles.Add(key, tile);
			}

			return Tiles[key];
		}

		private string GetTileKey(Vector2 point) {
			// Example: with TileSize 0.25 the point (0.6, -0.1) gives cells 2 and -1 and the key
			// "2_-1"; FloorToInt sends negative coordinates to the lower cell.
			var xKey = Mathf.FloorToInt(point.x / TileSize);
			var yKey = Mathf.FloorToInt(point.y / TileSize);
			return string.Format("{0}_{1}", xKey, yKey);
		}
		#endregion
	}
}
