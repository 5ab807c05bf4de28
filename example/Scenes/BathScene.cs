/*
 * Builds the bath scene in code and registers the soap assets that its overlays use.
 * RegisterAssets supplies sud and tile factories under paths that Baby later loads with
 * Resources.Load, so it must run before Build, which App.Start ensures. Build places the camera,
 * controllers, sounds and home button, and dresses every baby with shadow, head and soap overlays.
 * It then adds the tub with its bubble and splash pools, the toy stash, the sponge and the hose.
 * The hose stream is wired to the splash, spray and tub bubble controllers.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Bath;
using JaltaRen.Utils;
using SagoAudio;
using SagoTouch;

namespace JaltaRen.Example {
	// The bath: sponge and lather, hose and rinse, toys in the tub. Camera 2.5 high;
	// water line at y -0.9, floating items 0.2 deep; the baby's feet at y -1.7.
	public static class BathScene {
		/// <summary>
		/// The sponge, the soap tiles and the hose stream drops are all put on this layer.
		/// </summary>
		const int SoapLayer = 8;
		/// <summary>
		/// Each of these becomes a 0.5 s one-shot entry; Build adds Scrub and Hose Spray afterwards
		/// as 2 s loops.
		/// </summary>
		static readonly string[] Sounds = { "Drop Toy", "Pick Up Toy", "Pick Up Sponge", "Toy Emerge" };

		public static void RegisterAssets() {
			Host.RegisterAsset("Bath/BodySoapSud", () => Sud<BodySoapSud>("BodySoapSud"));
			Host.RegisterAsset("Bath/FaceSoapSud", () => Sud<FaceSoapSud>("FaceSoapSud"));
			Host.RegisterAsset("Bath/BodySoapTile", () => Tile<BodySoapTile>("BodySoapTile", 0.25f));
			Host.RegisterAsset("Bath/FaceSoapTile", () => Tile<FaceSoapTile>("FaceSoapTile", 0.2f));
		}

		/// <summary>
		/// T must derive from BodySoapSud, so the face sud shares these scale and particle
		/// settings.
		/// </summary>
		static GameObject Sud<T>(string name) where T : BodySoapSud {
			var go = new GameObject(name);
			Art.Quad(go, "Soap", 0.12f, 0.12f);
			var sud = go.AddComponent<T>();
			sud.MinScale = 0.2f;
			sud.FullScale = 1;
			sud.ScaleResponse = 0.1f;
			sud.ScaleTolerance = 0.005f;
			sud.NumParticles = 3;
			return go;
		}

		/// <summary>
		/// A tile has no mesh, only a size x size 2D box collider on the soap layer; the body
		/// tile's 0.25 matches the body overlay's TileSize.
		/// </summary>
		static GameObject Tile<T>(string name, float size) where T : BodySoapTile {
			var go = new GameObject(name);
			go.layer = SoapLayer;
			go.AddComponent<T>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
			return go;
		}

		public static void Build() {
			// Orthographic size 2.5 gives a view 5 units tall, from y -2.5 to 2.5.
			Art.Camera(null, 2.5f);
			var scene = new GameObject("BathScene");
			scene.AddComponent<BathSceneController>();
			var behaviour = scene.AddComponent<BathBehaviourController>();
			behaviour.MinExpressionDuration = 1;
			behaviour.WinceDuration = 1;
			behaviour.TimeUntilBored = 6;
			var sound = Art.Child(scene.transform, "BathSound");
			sound.AddComponent<BathSoundController>();
			var set = Art.Sounds(sound.transform, "AudioSet", Sounds);
			foreach (string name in new[] { "Scrub", "Hose Spray" }) set.Entries.Add(new AudioSetEntry { Name = name, Clip = Art.Clip(name, 2), Loop = true });
			// The home button goes near the top edge (y 2.1 of 2.5), 0.5 wide, at z 0 with touch
			// priority 0.
			Art.HomeButton(scene.transform, -2.9f, 2.1f, 0.5f, 0, 0);

			// Tub returns its bubble controller so that Hose can hand it to the stream.
			foreach (GameObject baby in Rig.Babies(scene.transform, 0, -1.7f)) Baby(baby);
			var bubbles = Tub(scene.transform);
			Stash(scene.transform);
			// Item puts the bottom marker 0.125 below the sponge's y of -0.975, which is -1.1: the
			// water line at -0.9 minus the 0.2 float depth.
			var sponge = Item<BathSponge>(scene.transform, "Sponge", -2.2f, -0.975f, 0.4f, 0.25f, 0.125f);
			sponge.gameObject.layer = SoapLayer;
			sponge.BubbleSpacing = 0.2f;
			sponge.BubbleScale = 0.7f;
			sponge.BubbleVelocityTransfer = 0.3f;
			Hose(scene.transform, bubbles);
		}

		static void Baby(GameObject baby) {
			// Extra face behaviours are added by name; OnWash has duration 0, so it runs until
			// another behaviour replaces it.
			Rig.Face<FollowFaceBehaviour>(baby, "OnGrabItem", 3);
			Rig.Face<FollowFaceBehaviour>(baby, "OnSplashItem", 2);
			Rig.Face<AvoidFaceBehaviour>(baby, "OnWash");
			Rig.Face<FaceBehaviour>(baby, "OnWashEnd", 1.5f);
			Rig.Face<FaceBehaviour>(baby, "OnPoke", 1.5f);
			var head = baby.GetComponentInChildren<Head>(true);
			var torso = baby.GetComponentInChildren<Torso>(true);

			// The head's hit box sits on a separate overlay object linked to the Head part.
			var headOverlay = Art.Child(baby.transform, "HeadColliderOverlay").AddComponent<HeadColliderOverlay>();
			headOverlay.BodyPart = head;
			var box = headOverlay.gameObject.AddComponent<BoxCollider2D>();
			box.size = new Vector2(0.9f, 1.2f);
			box.offset = new Vector2(0, 0.1f);

			// The overlay z values set the draw order: the shadow sits 0.05 behind the baby, while
			// body soap at -0.03 and face soap at -0.05 sit in front.
			var shadow = Art.Child(baby.transform, "BathShadowOverlay_Torso", 0, 0, 0.05f).AddComponent<BathShadowOverlay>();
			shadow.BodyPart = torso;
			Art.Quad(Art.Child(shadow.transform, "Shadow"), "Shadow", 0.9f, 0.3f);

			var body = Art.Child(baby.transform, "BodySoapOverlay_Torso", 0, 0, -0.03f).AddComponent<BodySoapOverlay>();
			body.BodyPart = torso;
			body.TileSize = 0.25f;
			body.SudAsset = Resources.Load<GameObject>("Bath/BodySoapSud").GetComponent<BodySoapSud>();
			body.TileAsset = Resources.Load<GameObject>("Bath/BodySoapTile").GetComponent<BodySoapTile>();
			var markers = Art.Child(body.transform, "Markers");
			body.SudContainer = Art.Child(body.transform, "Suds").transform;
			body.TileContainer = Art.Child(body.transform, "Tiles").transform;
			for (int i = 0; i < 6; i++) {
				// The six markers form a 3 x 2 grid. x is -0.25, 0 or 0.25 by i % 3, and y is 0.45
				// or 0.65 by i / 3, so i = 4 gives (0, 0.65).
				var marker = Art.Child(markers.transform, "Marker", -0.25f + 0.25f * (i % 3), 0.45f + 0.2f * (i / 3));
				Art.Quad(marker, "Marker", 0.1f, 0.1f);
				marker.AddComponent<BodySoapMarker>().FullScale = 1.5f;
			}

			var face = Art.Child(baby.transform, "FaceSoapOverlay", 0, 0, -0.05f).AddComponent<FaceSoapOverlay>();
			face.Face = baby.GetComponentInChildren<Face>(true);
			face.Radius = 0.35f;
			face.TileSize = 30;
			face.SudAsset = Resources.Load<GameObject>("Bath/FaceSoapSud").GetComponent<FaceSoapSud>();
			face.TileAsset = Resources.Load<GameObject>("Bath/FaceSoapTile").GetComponent<FaceSoapTile>();
			face.Sockets = Art.Child(face.transform, "Sockets").transform;
			face.SudContainer = Art.Child(face.transform, "Suds").transform;
			face.TileContainer = Art.Child(face.transform, "Tiles").transform;
			for (int i = 0; i < 9; i++) {
				var socket = Art.Child(face.Sockets, "Socket").AddComponent<FaceSoapSocket>();
				Art.Quad(socket.gameObject, "Socket", 0.08f, 0.08f);
				// The nine sockets form a 3 x 3 grid of angles. Polar is -40, -10 or 20 by i / 3,
				// and azimuthal is -50, 0 or 50 by i % 3, so i = 5 gives -10 and 50.
				socket.PolarAngle = -40 + 30 * (i / 3);
				socket.AzimuthalAngle = -50 + 50 * (i % 3);
				socket.Radius = 0.35f;
				socket.FullScale = 0.8f;
				// This is called only after the angles and radius are set.
				socket.ApplySphericalCoords();
			}
		}

		static TubBubbleController Tub(Transform parent) {
			// The tub's centre is at y -1.6 and it is 1.8 tall. The foam, 0.7 above that centre,
			// sits at -0.9, the water line.
			var tub = Art.Child(parent, "Tub", 0, -1.6f, 0.2f);
			tub.AddComponent<Tub>();
			Art.Quad(tub, "Tub", 6.7f, 1.8f);
			var foam = Art.Child(tub.transform, "Foam", 0, 0.7f, -0.2f);
			Art.Quad(foam, "Foam", 7, 0.3f);
			var bob = foam.AddComponent<TubFoam>();
			bob.BobAmplitude = 0.02f;
			bob.BobPeriod = 2;
			bob.RockAmplitude = 1;
			bob.RockPeriod = 3;
			bob.RockPhase = 0.25f;
			// Five markers span the 7-wide foam at x -3.5, -1.75, 0, 1.75 and 3.5.
			for (int i = 0; i < 5; i++) Art.Child(foam.transform, "SurfaceMarker", -3.5f + 1.75f * i, 0).AddComponent<TubFoamSurfaceMarker>();

			var bubbles = Art.Child(tub.transform, "Bubbles", 0, 0, -0.3f).AddComponent<TubBubbleController>();
			bubbles.StrengthX = 1;
			bubbles.StrengthY = 1;
			bubbles.StrengthDeviation = 0.5f;
			bubbles.Spread = 1;
			bubbles.Spacing = 0.1f;
			// TubBubble's own fields are set here on the returned template element.
			var bubble = Pool<TubBubblePool, TubBubble>(bubbles.transform, "Bubble", 0.1f, 0, 1, -1.5f);
			bubble.Lift = 0.0005f;
			bubble.LiftDeviation = 0.5f;
			bubble.Resistance = 0.1f;
			bubble.Duration = 1.5f;
			bubble.DurationDeviation = 0.3f;

			var splash = Art.Child(tub.transform, "Splash", 0, 0, -0.3f).AddComponent<TubSplashController>();
			splash.InputSpeedThreshold = 0.02f;
			splash.InputSpeedLimit = 0.1f;
			splash.StrengthX = 0.5f;
			splash.StrengthY = 0.8f;
			splash.StrengthDeviation = 0.5f;
			splash.Spread = 1;
			splash.Spacing = 0.1f;
			Pool<TubSplashParticlePool, TubSplashParticle>(splash.transform, "Droplet", 0.06f, 0.003f, 1, -1.2f);
			return bubbles;
		}

		// A pool under parent with one template element: a w x w droplet mesh, base fields set.
		static TElement Pool<TPool, TElement>(Transform parent, string name, float w, float gravity, float scale, float floor)
			where TPool : Component where TElement : Component {
			var pool = Art.Child(parent, name + "Pool").AddComponent<TPool>();
			var go = Art.Child(pool.transform, name);
			Art.Quad(go, name, w, w);
			var element = go.AddComponent<TElement>();
			// Element types that are not TubSplashParticle skip this block; their callers set
			// fields on the returned element instead.
			var particle = element as TubSplashParticle;
			if (particle) {
				particle.Gravity = gravity;
				particle.Scale = scale;
				particle.ScaleDeviation = 0.3f;
				particle.SquishAmount = 0.2f;
				particle.SquishPeriod = 0.5f;
				particle.SquishPeriodDeviation = 0.3f;
				particle.Floor = floor;
			}
			return element;
		}

		static void Stash(Transform parent) {
			var stash = Art.Child(parent, "ToyStash", 2.2f, -0.95f).AddComponent<BathToyStash>();
			// Duck, Boat and Ball all start at the stash origin, (2.2, -0.95). Their bottom
			// markers 0.15 below come to -1.1, the same float depth as the sponge.
			foreach (string name in new[] { "Duck", "Boat", "Ball" }) Item<BathToy>(stash.transform, name, 0, 0, 0.35f, 0.3f, 0.15f);
		}

		static T Item<T>(Transform parent, string name, float x, float y, float w, float h, float bottom) where T : BathItem {
			var go = Art.Child(parent, name, x, y, -0.1f);
			Art.Quad(go, name, w, h);
			Art.Child(go.transform, "Bottom", 0, -bottom).AddComponent<BathItemBottomMarker>();
			var item = go.AddComponent<T>();
			item.DragResponse = 0.5f;
			item.Gravity = 0.002f;
			item.Buoyancy = 0.01f;
			item.Resistance = 0.2f;
			item.BubbleSpacing = 0.5f;
			item.BubbleScale = 1;
			go.AddComponent<TouchArea>().Priority = 100;
			return item;
		}

		static void Hose(Transform parent, TubBubbleController bubbles) {
			var hose = Art.Child(parent, "Hose");
			// The anchor is at y 2.35, just above the 2.5 top edge would be 0.15 lower; the nozzle
			// starts 0.75 below it, against a resting length of 0.5.
			var anchor = Art.Child(hose.transform, "Anchor", 1.8f, 2.35f, -0.1f).AddComponent<HoseAnchor>();
			Art.Quad(anchor.gameObject, "Anchor", 0.3f, 0.15f);
			anchor.Damping = 0.05f;
			anchor.Strength = 0.008f;
			anchor.RestingLength = 0.5f;
			var nozzle = Item<HoseNozzle>(hose.transform, "Nozzle", 1.8f, 1.6f, 0.16f, 0.3f, 0.17f);
			// Unlike the toys and sponge, the nozzle gets zero buoyancy.
			nozzle.Buoyancy = 0;
			nozzle.Anchor = anchor;
			var ropeGo = Art.Child(hose.transform, "Rope");
			ropeGo.AddComponent<MeshFilter>();
			ropeGo.AddComponent<MeshRenderer>();
			var rope = ropeGo.AddComponent<RopeDrawer>();
			rope.StartAnchor = anchor.transform;
			rope.EndAnchor = nozzle.transform;
			rope.SelfManaged = false;
			rope.RopeJoints = 10;
			rope.Thickness = 0.03f;
			rope.Material = Art.Material("Hose");
			rope.Gravity = 0.01f;
			rope.Slack = 0.12f;
			rope.Stiffness = 0.8f;
			rope.Damping = 0.1f;
			rope.CircleFidelity = 16;
			nozzle.Rope = rope;

			var splash = Art.Child(hose.transform, "Splash", 0, 0, -0.2f).AddComponent<HoseSplashController>();
			splash.SpreadX = 0.05f;
			splash.SpreadY = 0.05f;
			Pool<HoseSplashParticlePool, HoseSplashParticle>(splash.transform, "SplashBlob", 0.1f, 0.0005f, 1, -1.5f);

			var spray = Art.Child(hose.transform, "Spray", 0, 0, -0.2f).AddComponent<HoseSprayController>();
			spray.Nozzle = nozzle;
			spray.TriggerResponse = 0.05f;
			spray.TriggerThreshold = 0.3f;
			spray.FramesBetweenParticles = 3;
			spray.SpreadAngle = 10;
			spray.SpreadDistance = 0.05f;
			// Spray drops get StartSpeed set directly on the returned template.
			Pool<HoseSprayParticlePool, HoseSprayParticle>(spray.transform, "SprayDrop", 0.05f, 0.002f, 0.8f, -1).StartSpeed = 0.03f;

			var stream = Art.Child(hose.transform, "Stream", 0, 0, -0.2f).AddComponent<HoseStreamController>();
			stream.Nozzle = nozzle;
			stream.SplashController = splash;
			stream.SprayController = spray;
			// The stream needs the splash and spray controllers created above and the tub's bubble
			// controller, so Hose must run after Tub.
			stream.BubbleController = bubbles;
			stream.FramesBetweenParticles = 2;
			stream.SecondsBetweenBubbles = 0.3f;
			stream.BubbleProbability = 0.5f;
			var drop = Pool<HoseStreamParticlePool, HoseStreamParticle>(stream.transform, "StreamDrop", 0.06f, 0, 1, 0);
			// Stream drops go on the soap layer, like the sponge.
			drop.gameObject.layer = SoapLayer;
			drop.Scale = 1;
			drop.ScaleDeviation = 0.2f;
			drop.GrowthRate = 1.02f;
			drop.StartSpeed = 0.04f;
			drop.Gravity = 0.003f;
			drop.Floor = -1;
		}
	}
}
