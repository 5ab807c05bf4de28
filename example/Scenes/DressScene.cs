/*
 * Builds the dress scene and, through RegisterAssets, the item catalog prefab. Build sets up the
 * controller and behaviour tuning, the scaled babies, the grab and drop depth groups, an empty
 * stash for each category shelf and the swinging bodysuit rack. It then adds the continue button
 * from Resources. Baby swaps each rig's idle body behaviour for the dress one, sets the head's
 * stencil bits and adds sockets; Sockets is public because the menu uses it too. Catalog builds
 * categories, season sets and items through Element, Item, MaskedHat, Bodysuit and Stencil.
 */
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Dress;
using JaltaRen.Utils;
using SagoTouch;

namespace JaltaRen.Example {
	// The dress scene: the chosen baby in the middle with sockets on its overlays, shelves
	// named after the catalog's categories left and right, the bodysuit rack, the home and continue buttons.
	public static class DressScene {
		static readonly string[] Sounds = { "Item Reveal", "Grab Item", "Apply Item", "Discard Item", "Take Photo", "Photo Out" };
		const int ItemLayer = 9; // "DressItems" in the content's layer table
		const int ItemPriority = 60; // above the puppet's own touches (50)

		public static void RegisterAssets() {
			// Passes Catalog itself, not its result, so the catalog is built only when Host calls
			// it for that path.
			Host.RegisterAsset("Dress/DressItemCatalog", Catalog);
		}

		public static void Build() {
			var controller = new GameObject("DressSceneController").AddComponent<DressSceneController>();
			Transform root = controller.transform;
			var behaviour = root.gameObject.AddComponent<DressBehaviourController>();
			behaviour.MinExpressionDuration = 0.5f;
			behaviour.TimeUntilBored = 4;
			behaviour.PanicResponse = 0.1f;
			behaviour.PanicFalloff = 0.2f;
			root.gameObject.AddComponent<DressSoundController>();
			root.gameObject.AddComponent<ResetAppThemeOnApplicationPause>();
			Art.Camera(root);
			Art.Sounds(root, "AudioSet", Sounds);
			Art.HomeButton(root, -5.8f, 4.2f);

			// Scaled up so that the sockets of one baby lie apart by more than the item sizes.
			var babies = Art.Child(root, "Babies", 0, -4);
			babies.transform.localScale = Vector3.one * 1.75f;
			var all = Rig.Babies(babies.transform, 0, 0);
			// The loop index becomes each baby's stencil bit in Baby.
			for (int i = 0; i < all.Length; i++) Baby(all[i], i);

			// Grabbed items group at z -3, in front of dropped items at z -2 and the shelves at z
			// -1.
			controller.GrabbedItems = Art.Child(root, "Grabbed Items", 0, 0, -3).AddComponent<DepthGroup>();
			controller.DroppedItems = Art.Child(root, "Dropped Items", 0, 0, -2).AddComponent<DepthGroup>();
			// Each shelf holds one stash named after its category. The catalog puts that
			// category's items at the matching spot, such as hats at (-4.5, 3) and disguises at
			// (4.5, 3.3).
			Stash(Art.Child(root, "Shelf_Hats", -4.5f, 3, -1).transform, "Hats");
			Stash(Art.Child(root, "Shelf_Bonnets", -4.5f, 0.5f, -1).transform, "Bonnets");
			Stash(Art.Child(root, "Shelf_Disguises", 4.5f, 3.3f, -1).transform, "Disguises");
			var rack = Art.Child(root, "BodysuitRack", 4.5f, 2.3f, -1).AddComponent<BodysuitHanger>();
			rack.Anchor = Art.Child(rack.transform, "Anchor").transform;
			rack.Gravity = 0.05f;
			rack.SwingDamping = 0.03f;
			rack.RockForce = 0.5f;
			Art.Quad(Art.Child(rack.transform, "Bar", 0, 0.1f, 0.1f), "Bar", 1.2f, 0.1f);
			// The bodysuit stash is a child of the rack, so it follows the rack's transform.
			Stash(rack.transform, "Bodysuits");

			// Instantiate appends "(Clone)" to the name, so the name is reset. Assigning parent
			// keeps the button's world position.
			var button = Object.Instantiate(Resources.Load<GameObject>("Activity/Continue Button"));
			button.name = "Continue Button";
			button.transform.parent = root;
		}

