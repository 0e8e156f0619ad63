using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

namespace Gnog
{
    public class Utility
    {
        #region Screen / Input functions
        /// <summary>
        ///   Get current number of touches on main display
        /// </summary>
        public static int GetTouchCount()
        {
            int touches = 0;
            foreach (Touch t in Input.touches)
            {
                if (TouchPhase.Ended != t.phase && TouchPhase.Canceled != t.phase)
                    touches++;
            }
            return touches;
        }

        /// <summary>
        ///   Get current aspect ratio of main display
        /// </summary>
        public static ScreenRatio GetRatio()
        {
            float aspectRatio = (float)Screen.width / (float)Screen.height;

            if (0.01f > Mathf.Abs(aspectRatio - (4.0f / 3.0f)))
                return ScreenRatio.Ratio4_3;
            else if (0.01f > Mathf.Abs(aspectRatio - (16.0f / 9.0f)))
                return ScreenRatio.Ratio16_9;
            else if (0.01f > Mathf.Abs(aspectRatio - (16.0f / 10.0f)))
                return ScreenRatio.Ratio16_10;
            else
                return ScreenRatio.Unknown;
        }
        #endregion

        #region VR
        public static bool GetVrPresent() { return XRDevice.isPresent; }
        public static bool GetVrUserIsPresent() { return UserPresenceState.Present == XRDevice.userPresence; }
        public static string GetVrModel() { return XRDevice.model; }
        public static string GetVrServiceName() { return XRSettings.loadedDeviceName; }
        public static bool GetVrEnabled()
        {
            if (XRSettings.enabled)
                return true;
            return false;
        }
        public static void SetVrEnabled(bool e) { XRSettings.enabled = e; }
        #endregion // VR

        #region Platform
        public static bool IsAndroid()
        {
#if UNITY_ANDROID
            return true;
#else
            return false;
#endif
        }
        public static bool IsIos()
        {
#if UNITY_IOS
            return true;
#else
            return false;
#endif
        }
        public static bool IsLinux()
        {
#if UNITY_STANDALONE_LINUX
            return true;
#else
            return false;
#endif
        }
        public static bool IsMobile()
        {
#if UNITY_ANDROID || UNITY_IOS
            return true;
#else
            return false;
#endif
        }
        public static bool IsMacOs()
        {
#if UNITY_STANDALONE_OSX
            return true;
#else
            return false;
#endif
        }
        public static bool IsPlayStation()
        {
#if UNITY_PS4 || UNITY_PSP2
            return true;
#else
            return false;
#endif
        }
        public static bool IsStandalone()
        {
#if UNITY_STANDALONE
            return true;
#else
            return false;
#endif
        }
        public static bool IsWindows()
        {
#if UNITY_STANDALONE_WIN
            return true;
#else
            return false;
#endif
        }

        public static PlatformType GetPlatformType()
        {
#if UNITY_ANDROID || UNITY_IOS
            return PlatformType.Mobile;
#elif UNITY_STANDALONE
            return PlatformType.Standalone;
#else
            return PlatformType.None;
#endif
        }

        #endregion
        #region Game setup

        public static GameLevelFlags GameLevelToLevelFlag(GameLevel lvl)
        {
            switch (lvl)
            {
                case GameLevel.Candy:
                    return GameLevelFlags.Candy;
                case GameLevel.Elevator:
                    return GameLevelFlags.Elevator;
                case GameLevel.ForestCabin:
                    return GameLevelFlags.ForestCabin;
                case GameLevel.ForestLog:
                    return GameLevelFlags.ForestLog;
                case GameLevel.NightBedroom:
                    return GameLevelFlags.NightBedroom;
                case GameLevel.Shuttle:
                    return GameLevelFlags.Shuttle;
                case GameLevel.Synth:
                    return GameLevelFlags.Synth;
                case GameLevel.WaterCoin:
                    return GameLevelFlags.WaterCoin;
                case GameLevel.WaterSub:
                    return GameLevelFlags.WaterSub;
                case GameLevel.WaterWhale:
                    return GameLevelFlags.WaterWhale;

                default:
                    return GameLevelFlags.None;
            }
        }

