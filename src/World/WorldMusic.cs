/*
 * Keeps one looping AudioSource per mapped music track and sets their volumes every frame. The
 * volumes come from the camera's horizontal position relative to the registered music regions,
 * unless override settings are present. Regions register themselves through Add and Remove, and
 * Start creates the sources at volume 0. Update builds a target volume per track id, where Play
 * settings combine by maximum and Attenuate settings combine by minimum as multipliers;
 * UpdateVolume then eases each source toward its target. The Current accessor finds or
 * instantiates a persistent instance, so the first caller creates it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SagoDebug;


namespace JaltaRen.World {
    public class WorldMusic : MonoBehaviour {

        #region Types

        [Serializable]
        public enum MusicTrackId
        {
            Main = 0,
            Outdoor,
            Dance,
        }

        /// <summary>
        /// For Play, Volume is the track's target at full fade. For Attenuate, it is the level the
        /// track is scaled down to at full fade. Update builds fresh instances for region mixing,
        /// so a region's own settings are never changed by mixing.
        /// </summary>
        [Serializable]
        public class MusicTrackSetting
        {
            public MusicTrackId TrackId;
            [Range(0f,1f)]
            public float Volume;
            public MusicSettingOperation Operation;

            public MusicTrackSetting(MusicTrackId trackId, float volume)
            {
                TrackId = trackId;
                Volume = volume;
            }
        }

        [Serializable]
        public class MusicTrackMapping
        {
            public MusicTrackId TrackId;
            public AudioClip AudioClip;
        }

        [Serializable]
        public enum MusicSettingOperation
        {
            Play = 0,
            Attenuate = 1
        }

        #endregion


        #region Inspector

        [SerializeField]
        protected List<MusicTrackMapping> m_MusicTracks;

        #endregion


        #region Static Variables and Properties

        /// <summary>
        /// Cached instance behind Current, shared by every caller in the process.
        /// </summary>
        protected static WorldMusic s_Current = null;
        public static WorldMusic Current 
        {
            get 
            {
                // Outside play mode this returns null, so edit-mode access creates nothing.
                if (!Application.isPlaying)
                {
                    return null;
                }

                // IsQuitting blocks re-creation during shutdown. Without it, regions calling
                // Current from OnDisable could instantiate a new music object.
                if (!IsQuitting && s_Current == null)
                {
                    s_Current = GameObject.FindObjectOfType<WorldMusic>();

                    if (s_Current == null)
                    {
                        // Falls back to the World/Music prefab from Resources, which must carry a
                        // WorldMusic component. Instantiate runs Awake straight away, so
                        // AllRegions already exists when the caller goes on to Add.
                        GameObject root = GameObject.Instantiate(Resources.Load<GameObject>("World/Music"));
                        root.name = "Music";
                        DontDestroyOnLoad(root);
                        s_Current = root.GetComponent<WorldMusic>();
                    }
                }

                return s_Current;
            }
        }

        protected static bool IsQuitting { get; set; }

        #endregion


        #region Instance Variables

        protected HashSet<WorldMusicRegion> AllRegions { get; set; }
        protected Dictionary<MusicTrackId, AudioSource> AudioSources { get; set; }

        /// <summary>
        /// Holds the caller's MusicTrackSetting objects themselves, keyed by track id.
        /// </summary>
        protected Dictionary<MusicTrackId, MusicTrackSetting> OverrideSettings { get; set; }

        #endregion


        #region Properties

        protected List<MusicTrackMapping> MusicTracks { get { return m_MusicTracks; } }

        /// <summary>
        /// Returns null when there is no scene controller or camera controller. In that case region
        /// mixing is skipped, and every track without an override is driven to 0.
        /// </summary>
        protected Transform WorldCameraTransform {
            get {
                if (WorldSceneController.Current && WorldSceneController.Current.CameraController) {
                    return WorldSceneController.Current.CameraController.Transform;
                }
                else {
                    return null;
                }
            }
        }

        #endregion


        #region Lifecycle

        protected virtual void Awake() {
            AllRegions = new HashSet<WorldMusicRegion>();
            AudioSources = new Dictionary<MusicTrackId, AudioSource>();
            OverrideSettings = new Dictionary<MusicTrackId, MusicTrackSetting>();
        }
        

        protected virtual void Start() {
            // Duplicate track ids in the mapping list are ignored after the first. Each source
            // starts playing and looping at volume 0, so Update mixes by volume alone rather than
            // starting and stopping clips.
            foreach (var mapping in MusicTracks) {
                if (!AudioSources.ContainsKey(mapping.TrackId)) {
                    GameObject go = new GameObject("Audio Source - " + mapping.TrackId.ToString());
                    go.transform.parent = transform;
                    AudioSource src = go.AddComponent<AudioSource>();
                    src.clip = mapping.AudioClip;
                    src.volume = 0f;
                    src.loop = true;
                    src.Play();
                    AudioSources.Add(mapping.TrackId, src);
                }
            }

            DevUI.AddDebugOnGUI("Music", this, DebugOnGUI, false, false);
        }


        protected virtual void Update() {
            // Any override setting suppresses all region-based mixing; tracks missing from the
            // overrides are then driven to 0 below, in a copy, so the overrides stay as set.
            var settings = new Dictionary<MusicTrackId, MusicTrackSetting>(OverrideSettings);


            Transform worldCameraTransform = WorldCameraTransform;
            // Region mixing needs both a camera and no overrides. With no camera and no overrides,
            // settings stays empty and every track fades to 0.
            if (worldCameraTransform != null && OverrideSettings.Count <= 0) {


                settings = new Dictionary<MusicTrackId, MusicTrackSetting>();

                Dictionary<MusicTrackId, MusicTrackSetting> attenuation = new Dictionary<MusicTrackId, MusicTrackSetting>();


                float worldCameraTransformPositionX = worldCameraTransform.position.x;

                foreach (var region in AllRegions) {
                    // The trigger span extends half a fade distance past each edge, and each ramp
                    // covers a full FadeDistance from that end. For example, edges at 10 and 30
                    // with FadeDistance 6 give leftX 7 and rightX 33, with ramps over 7..13 and
                    // 27..33.
                    float halfFadeDistance = region.FadeDistance * 0.5f;
                    float leftX = region.LeftEdge.position.x - halfFadeDistance;
                    float rightX = region.RightEdge.position.x + halfFadeDistance;
                    // When leftX lies right of rightX, the region spans the wrap seam. The camera
                    // is then inside when it is right of leftX or left of rightX.
                    bool isOverTheTop = leftX > rightX;

                    if ( (!isOverTheTop && worldCameraTransformPositionX > leftX && worldCameraTransformPositionX < rightX) || (isOverTheTop && (worldCameraTransformPositionX < rightX || worldCameraTransformPositionX > leftX)) ) {

                        foreach (var setting in region.MusicSettings) {
                            float fade;


                            if (isOverTheTop) {
                                // Across the seam the larger of the two ramps is used. For
                                // example, leftX 95, rightX 5 and FadeDistance 6 with the camera
                                // at 98 give InverseLerp(95,101,98) = 0.5 and 1 -
                                // InverseLerp(-1,5,98) = 0, so fade is 0.5.
                                fade = Mathf.Max(Mathf.InverseLerp(leftX, leftX + region.FadeDistance, worldCameraTransformPositionX), 1f - Mathf.InverseLerp(rightX - region.FadeDistance, rightX, worldCameraTransformPositionX));
                            }
                            else {
                                // Inside the left ramp the fade rises from 0 at leftX; inside the
                                // right ramp it falls to 0 at rightX. When the span is shorter
                                // than two fade distances, the left ramp takes precedence.
                                if (worldCameraTransformPositionX < leftX + region.FadeDistance) {
                                    fade = Mathf.InverseLerp(leftX, leftX + region.FadeDistance, worldCameraTransformPositionX);
                                }
                                else if (worldCameraTransformPositionX > rightX - region.FadeDistance) {
                                    fade = 1f - Mathf.InverseLerp(rightX - region.FadeDistance, rightX, worldCameraTransformPositionX);
                                }
                                else {
                                    fade = 1f;
                                }
                            }


                            // Shapes the linear ramp with a quarter sine, so a fade of 0.5 becomes
                            // sin(pi/4), about 0.71.
                            fade = Mathf.Clamp01(Mathf.Sin(fade * 0.5f * Mathf.PI));


                            // Play targets from overlapping regions combine by maximum, so the
                            // loudest contribution for a track wins.
                            if (setting.Operation == MusicSettingOperation.Play) {
                                float v = setting.Volume * fade;
                                if (settings.ContainsKey(setting.TrackId)) {
                                    float oldV = settings[setting.TrackId].Volume;
                                    settings[setting.TrackId].Volume = Mathf.Max(v, oldV);
                                }
                                else {
                                    settings.Add(setting.TrackId, new MusicTrackSetting(setting.TrackId, v));
                                }
                            }
                            else if (setting.Operation == MusicSettingOperation.Attenuate) {
                            
                                // Maps fade 0 to a multiplier of 1 and full fade to
                                // setting.Volume. With Volume 0.2 and fade 0.5, the multiplier is
                                // 1 - 0.5 * 0.8 = 0.6. Overlapping attenuations keep the smallest
                                // multiplier.
                                float v = (1f - fade * (1f - setting.Volume));

                                if (attenuation.ContainsKey(setting.TrackId)) {
                                    float oldV = attenuation[setting.TrackId].Volume;
                                    attenuation[setting.TrackId].Volume = Mathf.Min(v, oldV);
                                }
                                else {
                                    attenuation.Add(setting.TrackId, new MusicTrackSetting(setting.TrackId, v));
                                }


                            }

                        }
                    }
                }

                // Attenuation scales only tracks that some region plays. An attenuated track with
                // no Play entry gets its 0 from the fill below.
                foreach (var setting in settings.Values) {
                    if (attenuation.ContainsKey(setting.TrackId)) {
                        setting.Volume *= attenuation[setting.TrackId].Volume;
                    }
                }
            }

            // Ensure there is an entry for every TrackId, defaulting to 0 if no setting has been assigned
            foreach (MusicTrackId trackId in Enum.GetValues(typeof(MusicTrackId))) {
                if (!settings.ContainsKey(trackId)) {
                    settings.Add(trackId, new MusicTrackSetting(trackId, 0f));
                }
            }


            // AudioSources is indexed by every enum value, but Start creates sources only for
            // mapped ids. Each MusicTrackId must therefore appear in m_MusicTracks, or the
            // dictionary indexer throws.
            foreach (var setting in settings.Values) {
                UpdateVolume(AudioSources[setting.TrackId], setting.Volume);
            }
        }


        /// <summary>
        /// Sets the static flag that stops Current from creating a new instance during shutdown.
        /// </summary>
        protected virtual void OnApplicationQuit() {
            IsQuitting = true;
        }
        #endregion


        #region Routines

        public void Add(WorldMusicRegion musicRegion) {
            AllRegions.Add(musicRegion);
        }


        public void Remove(WorldMusicRegion musicRegion) {
            AllRegions.Remove(musicRegion);
        }


        /// <summary>
        /// Replaces all overrides at once. The first setting for a track id wins and later
        /// duplicates are dropped. The objects are stored by reference, so edits the caller makes
        /// to them afterwards change the mix.
        /// </summary>
        public void SetOverrideSettings(List<MusicTrackSetting> settings) {
            ClearOverrideSettings();
            foreach (var setting in settings) {
                if (!OverrideSettings.ContainsKey(setting.TrackId)) {
                    OverrideSettings.Add(setting.TrackId, setting);
                }
            }
        }


        public void ClearOverrideSettings() {
            OverrideSettings.Clear();
        }


        /// <summary>
        /// Registered with DevUI in Start. Shows each source's current volume in a 200x100 box at
        /// the bottom-right of the screen.
        /// </summary>
        protected virtual void DebugOnGUI() {
            GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 100, 200, 100), GUI.skin.box);
            foreach (var src in AudioSources) {
                GUILayout.Label(string.Format("{0}: {1:F2}", src.Key, src.Value.volume));
            }
            GUILayout.EndArea();
        }

        /// <summary>
        /// Moves half the remaining distance per call and snaps once within 0.01. Going from 0
        /// toward 1, the volume passes 0.5, 0.75, 0.875 and so on, and reaches exactly 1 on the
        /// eighth call.
        /// </summary>
        protected virtual void UpdateVolume(AudioSource src, float volume) {
            const float kEpsilon = 0.01f;
            const float kDamping = 0.5f;
            if (Mathf.Abs(src.volume - volume) < kEpsilon) {
                src.volume = volume;
            }
            else {
                src.volume += (volume - src.volume) * kDamping;
            }
        }

        #endregion
    }
}