		static void Stash(Transform shelf, string category) {
			var stash = Art.Child(shelf, category);
			// Only the stash object gets the item layer; setting layer does not change its
			// children.
			stash.layer = ItemLayer;
			stash.AddComponent<DressItemStash>();
		}

		static void Baby(GameObject baby, int index) {
			// DestroyImmediate removes the old Idle at once. A plain Destroy waits until the frame
			// ends, so the old Idle would still exist beside the new one of the same name.
			Object.DestroyImmediate(baby.transform.Find("BabyRoot/Puppet/BodyBehaviours/Idle").gameObject);
			Rig.Body<DressBodyBehaviour>(baby, "Idle");
			foreach (string name in new[] { "OnGrabItem", "OnRemoveItem", "OnBored" }) Rig.Face<DressFaceBehaviour>(baby, name);
			Rig.Face<DressFaceBehaviour>(baby, "OnAttachItem", 1.5f);
			Rig.Face<DressFaceBehaviour>(baby, "OnDiscardItem", 1.5f);
			Rig.Face<FollowFaceBehaviour>(baby, "OnPoke", 1);
			// The head's stencil bit, as its material asset has it (the menu sets its own).
			var headMaterial = baby.GetComponentInChildren<Head>(true).GetComponent<MeshRenderer>().sharedMaterial;
			// Index 0 gives bit 1 and index 3 gives bit 8, so each baby's head uses its own
			// stencil bit for both reference and write mask.
			headMaterial.SetInt("_Ref", 1 << index);
			headMaterial.SetInt("_WriteMask", 1 << index);
			var root = baby.transform.Find("BabyRoot");
			var outfit = root.gameObject.AddComponent<DressOutfitApplier>();
			// The outfit's name comes from the ActivityBabyChooser on the baby's own object, and
			// touch on the outfit is enabled here, unlike in the menu.
			outfit.BabyName = baby.GetComponent<ActivityBabyChooser>().Name;
			outfit.IsTouchEnabled = true;
			Sockets(root);
		}

		// The sockets on a baby's overlays, under its DressOutfitApplier (root): the suit on the torso, the
		// hat, glasses and nose spots on the face.
		public static void Sockets(Transform root) {
			// Overlays sit in front of the puppet, the body at z -0.1 and the face at z -0.2.
			// Passing true lets GetComponentInChildren find inactive torso and face parts too.
			var body = Art.Child(root, "BodyOverlay_Torso", 0, 0, -0.1f).AddComponent<BodyPartOverlay>();
			body.BodyPart = root.GetComponentInChildren<Torso>(true);
			Socket<DressItemSocket>(body.transform, DressItemSocketKey.Body, 0, 0.4f);
			var face = Art.Child(root, "FaceOverlay", 0, 0, -0.2f).AddComponent<FaceOverlay>();
			face.Face = root.GetComponentInChildren<Face>(true);
			face.Sockets = Art.Child(face.transform, "Sockets").transform;
			// Face sockets run top to bottom: Head at 0.35, Eyes at 0.08 and Face at -0.12.
			Socket<DressItemFaceSocket>(face.Sockets, DressItemSocketKey.Head, 0, 0.35f);
			Socket<DressItemFaceSocket>(face.Sockets, DressItemSocketKey.Eyes, 0, 0.08f);
			Socket<DressItemFaceSocket>(face.Sockets, DressItemSocketKey.Face, 0, -0.12f);
		}