        public static string GameLevelToLevelName(GameLevel level)
        {
            string sceneName = String.Empty;

            switch (level)
            {
                case GameLevel.Overgnoggin:
                    return "0-overgnog";

                case GameLevel.VrStaging:
                    return "VrStagingArea";
                case GameLevel.CompanyLogos:
                    return "companyLogos";
                case GameLevel.TitleScreenBasic:
                    return "titleScreen-standard";
                case GameLevel.TitleScreenMobile:
                    return "titleScreen-mobile";
                case GameLevel.DemoThanks:
                    return "ThanksForPlaying";
                case GameLevel.IntroCharacter:
                    sceneName = "introGarage-final";
                    break;
                case GameLevel.IntroCharacterMobile:
                    sceneName = "introGarage-final";
                    break;
                case GameLevel.LevelSelectCarousel:
                    return "levelSelect-carousel";
                case GameLevel.LevelSelectWaiting:
                    return "levelSelect-waitingRoom";
                case GameLevel.Candy:
                    sceneName = "candy";
                    break;
                case GameLevel.Elevator:
                    sceneName = "elevator";
                    break;
                case GameLevel.ForestCabin:
                    sceneName = "forestCabin";
                    break;
                case GameLevel.ForestLog:
                    sceneName = "forestLog";
                    break;
                case GameLevel.NightBedroom:
                    sceneName = "nightBedroom";
                    break;
                case GameLevel.Science:
                    sceneName = "scienceLab";
                    break;
                case GameLevel.Shuttle:
                    sceneName = "spaceShuttle";
                    break;
                case GameLevel.Synth:
                    sceneName = "synth";
                    break;
                case GameLevel.WaterSub:
                    sceneName = "waterSubmarine";
                    break;
                case GameLevel.ArLvlSelCarousel:
                    return "levelSelect-carousel-ar";

                case GameLevel.ArBedroom:
                    return "gnar_nightBedroom";
                case GameLevel.ArSynth:
                    return "gnar_synth";
                case GameLevel.ArFlowr:
                    return "flow-r";

                default:
                    return String.Empty;
            }

            // If mobile, we set scenes to suffix with "-mobile"
            if (IsMobile() && !sceneName.Contains("-mobile"))
                sceneName += "-mobile";

            return sceneName;
        }

        public static string GameLevelFlagToLevelName(GameLevelFlags flag)
        {
            string sceneName = String.Empty;

            switch (flag)
            {
                case GameLevelFlags.Candy:
                    sceneName = "candy";
                    break;
                case GameLevelFlags.Elevator:
                    sceneName = "elevator";
                    break;
                case GameLevelFlags.ForestCabin:
                    sceneName = "forestCabin";
                    break;
                case GameLevelFlags.ForestDeer:
                    sceneName = "forestDeer";
                    break;
                case GameLevelFlags.ForestLog:
                    sceneName = "forestLog";
                    break;
                case GameLevelFlags.NightBedroom:
                    sceneName = "nightBedroom";
                    break;
                case GameLevelFlags.Shuttle:
                    sceneName = "spaceShuttle";
                    break;
                case GameLevelFlags.Synth:
                    sceneName = "synth";
                    break;
                case GameLevelFlags.WaterSub:
                    sceneName = "waterSubmarine";
                    break;

                default:
                    return "ERROR";
            }

            return sceneName;
        }

        public static GameLevel PlayableLevelToGameLevel(PlayableLevel pl)
        {
            switch (pl)
            {
                case PlayableLevel.Cabin:
                    return GameLevel.ForestCabin;
                case PlayableLevel.Candy:
                    return GameLevel.Candy;
                case PlayableLevel.Elevator:
                    return GameLevel.Elevator;
                case PlayableLevel.Log:
                    return GameLevel.ForestLog;
                case PlayableLevel.Science:
                    return GameLevel.Science;
                case PlayableLevel.Shuttle:
                    return GameLevel.Shuttle;
                case PlayableLevel.Submarine:
                    return GameLevel.WaterSub;
                case PlayableLevel.Synth:
                    return GameLevel.Synth;

                case PlayableLevel.ArBedroom:
                    return GameLevel.ArBedroom;
                case PlayableLevel.ArSynth:
                    return GameLevel.ArSynth;
                case PlayableLevel.ArFlowr:
                    return GameLevel.ArFlowr;

                default:
                    return GameLevel.None;
            }
        }
        #endregion

        public static GnahMouseController GetGnahController()
        {
            return null;
        }

        public static Camera GetMainCamera() { return Camera.main; }

        public static GameObject FindGameObject(string str)
        {
            GameObject go = GameObject.Find(str);

            if (null == go)
            {
                UnityEngine.Debug.LogError("Could not find GameObject '" + str + "'");

                return null;
            }

            return go;
        }

        public static T FindGameObjectComponent<T>(string str) where T : Component
        {
            GameObject go = GameObject.Find(str);

            if (null == go)
            {
                UnityEngine.Debug.LogError("Could not find GameObject '" + str + "'");

                return null;
            }

            return go.GetComponent<T>();
        }

        public static T GetComponentOnSelf<T>(Component c, bool deleteIfAbsent = true) where T : Component
        {
            T res = c.gameObject.GetComponent<T>();

            if (null == res && deleteIfAbsent)
            {
                UnityEngine.Object.Destroy(c);
                return null;
            }

            return res;
        }

