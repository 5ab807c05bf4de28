/*
 * Builds the face's soap from sockets placed by spherical coordinates. Each FaceSoapSocket under
 * Sockets gets a FaceSoapSud that follows it, and suds are grouped into FaceSoapTiles by cells of
 * polar and azimuthal angle. Each tile is then placed on the sphere at the averages of its suds'
 * radius and angles, using the same conversion the sockets use.
 */
using System.Collections.Generic;

using UnityEngine;

using JaltaRen.BabyPuppet;
using JaltaRen.Util;

namespace JaltaRen.Bath {
	public class FaceSoapOverlay : FaceOverlay {
		#region Inspector
		[Header("Tiling")]
		[SerializeField]
		public FaceSoapTile TileAsset;

		[SerializeField]
		public Transform TileContainer;

		[SerializeField]
		[Range(10, 60)]
		public float TileSize;

		[Header("Suds")]
		[SerializeField]
		public FaceSoapSud SudAsset;
		
		[SerializeField]
		public Transform SudContainer;
		#endregion

		#region Members
		private Dictionary<string, FaceSoapTile> m_Tiles;
		private Dictionary<string, FaceSoapTile> Tiles {
			get {
				if (m_Tiles == null) {
					m_Tiles = new Dictionary<string, FaceSoapTile>();
				}
				return m_Tiles;
			}
		}
		#endregion

		#region Setup
		[ContextMenu("Align")]
		public override void Align () {
			base.Align();
			// The tile container takes the sockets' rotation, so tiles placed with the sockets'
			// spherical formula are rotated the same way.
			TileContainer.localRotation = Sockets.localRotation;
		}
		#endregion

		#region Unity
		private void Start() {
			var sockets = Sockets.GetComponentsInChildren<FaceSoapSocket>();
			foreach (var socket in sockets) {
				CreateSudForSocket(socket);
			}
			
			foreach (var tile in Tiles.Values) {
				PositionTile(tile);
			}
		}
		#endregion

		#region Support
		private void CreateSudForSocket(FaceSoapSocket socket) {
			// Create sud
			var sud = Instantiate(SudAsset.gameObject).GetComponent<FaceSoapSud>();
			// Reuses the asset's name, so the clone lacks Unity's "(Clone)" suffix.
			sud.name = SudAsset.name;
			sud.FullScale = socket.FullScale;
			sud.Transform.parent = SudContainer;
			sud.Socket = socket;
			// Places the sud at the socket's current world position; FaceSoapSud repeats this
			// every Update.
			sud.ApplySocket();

			// Add to tile
			AddSudToTile(sud);

			// Hide socket
			socket.Renderer.enabled = false;
		}

		private void AddSudToTile(FaceSoapSud sud) {
			var key = GetTileKey(sud.Socket.PolarAngle, sud.Socket.AzimuthalAngle);
			var tile = GetTile(key);
			tile.Add(sud);
		}

		private void PositionTile(FaceSoapTile tile) {
			// Adds 90 to the polar angle and converts degrees to radians, as
			// FaceSoapSocket.ApplySphericalCoords does, so the tile sits where a socket with the
			// averaged values would.
			tile.Transform.localPosition = SagoUtils.MathUtil.SphericalToCartesian(
				tile.Radius,
				(tile.PolarAngle + 90) * Mathf.Deg2Rad,
				tile.AzimuthalAngle * Mathf.Deg2Rad
			);
		}

		private FaceSoapTile GetTile(string key) {
			if (!Tiles.ContainsKey(key)) {
				// Create tile
				var tile = Instantiate(TileAsset.gameObject).GetComponent<FaceSoapTile>();
				tile.name = TileAsset.name;
				tile.Transform.parent = TileContainer;
				
				// Register tile
				Tiles.Add(key, tile);
			}

			return Tiles[key];
		}

		private string GetTileKey(float polar, float azimuthal) {
			// TileSize is in degrees: with 30, polar -20 and azimuthal 45 give cells -1 and 1, key
			// "-1_1".
			var xKey = Mathf.FloorToInt(polar / TileSize);
			var yKey = Mathf.FloorToInt(azimuthal / TileSize);
			return string.Format("{0}_{1}", xKey, yKey);
		}
		#endregion
	}
}