		static void Socket<T>(Transform parent, DressItemSocketKey key, float x, float y) where T : DressItemSocket {
			// The socket object is named after its key, such as Socket_Head, and its Items child
			// is set as its ItemContainer.
			var socket = Art.Child(parent, "Socket_" + key, x, y).AddComponent<T>();
			socket.Key = key;
			socket.ItemContainer = Art.Child(socket.transform, "Items").transform;
		}

		// The catalog prefab: category / element (season set) / item; an item's place here is its shelf spot.
		static GameObject Catalog() {
			var catalog = new GameObject("DressItemCatalog");
			catalog.AddComponent<DressItemCatalog>();
			// Hats is declared first, so its Element call creates the Hats category, and the
			// Halloween call finds and reuses it.
			Transform hats = Element(catalog, "Hats", "Standard", false), witch = Element(catalog, "Hats", "Halloween", true);
			Item<Hat>(hats, "TopHat", DressItemSocketKey.Head, -4.5f, 3, 0.9f, 0.7f).ShouldHideHair = true;
			var party = Item<Hat>(hats, "PartyHat", DressItemSocketKey.Head, -4.5f, 3, 0.6f, 0.8f);
			Art.Animator(party.gameObject, "PartyHatSpin", 3, 24, false, true);
			Item<Hat>(witch, "WitchHat", DressItemSocketKey.Head, -4.5f, 3, 1, 0.9f).ShouldHideHair = true;

			Transform bonnets = Element(catalog, "Bonnets", "Standard", false);
			MaskedHat(bonnets, "Bonnet", true);
			MaskedHat(bonnets, "Beanie", false);

			Transform disguises = Element(catalog, "Disguises", "Standard", false), masks = Element(catalog, "Disguises", "Halloween", true);
			var glasses = Item<Disguise>(disguises, "Glasses", DressItemSocketKey.Eyes, 4.5f, 3.3f, 0.8f, 0.3f);
			glasses.ShouldHideEyes = true;
			// The glasses swap art: the shelf art is the Mesh child that Item drew, while the worn
			// art is a separate child that starts hidden.
			glasses.ShelfObject = glasses.transform.Find("Mesh").gameObject;
			glasses.SocketObject = Art.Child(glasses.transform, "Worn");
			Art.Quad(glasses.SocketObject, "GlassesWorn", 0.8f, 0.3f);
			glasses.SocketObject.SetActive(false);
			Item<Disguise>(disguises, "Moustache", DressItemSocketKey.Face, 4.5f, 3.3f, 0.5f, 0.2f).ShouldHideMouth = true;
			Item<Disguise>(disguises, "ClownNose", DressItemSocketKey.Face, 4.5f, 3.3f, 0.25f, 0.25f).ShouldHideNose = true;
			// The mask's key is the bitwise OR of Eyes and Face, so one item carries two socket
			// keys.
			var mask = Item<Disguise>(masks, "Mask", DressItemSocketKey.Eyes | DressItemSocketKey.Face, 4.5f, 3.3f, 0.8f, 0.5f);
			mask.ShouldHideEyes = mask.ShouldHideNose = true;

			Transform suits = Element(catalog, "Bodysuits", "Standard", false);
			var stripes = Bodysuit(suits, "Stripes");
			// Stripes points its MeshFilter at the Pattern child that Bodysuit drew and keeps a
			// separate attach mesh.
			stripes.MeshFilter = stripes.transform.Find("Pattern").GetComponent<MeshFilter>();
			stripes.AttachMesh = Art.Mesh("StripesRobin", 0.8f, 0.9f);
			// The Dots suit gets a tail child with its own touch area at item priority and a mesh
			// pair for the baby named Robin.
			var tail = Art.Child(Bodysuit(suits, "Dots").transform, "Tail");
			Art.Quad(tail, "Tail", 0.3f, 0.3f);
			tail.AddComponent<TouchArea>().Priority = ItemPriority;
			var prop = tail.AddComponent<BodysuitProp>();
			prop.PickupMaterial = Art.Material("TailPickup");
			prop.ClosetMaterial = Art.Material("TailCloset");
			var robin = Art.Child(tail.transform, "Robin").AddComponent<BabyNameMeshPair>();
			robin.BabyName = BabyName.Robin;
			robin.Mesh = Art.Mesh("TailRobin", 0.3f, 0.2f);
			Bodysuit(Element(catalog, "Bodysuits", "Halloween", true), "Skeleton");
			return catalog;
		}

