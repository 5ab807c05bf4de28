/*
 * Plays the Dress scene with Harvey. Shelves are stocked from the catalog for the season, and the
 * intro reveals one item per shelf. Items dragged onto the baby snap to sockets, change the face
 * and the stencils, and are recorded in the outfit. Dropped items fall back to their shelves, the
 * baby reacts, the outfit carries back to the menu and the continue button is guarded. Drag
 * re-aims at a moving target twice before release. Socket choice is called directly through
 * reflection on a private DressSceneController method. Socket and Shelf look things up live, so
 * after any drag they return whatever is there now.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Dress;
using JaltaRen.Example;
using UnityEngine;
using Xunit;
using Key = JaltaRen.Dress.DressItemSocketKey;
using Object = UnityEngine.Object;

namespace JaltaRen.Tests {
	public class DressTests : SceneTest {
		/// <summary>
		/// Clears the log first, so a second Start in one test counts only lines from that load on.
		/// </summary>
		void Start(string scene = "Dress", Dictionary<string, string> prefs = null, float wait = 2) {
			m_Lines.Clear();
			Start(scene, BabyName.Harvey, wait, prefs);
		}

		// Aims twice: the baby moves (reaches, avoids) while an item comes near.
		static void Drag(DressItem item, Func<Vector2> to) {
			App.Command("wait 0.3");
			At("down", item.Position);
			for (int i = 0; i < 2; i++) {
				At("move", to());
				App.Command("wait 0.5");
			}
			App.Command("up");
		}

		static Puppet Baby {
			get { return Object.FindObjectOfType<Puppet>(); }
		}

		/// <summary>
		/// Returns the renderer of one face part, whose enabled flag shows whether that part is
		/// hidden.
		/// </summary>
		static Renderer Part(FacePartKey key) {
			return Baby.Face.GetPart(key).Renderer;
		}

		/// <summary>
		/// Returns the first socket with exactly this key under the outfit applier above the baby,
		/// or null if there is none.
		/// </summary>
		static DressItemSocket Socket(Key key) {
			return Array.Find(Baby.GetComponentInParent<DressOutfitApplier>().GetComponentsInChildren<DressItemSocket>(), s => s.Key == key);
		}

		// The item showing on a shelf (its stash is hidden).
		static DressItem Shelf(string name) {
			return GameObject.Find(name).GetComponentInChildren<DressItem>();
		}

		/// <summary>
		/// Returns the outfit that DressOutfitManager.Instance keeps for the named baby.
		/// </summary>
		static DressOutfit Outfit(BabyName name) {
			return DressOutfitManager.Instance.GetOutfit(name);
		}

		static void AssertNear(Vector2 expected, Vector2 actual) {
			Assert.True((expected - actual).magnitude < 0.01f, expected + " vs " + actual);
		}

		[Fact]
		public void ShelvesAreStockedFromTheCatalogForTheSeason() {
			Start();
			var hats = new List<string>();
			// Includes inactive items, so all stocked hats are listed. Sorting makes the check
			// independent of order.
			foreach (DressItem item in GameObject.Find("Shelf_Hats").GetComponentsInChildren<DressItem>(true)) hats.Add(item.CatalogPath);
			hats.Sort();
			Assert.Equal(new[] { "Hats.Standard.PartyHat", "Hats.Standard.TopHat" }, hats);
			AssertNear(new Vector2(-4.5f, 3), Shelf("Shelf_Hats").Position);
			Assert.StartsWith("Bodysuits.Standard.", Shelf("BodysuitRack").CatalogPath);

			// Under Halloween the shelves show the witch hat and the mask, the bonnet shelf shows
			// nothing, and only 3 reveals play.
			Start(prefs: new Dictionary<string, string> { { "JaltaRen.AppTheme", "AppTheme.Halloween" } });
			Assert.Equal("Hats.Halloween.WitchHat", Shelf("Shelf_Hats").CatalogPath);
			Assert.Equal("Disguises.Halloween.Mask", Shelf("Shelf_Disguises").CatalogPath);
			Assert.Null(Shelf("Shelf_Bonnets"));
			Assert.Equal(3, m_Lines.FindAll(l => l == "sound: Item Reveal").Count);
		}

		[Fact]
		public void TheIntroRevealsOneItemPerShelfWhileTheBabyWatches() {
			// At 0.1 s one reveal has played and the baby looks at the hats. At 0.5 s there are
			// two, on the bonnets. At 1.7 s all four have played and the baby has no target.
			Start(wait: 0.1f);
			Assert.Single(m_Lines, "sound: Item Reveal");
			Assert.Same(Shelf("Shelf_Hats").transform, Baby.Target);
			App.Command("wait 0.4");
			Assert.Equal(2, m_Lines.FindAll(l => l == "sound: Item Reveal").Count);
			Assert.Same(Shelf("Shelf_Bonnets").transform, Baby.Target);
			App.Command("wait 1.2");
			Assert.Equal(4, m_Lines.FindAll(l => l == "sound: Item Reveal").Count);
			Assert.Null(Baby.Target);
		}

		[Fact]
		public void AnItemDraggedOntoTheBabySnapsToItsSocketAndTheBabyReacts() {
			Start();
			var hat = Shelf("Shelf_Hats");
			var head = Socket(Key.Head);
			Drag(hat, () => head.Position);
			// The hat is parented to the head socket's container, and grab and apply sounds play
			// in order. Mood takes the hat's appeal, the shelf shows a new hat, and the outfit
			// records the path. 1 s later the hat sits on the socket.
			Assert.Same(head, hat.Socket);
			Assert.Same(head.ItemContainer, hat.transform.parent);
			Assert.Equal(new[] { "sound: Grab Item", "sound: Apply Item" }, m_Lines.FindAll(l => l.EndsWith(" Item")));
			Assert.Equal(hat.Appeal, Baby.Mood);
			Assert.Equal("OnAttachItem", Baby.FaceBehaviour.name);
			Assert.NotSame(hat, Shelf("Shelf_Hats"));
			Assert.Equal(hat.CatalogPath, Outfit(BabyName.Harvey).GetCatalogPath(Key.Head));
			App.Command("wait 1");
			AssertNear(head.Position, hat.Position);
		}

		[Fact]
		public void HatsHideHairMaskedHatsTakeTheHeadsStencilDisguisesHideFaceParts() {
			Start();
			// Both hats go on the head in turn, the second replacing the first. Hair shows unless
			// the hat now worn hides it.
			for (int i = 0; i < 2; i++) {
				var hat = (Hat)Shelf("Shelf_Hats");
				Drag(hat, () => Socket(Key.Head).Position);
				Assert.Equal(!hat.ShouldHideHair, Part(FacePartKey.Hair).enabled);
			}

			var bonnet = (MaskedHat)Shelf("Shelf_Bonnets");
			Drag(bonnet, () => Socket(Key.Head).Position);
			// The worn bonnet gets an instance of its masked material, with _Ref and _ReadMask
			// both 4. Dragged off to (-2, 2), it gets the unmasked shared material back and the
			// hair returns.
			Assert.Equal(bonnet.MaskedMaterial.name + " (Instance)", bonnet.MeshRenderer.sharedMaterial.name);
			Assert.Equal(4, bonnet.MeshRenderer.sharedMaterial.GetInt("_Ref"));
			Assert.Equal(4, bonnet.MeshRenderer.sharedMaterial.GetInt("_ReadMask"));
			App.Command("wait 1");
			Drag(bonnet, () => new Vector2(-2, 2));
			Assert.Same(bonnet.UnmaskedMaterial, bonnet.MeshRenderer.sharedMaterial);
			Assert.True(Part(FacePartKey.Hair).enabled);

			var disguise = (Disguise)Shelf("Shelf_Disguises");
			// The cast to Key treats the disguise's SocketKeys as one key. Each face part is
			// disabled exactly when the disguise hides it.
			var socket = Socket((Key)disguise.SocketKeys);
			Drag(disguise, () => socket.Position);
			Assert.Same(socket, disguise.Socket);
			Assert.Equal(!disguise.ShouldHideEyes, Part(FacePartKey.EyeLeft).enabled);
			Assert.Equal(!disguise.ShouldHideEyes, Part(FacePartKey.EyeRight).enabled);
			Assert.Equal(!disguise.ShouldHideNose, Part(FacePartKey.Nose).enabled);
			Assert.Equal(!disguise.ShouldHideMouth, Part(FacePartKey.Mouth).enabled);
		}

		[Fact]
		public void SuitsHangFromTheRockingRackAndTakeTheBodyShapeWhenWorn() {
			Start();
			var rack = Object.FindObjectOfType<BodysuitHanger>();
			var suit = (Bodysuit)Shelf("BodysuitRack");
			// The suit hangs under the rack with its top point on the anchor, and the rack is
			// already swinging. A press adds more than 0.3 to the swing speed and takes the suit
			// down.
			Assert.Same(rack.transform, suit.transform.parent);
			AssertNear(rack.Anchor.position, suit.TopPoint);
			float swing = Mathf.Abs(rack.SwingVelocity);
			Assert.True(swing > 0.01f);
			At("down", suit.Position);
			Assert.True(Mathf.Abs(rack.SwingVelocity) > swing + 0.3f);
			Assert.False(suit.IsHanging);

			At("move", Socket(Key.Body).Position);
			App.Command("wait 1");
			App.Command("up");
			// Worn on the body, the suit's stencil takes the torso mesh, and its pattern and
			// stencil use _Ref 16. The next suit on the rack is a different one with _Ref 32.
			Assert.Same(Socket(Key.Body), suit.Socket);
			Assert.Same(Baby.Torso.GetComponent<MeshFilter>().sharedMesh, suit.transform.Find("Stencil").GetComponent<MeshFilter>().sharedMesh);
			Assert.Equal(16, suit.GetComponentInChildren<BodysuitPattern>().MeshRenderer.material.GetInt("_Ref"));
			Assert.Equal(16, suit.GetComponentInChildren<BodysuitStencil>().MeshRenderer.material.GetInt("_Ref"));
			var next = Shelf("BodysuitRack");
			Assert.NotSame(suit, next);
			Assert.Equal(32, next.GetComponentInChildren<BodysuitPattern>().MeshRenderer.material.GetInt("_Ref"));
		}

		[Fact]
		public void TheOutfitRecordsWhatIsAppliedReplacedAndTakenOff() {
			Start();
			var outfit = Outfit(BabyName.Harvey);
			var head = Socket(Key.Head);
			var first = Shelf("Shelf_Hats");
			Drag(first, () => head.Position);
			Assert.Equal(first.CatalogPath, outfit.GetCatalogPath(Key.Head));

			var second = Shelf("Shelf_Hats");
			Drag(second, () => head.Position);
			// A second hat on the same socket replaces the first. The path updates, the first
			// leaves the outfit, detaches and is back as the shelf item.
			Assert.Equal(second.CatalogPath, outfit.GetCatalogPath(Key.Head));
			Assert.False(outfit.ContainsCatalogPath(first.CatalogPath));
			Assert.False(first.IsAttached);
			Assert.Same(first, Shelf("Shelf_Hats"));

			App.Command("wait 1");
			// Pressing on the worn hat takes it off at once: the outfit and the socket are empty,
			// the parent is Grabbed Items, the face is OnRemoveItem and the hair shows. Jack's
			// outfit stays empty.
			At("down", second.Position);
			Assert.Empty(outfit.Keys);
			Assert.Null(head.Item);
			Assert.Equal("Grabbed Items", second.transform.parent.name);
			Assert.Equal("OnRemoveItem", Baby.FaceBehaviour.name);
			Assert.True(Part(FacePartKey.Hair).enabled);
			Assert.Empty(Outfit(BabyName.Jack).Keys);
		}

		[Fact]
		public void ADroppedOrThrownItemFallsOffScreenBackToItsShelf() {
			Start();
			var hat = Shelf("Shelf_Hats");
			Drag(hat, () => new Vector2(-2, 2));
			// Released away from the baby, the hat plays the discard sound under Dropped Items. 2
			// s later it is back under Hats at (-4.5, 3).
			Assert.Contains("sound: Discard Item", m_Lines);
			Assert.Equal("Dropped Items", hat.transform.parent.name);
			App.Command("wait 2");
			Assert.Equal("Hats", hat.transform.parent.name);
			AssertNear(new Vector2(-4.5f, 3), hat.Position);
			// Mood is 4 - max(2, appeal): an appeal of 3 gives 1, and any appeal of 2 or less
			// gives 2.
			Assert.Equal((MoodKey)(4 - Mathf.Max(2, (int)hat.Appeal)), Baby.Mood);

			// Let go while still moving fast, right over the head: it does not snap.
			var thrown = Shelf("Shelf_Hats");
			var head = Socket(Key.Head);
			// The first Drag attaches this hat. The press takes it off again, and the move 3 to
			// the right is released after only 0.05 s, so the hat stays within 0.5 of the head but
			// unattached.
			Drag(thrown, () => head.Position);
			At("down", thrown.Position);
			At("move", head.Position + new Vector2(3, 0));
			App.Command("wait 0.05");
			App.Command("up");
			Assert.True((thrown.Position - head.Position).magnitude < 0.5f);
			Assert.False(thrown.IsAttached);
			Assert.Equal("Dropped Items", thrown.transform.parent.name);
		}

		[Fact]
		public void TheBabyPanicsAtAnItemNearItsBodyReactsToPokesAndGetsBored() {
			Start();
			var hat = Shelf("Shelf_Hats");
			At("down", hat.Position);
			// Held at the torso's resting end point for 1 s, the item drives panic above 0.5 under
			// a DressFaceBehaviour. 2 s after release, panic falls below 0.2.
			At("move", Baby.Torso.RestingEndPoint);
			App.Command("wait 1");
			Assert.True(Baby.PanicLevel > 0.5f, "panic " + Baby.PanicLevel);
			Assert.IsType<DressFaceBehaviour>(Baby.FaceBehaviour);
			App.Command("up");
			App.Command("wait 2");
			Assert.True(Baby.PanicLevel < 0.2f, "panic " + Baby.PanicLevel);

			// A tap 0.5 above the torso gives the poke face. After 6 s with nothing else, the baby
			// is bored and looking at a dress item.
			At("tap", (Vector2)Baby.Torso.transform.position + new Vector2(0, 0.5f));
			Assert.Equal("OnPoke", Baby.FaceBehaviour.name);
			App.Command("wait 6");
			Assert.Equal("OnBored", Baby.FaceBehaviour.name);
			Assert.NotNull(Baby.Target.GetComponent<DressItem>());
		}

		[Fact]
		public void BackInTheMenuEachBabyWearsWhatItWasGiven() {
			// Starts in the menu. Tapping 0.8 above Harvey enters Dress within the 5 s wait.
			Start("DressMenu", wait: 0.5f);
			Vector2 harvey = GameObject.Find("Baby_Harvey").transform.position + new Vector3(0, 0.8f);
			At("tap", harvey);
			App.Command("wait 5");
			var hat = Shelf("Shelf_Hats");
			string path = hat.CatalogPath;
			Drag(hat, () => Socket(Key.Head).Position);
			// Home returns to the menu. Harvey wears exactly the one hat, attached and no longer
			// touchable, and Jack wears nothing.
			At("tap", GameObject.Find("HomeButton").transform.position);
			App.Command("wait 2");
			Assert.Contains("scene: Dress -> DressMenu", m_Lines);
			var worn = GameObject.Find("Baby_Harvey").GetComponentsInChildren<DressItem>();
			Assert.Single(worn);
			Assert.Equal(path, worn[0].CatalogPath);
			Assert.True(worn[0].IsAttached);
			Assert.False(worn[0].IsTouchEnabled);
			Assert.Empty(GameObject.Find("Baby_Jack").GetComponentsInChildren<DressItem>());

			// Back in Dress, the head socket holds the same hat, and the shelf shows a different
			// one.
			At("tap", harvey);
			App.Command("wait 5");
			Assert.Equal(path, Socket(Key.Head).Item.CatalogPath);
			Assert.NotEqual(path, Shelf("Shelf_Hats").CatalogPath);
		}

		[Fact]
		public void TheContinueButtonFiresOnASecondTapAfterTheGuard() {
			Start();
			var button = Object.FindObjectOfType<ContinueButton>();
			Vector2 at = button.TouchArea.transform.position;
			// A first tap arms the button, and a tap elsewhere disarms it. An arm left for 2 s
			// lapses, and two taps in a row do not fire. Arming and tapping again 0.5 s later
			// fires.
			At("tap", at);
			Assert.Equal(ContinueButton.States.Armed, button.State);
			At("tap", new Vector2(0, 2));
			Assert.Equal(ContinueButton.States.Showing, button.State);
			At("tap", at);
			App.Command("wait 2");
			Assert.Equal(ContinueButton.States.Showing, button.State);
			At("tap", at);
			At("tap", at);
			Assert.Equal(ContinueButton.States.Showing, button.State);
			At("tap", at);
			App.Command("wait 0.5");
			At("tap", at);
			App.Command("wait 2");
			Assert.Contains("scene: Dress -> DressMenu", m_Lines);
		}

		[Fact]
		public void ASocketIsChosenBySharedKeySpeedDistanceAndNearness() {
			Start();
			var controller = Object.FindObjectOfType<DressSceneController>();
			// The private method is found by name through reflection. Each call gets a fresh List
			// copy of the sockets.
			MethodInfo test = typeof(DressSceneController).GetMethod("TestItemAgainstSockets", BindingFlags.NonPublic | BindingFlags.Instance);
			Func<DressItem, DressItemSocket[], DressItemSocket> choose = (i, s) => (DressItemSocket)test.Invoke(controller, new object[] { i, new List<DressItemSocket>(s) });
			DressItemSocket head = Socket(Key.Head), eyes = Socket(Key.Eyes), face = Socket(Key.Face);
			// Layout on x: face at -0.25, head at 0.2, eyes at 0.25. The item may take eyes or
			// face.
			eyes.Position = new Vector2(0.25f, 0);
			face.Position = new Vector2(-0.25f, 0);
			head.Position = new Vector2(0.2f, 0);
			var item = Shelf("Shelf_Disguises");
			item.SocketKeys = (int)(Key.Eyes | Key.Face);

			// At 0.1 the head is nearest at 0.1 but does not share a key, so eyes at 0.15 beat
			// face at 0.35.
			item.Position = new Vector2(0.1f, 0);
			Assert.Same(eyes, choose(item, new[] { head, face, eyes }));
			// At 0 the eyes and face are both 0.25 away, and the one listed first wins.
			item.Position = Vector2.zero;
			Assert.Same(face, choose(item, new[] { eyes, face }));
			Assert.Same(eyes, choose(item, new[] { face, eyes }));
			item.SocketKeys = (int)Key.Head;
			Assert.Same(head, choose(item, new[] { eyes, face, head }));
			// A body-only item shares no key with these sockets, so none is chosen.
			item.SocketKeys = (int)Key.Body;
			Assert.Null(choose(item, new[] { eyes, face, head }));

			item.SocketKeys = (int)Key.Eyes;
			// With the eyes at 0.25, an item at 0.74 is 0.49 away and accepted, while 0.76 is 0.51
			// away and rejected.
			item.Position = new Vector2(0.74f, 0);
			Assert.Same(eyes, choose(item, new[] { eyes }));
			item.Position = new Vector2(0.76f, 0);
			Assert.Null(choose(item, new[] { eyes }));
			item.Position = eyes.Position;
			// Sitting on the socket, a speed of 0.049 along x is accepted, and 0.051 downward is
			// rejected.
			item.Velocity = new Vector2(0.049f, 0);
			Assert.Same(eyes, choose(item, new[] { eyes }));
			item.Velocity = new Vector2(0, -0.051f);
			Assert.Null(choose(item, new[] { eyes }));
		}
	}
}