        public static void AddSendMessageComponent(GameObject obj, Events evt)
        {
            string s = evt.ToString();
            s = s.Replace("Evt", "Msg");

            SendMessageOnEvent[] somEvts = obj.GetComponents<SendMessageOnEvent>();

            for (int i = 0; i < somEvts.Length; i++)
            {
                if (somEvts[i].message == s)
                    return;
            }

            SendMessageOnEvent som = obj.AddComponent<SendMessageOnEvent>();
            som.eventName = evt;
            som.message = s;
            som.Deregister();
            som.Register();
        }

        public static void AddSendMessageComponent(GameObject obj, Events[] evts)
        {
            foreach (Events evt in evts)
                AddSendMessageComponent(obj, evt);
        }

        public static void RemoveSendMessageComponent(GameObject obj, Events evt)
        {
            string s = evt.ToString();
            s = s.Replace("Evt", "Msg");

            SendMessageOnEvent[] somEvts = obj.GetComponents<SendMessageOnEvent>();

            for (int i = 0; i < somEvts.Length; i++)
            {
                if (somEvts[i].message == s)
                {
                    UnityEngine.Object.Destroy(somEvts[i]);
                    return;
                }
            }
        }

        public static void ConnectWidgetToIca(Widget widget, Interpolator interpolator,
            UnityEngine.AnimationClip animClip)
        {
            if (null == animClip)
            {
                UnityEngine.Debug.LogWarning("Widget '" + widget.name + "' does not provide an AnimationClip!");
                return;
            }

            var otherIcas = widget.animationCmp.gameObject.GetComponents<InterpolatorControlledAnimation>();

            // If this interpolator already exists on this panel, we do not want to addCompoenent() it twice:
            for (int i = 0; i < otherIcas.Length; i++)
            {
                if (otherIcas[i].interpolator == interpolator)
                    return;
            }

            var ica = widget.animationCmp.gameObject.AddComponent<InterpolatorControlledAnimation>();
            ica.animClip = animClip;
            ica.interpolator = interpolator;
        }

        public static InterpolatorControlledAnimation ConnectAnimationToInterpolator(
            Animation animComp, AnimationClip animClip, Interpolator interpolator)
        {
            if (null == animComp || null == animClip)
            {
                UnityEngine.Debug.LogWarning("No animComp or animClip on ConnectAnimationToInterpolator() "
                                 + "(" + interpolator.name + ")!");
                return null;
            }

            var otherIcas = animComp.gameObject.GetComponents<InterpolatorControlledAnimation>();

            // If this interpolator already exists on this panel, we do not want to addCompoenent() it twice:
            for (int i = 0; i < otherIcas.Length; i++)
            {
                if (otherIcas[i].interpolator == interpolator && otherIcas[i].animClip == animClip)
                    return otherIcas[i];
            }

            var ica = animComp.gameObject.AddComponent<InterpolatorControlledAnimation>();
            ica.animClip = animClip;
            ica.interpolator = interpolator;
            return ica;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, CursorControls cursorControls = null)
        {
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            CursorControls cc = cursorControls ? cursorControls : UnityEngine.Object.FindObjectOfType<CursorControls>();

            if (cc)
            {
                SceneManager.UnloadSceneAsync("Cursor");
            }

            return asyncOp;
        }

        public static void ActivateNextScene(string nextLevelName)
        {
            var nextScene = SceneManager.GetSceneByName(nextLevelName);
            SceneManager.SetActiveScene(nextScene);

            if ("levelSelect-carousel-ar" != nextLevelName)
            {
                GameObject[] rootObjects = nextScene.GetRootGameObjects();
                foreach (var obj in rootObjects)
                {
                    // Hack: GameObject.SetActive() doesn't work on Scene Root Objects
                    // do this to toggle visibility of Scene
                    foreach (Transform child in obj.transform)
                    {
                        child.gameObject.SetActive(true);
                    }
                }
            }
            EventManager.Push(Events.EvtGnogLevelActivated.ToString(), nextLevelName);
        }
    }

	public class TypedUtility<T>
	{
		public static void FisherYatesShuffle( List<T> list )
		{
			int n = list.Count;
			for( int k = n - 1; 1 <= k; k-- )
			{
				int r = UnityEngine.Random.Range( 0, k + 1 );
				T temp = list[k];
                list[k] = list[r];
                list[r] = temp;
			}
		}

		public static T GetRandomEnum()
		{
			Array values = Enum.GetValues( typeof( T ) );
			T res = (T)values.GetValue( UnityEngine.Random.Range( 0, values.Length ) );
			return res;
		}
	}

}