		/// <summary>
		/// Finds the category by name or creates it, then always adds a new element under it. The
		/// halloween argument decides which of the two set flags is true, so exactly one of them
		/// is.
		/// </summary>
		static Transform Element(GameObject catalog, string category, string name, bool halloween) {
			Transform parent = catalog.transform.Find(category);
			if (!parent) parent = Art.Child(catalog.transform, category).AddComponent<DressItemCatalogCategory>().transform;
			var element = Art.Child(parent, name).AddComponent<DressItemCatalogElement>();
			element.IsStandardSet = !halloween;
			element.IsHalloweenSet = halloween;
			return element.transform;
		}

		// A plain item: hit area on the root (first in its children), art on a child, shelf scale 0.8.
		static T Item<T>(Transform element, string name, DressItemSocketKey keys, float x, float y, float w, float h) where T : DressItem {
			var go = Art.Child(element, name, x, y);
			go.transform.localScale = Vector3.one * 0.8f;
			go.AddComponent<TouchArea>().Priority = ItemPriority;
			var item = go.AddComponent<T>();
			// The key flags are cast to int, so combined keys like the mask's keep both bits.
			item.SocketKeys = (int)keys;
			Art.Quad(Art.Child(go.transform, "Mesh"), name, w, h);
			return item;
		}

		static void MaskedHat(Transform element, string name, bool hideHair) {
			// Both masked hats sit at (-4.5, 0.5) to match the bonnet shelf.
			var hat = Item<MaskedHat>(element, name, DressItemSocketKey.Head, -4.5f, 0.5f, 0.9f, 0.6f);
			hat.ShouldHideHair = hideHair;
			// The renderer is read before any material change, so UnmaskedMaterial keeps the
			// quad's original material. The masked one is a stencil material with _Ref, _ReadMask
			// and _WriteMask set to 0.
			hat.MeshRenderer = hat.GetComponentInChildren<MeshRenderer>();
			hat.UnmaskedMaterial = hat.MeshRenderer.sharedMaterial;
			hat.MaskedMaterial = Stencil(name + "Masked", "_Ref", "_ReadMask", "_WriteMask");
		}

		// Hit area on the stencil (the first child), the pattern drawn inside it; both hold a stencil ref.
		static Bodysuit Bodysuit(Transform element, string name) {
			var go = Art.Child(element, name, 4.5f, 1.6f);
			go.transform.localScale = Vector3.one * 0.8f;
			var suit = go.AddComponent<Bodysuit>();
			suit.SocketKeys = (int)DressItemSocketKey.Body;
			var stencil = Art.Child(go.transform, "Stencil");
			// The stencil and the pattern each get their own material with _Ref set to 0, and the
			// pattern sits 0.01 in front of the stencil.
			Art.Quad(stencil, name + "Stencil", 0.8f, 0.9f).sharedMaterial = Stencil(name + "Stencil", "_Ref");
			stencil.AddComponent<TouchArea>().Priority = ItemPriority;
			stencil.AddComponent<BodysuitStencil>();
			var pattern = Art.Child(go.transform, "Pattern", 0, 0, -0.01f);
			Art.Quad(pattern, name + "Pattern", 0.8f, 0.9f).sharedMaterial = Stencil(name + "Pattern", "_Ref");
			pattern.AddComponent<BodysuitPattern>();
			return suit;
		}

		/// <summary>
		/// Loads the named material through Art.Material and sets each listed int property to 0
		/// before returning it. With no property names it changes nothing.
		/// </summary>
		static Material Stencil(string name, params string[] properties) {
			var material = Art.Material(name);
			foreach (string property in properties) material.SetInt(property, 0);
			return material;
		}
	}
}
