/*
 * Runs a persistent singleton that builds its own child objects and decides when the settings,
 * parents and promo content are shown. ShowGUI and HideGUI set the visible state and then reload
 * or turn off each area. App pause and resume, and the native web-view callbacks, repeat that work
 * and fade the audio. Promo content arrives in a chain: Service.Load leads to OnServiceComplete,
 * which calls Promo.Load, which leads to OnPromoComplete, which shows the content only if the
 * controller is still Visible. State moves None, Starting, Started inside OnApplicationStart and
 * then to Visible or Hidden; launches are counted in PlayerPrefs and reported as analytics events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelvelixPlatform;

namespace MelreDor
{
    public class Controller : MonoBehaviour
    {
        public delegate void DeferOpenWebCallback(string url);
        public delegate void WebNavigationCallback(string url);

        /// <summary>
        /// Backing field for Instance; it is set only by the lazy creation in the Instance getter.
        /// </summary>
        protected static Controller s_Instance;

        // This is so we can count how many runs the app has had for pass-through sessions
        private static string PlayerPrefsNumberOfLaunchesKey = "numberOfLaunches";
        // This is the 'count' key we will use to send run # to mixpanel (so it can be tracked per-run)
        private static string MixPanelPropertyNumberOfLaunchesCountKey = "count";

        /// <summary>
        /// The component fields below are marked NonSerialized so Unity never stores them. Each one
        /// is filled on first use by its property through GetComponentInChildren and then reused.
        /// </summary>
        [System.NonSerialized]
        protected Analytics m_Analytics;

        [System.NonSerialized]
        protected Native m_Native;

        [System.NonSerialized]
        protected Settings m_Settings;

        [System.NonSerialized]
        protected Parents m_Parents;

        [System.NonSerialized]
        protected Promo m_Promo;

        [System.NonSerialized]
        protected Service m_Service;

        [System.NonSerialized]
        private ProductInfo m_ProductInfo;
        /// <summary>
        /// These are static and are read when the lock callback fires, not when ShowParentalLock is
        /// called. A second call made before the first lock closes therefore replaces the callbacks
        /// that both pending locks will run.
        /// </summary>
        private static Action successAction;
        private static Action canceledOrFailedAction;

        //WebView events
        public event Action OnPromoWebViewWillAppear;
        public event Action OnPromoWebViewDidDisappear;
        public event Action OnParentsWebViewWillAppear;
        public event Action OnParentsWebViewDidDisappear;
        public event Action OnWebViewDidDisappear;
        public event Action OnWebViewDidAppear;
        public event WebNavigationCallback OnWebNavigation;
        /// <summary>
        /// Raised only by OnParentsDeferred, and only when it has subscribers; it always receives
        /// ProductInfo.ParentsUrl.
        /// </summary>
        public event DeferOpenWebCallback DeferOpenWebView;

        public static Controller Instance
        {
            get
            {
                // Creation happens only while playing and not quitting. Reading Instance from
                // edit-mode code, or after OnApplicationQuit, returns whatever s_Instance already
                // holds, which may be null.
                if (IsPlaying && !IsQuitting && s_Instance == null)
                {
                    s_Instance = new GameObject("MelreDor").AddComponent<Controller>();

                    var analytics = new GameObject("Analytics").AddComponent<Analytics>();
                    // The Lock child is a bare GameObject with no component attached, unlike the
                    // other six children, which each receive the matching component.
                    var lockController = new GameObject("Lock");
                    var parents = new GameObject("Parents").AddComponent<Parents>();
                    var promo = new GameObject("Promo").AddComponent<Promo>();
                    var native = new GameObject("Native").AddComponent<Native>();
                    var service = new GameObject("Service").AddComponent<Service>();
                    var settings = new GameObject("Settings").AddComponent<Settings>();


                    // Each child is parented under the root so that the GetComponentInChildren
                    // lookups in the properties can find them and so that they share the root's
                    // lifetime.
                    analytics.transform.parent = s_Instance.transform;
                    lockController.transform.parent = s_Instance.transform;
                    parents.transform.parent = s_Instance.transform;
                    promo.transform.parent = s_Instance.transform;
                    native.transform.parent = s_Instance.transform;
                    service.transform.parent = s_Instance.transform;
                    settings.transform.parent = s_Instance.transform;

                    // Passing the component applies DontDestroyOnLoad to its GameObject. Because
                    // the children sit under that root, they survive scene loads with it.
                    DontDestroyOnLoad(s_Instance);
                }

                return s_Instance;
            }
        }

        public Analytics Analytics
        {
            get
            {
                m_Analytics = m_Analytics ?? GetComponentInChildren<Analytics>();
                return m_Analytics;
            }
            set { m_Analytics = value; }
        }

        public static string InstanceAssetPath
        {
            get { return "Assets/MelreDor/Resources/MelreDor.prefab"; }
        }

        public static string InstanceResourcePath
        {
            get { return "MelreDor"; }
        }

        public static bool IsPlaying
        {
            get { return Application.isPlaying; }
        }

        public static bool IsQuitting { get; protected set; }

        public ProductInfo ProductInfo
        {
            get
            {
                // The lookup by Native.BundleId runs only while m_ProductInfo is not set; after
                // that the cached value is returned.
                if (!m_ProductInfo)
                {
                    m_ProductInfo = PlatformUtil.GetActiveProductInfo(Native.BundleId);
                }

                return m_ProductInfo;
            }
        }

        public Native Native
        {
            get
            {
                m_Native = m_Native ?? GetComponentInChildren<Native>();
                return m_Native;
            }
        }

        public Settings Settings
        {
            get
            {
                m_Settings = m_Settings ?? GetComponentInChildren<Settings>();
                return m_Settings;
            }
        }

        public Parents Parents
        {
            get
            {
                m_Parents = m_Parents ?? GetComponentInChildren<Parents>();
                return m_Parents;
            }
        }

        public bool SettingsEnabled
        {
            get { return Application.platform == RuntimePlatform.Android; }
        }

        public bool ParentsEnabled
        {
            get { return false; }
        }

        public Promo Promo
        {
            get
            {
                m_Promo = m_Promo ?? GetComponentInChildren<Promo>();
                return m_Promo;
            }
        }

        public bool PromoEnabled
        {
            get { return false; }
        }

        public Service Service
        {
            get
            {
                m_Service = m_Service ?? GetComponentInChildren<Service>();
                return m_Service;
            }
        }

        public ServiceMode ServiceMode
        {
            get
            {
                // Reads the product's CrossPromoAPI value again on every access and parses its
                // text as a ServiceMode name. Unlike ParseEnum, this parse is case-sensitive, and
                // Enum.Parse throws if no member matches that name.
                return (ServiceMode)Enum.Parse(
                    typeof(ServiceMode),
                    PlatformUtil.GetActiveProductInfo(Instance.Native.BundleId).CrossPromoAPI.ToString());
            }
        }

        public ControllerState State { get; protected set; }

        public static T ParseEnum<T>(string value)
        {
            // Parsing ignores case, so ParseEnum<ControllerState>("visible") yields Visible. An
            // unknown name or a null string throws, as Enum.Parse does.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public void OnApplicationQuit()
        {
            // Setting this flag stops the Instance getter from creating a fresh controller while
            // Unity is tearing objects down.
            IsQuitting = true;
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        //native-land

        public void InvokeOnWebViewWillAppear(string data)
        {
            // The native side calls this method by name with a free-form data string, which is
            // used here only for logging.
            DebugUtil.Log("Received a call for InvokeOnWebViewWillAppear. " + data);

            // This raises OnWebViewDidAppear; the OnPromo and OnParents variants raise their own
            // specific event first and then call this method.
            if (OnWebViewDidAppear != null) OnWebViewDidAppear();
            StartCoroutine(PauseAudio());
        }

        public void InvokeOnWebViewDidDisappear(string data)
        {
            DebugUtil.Log("Received a call for InvokeOnWebViewDidDisappear. " + data);

            if (OnWebViewDidDisappear != null) OnWebViewDidDisappear();
            StartCoroutine(ResumeAudio());
        }

        public void InvokeOnPromoWebViewWillAppear(string data)
        {
            DebugUtil.Log("Received a call for InvokeOnPromoWebViewWillAppear. " + data);

            // The flag is set before any handler runs, so OnApplicationPause can tell that a web
            // view is open and defer its reload instead of redrawing underneath it.
            Native.isPromoWebViewVisible = true;

            if (OnPromoWebViewWillAppear != null) OnPromoWebViewWillAppear();
            InvokeOnWebViewWillAppear(data);
        }

        public void InvokeOnParentsWebViewWillAppear(string data)
        {
            DebugUtil.Log("Received a call for InvokeOnParentsWebViewWillAppear. " + data);

            Native.isParentsWebViewVisible = true;

            if (OnParentsWebViewWillAppear != null) OnParentsWebViewWillAppear();
            InvokeOnWebViewWillAppear(data);
        }

        public void InvokeOnPromoWebViewDidDisappear(string data)
        {
            DebugUtil.Log("Received a call for InvokeOnPromoWebViewDidDisappear. " + data);

            // The flag is set by OnApplicationPause when the app resumed while this web view was
            // open; a data value of "error" also triggers a reload. The flag is cleared before the
            // forced reload so that the reload happens once per close.
            if (ShouldReloadPromoAfterWebViewClose || data == "error")
            {
                ShouldReloadPromoAfterWebViewClose = false;
                ReloadPromoContent(true);
            }

            Native.isPromoWebViewVisible = false;

            if (OnPromoWebViewDidDisappear != null) OnPromoWebViewDidDisappear();
            InvokeOnWebViewDidDisappear(data);
        }

        public void InvokeOnParentsWebViewDidDisappear(string data)
        {
            DebugUtil.Log("Received a call for InvokeOnParentsWebViewDidDisappear. " + data);

            // Same deferred-reload rule as the promo close, using the parents flag.
            if (ShouldReloadParentsAfterWebViewClose || data == "error")
            {
                ShouldReloadParentsAfterWebViewClose = false;
                ReloadParentsContent(true);
            }

            Native.isParentsWebViewVisible = false;

            if (OnParentsWebViewDidDisappear != null) OnParentsWebViewDidDisappear();
            InvokeOnWebViewDidDisappear(data);
        }

        private IEnumerator PauseAudio()
        {
            yield return null;
            // The sound_enabled preference defaults to 1, meaning on. When it is 0, vol starts at
            // 0, the loop never runs, and the volume is left untouched.
            bool disabled = PlayerPrefs.GetInt("sound_enabled", 1) == 0;
            float vol = disabled ? 0.0f : 1.0f;
            // The fade steps down from 1.0 by 0.05 every 0.05 seconds, which gives about 20 steps,
            // or roughly one second, to silence.
            while (vol > 0.0f)
            {
                vol -= 0.05f;
                AudioListener.volume = vol;
                yield return new WaitForSeconds(0.05f);
            }
        }

        private IEnumerator ResumeAudio()
        {
            yield return null;
            // When the user has turned sound off, the volume is forced to 0 instead of being faded
            // back in.
            if (PlayerPrefs.GetInt("sound_enabled", 1) == 0)
            {
                AudioListener.volume = 0.0f;
                yield break;
            }
            float vol = 0.0f;

            // The check happens before each add, so the last value written can land slightly above
            // 1.0. The fade takes about 20 steps of 0.05 seconds each.
            while (vol <= 1.0f)
            {
                vol += 0.05f;
                AudioListener.volume = vol;
                yield return new WaitForSeconds(0.05f);
            }
        }

        private bool IsExpired
        {
            get
            {
                // Service.Timestamp is compared directly with Time.realtimeSinceStartup. For
                // example, a timestamp of 30 read at 200 gives 170 seconds, which exceeds the
                // 120-second threshold, so the content counts as expired.
                var activationTime = Service.Timestamp;
                var us = Time.realtimeSinceStartup - activationTime;
                var THRESHOLD = 120f; // seconds
                return us > THRESHOLD;
            }
        }

        private bool ShouldReloadPromoAfterWebViewClose { get; set; }

        private bool ShouldReloadParentsAfterWebViewClose { get; set; }

        private void ReloadSettingsContent()
        {
            // Settings are shown only while Visible and are turned off otherwise.
            if (State == ControllerState.Visible)
            {
                TurnSettingsContentOn(false);
            }
            else
            {
                TurnSettingsContentOff(false);
            }
        }

        private void ReloadParentsContent(bool forceReload = false)
        {
            if (State == ControllerState.Visible)
            {
                if (forceReload)
                {
                    // A forced reload clears the parents content before turning it back on. Both
                    // branches animate the turn-on.
                    Parents.Clear();
                    TurnParentsContentOn(true);
                }
                else
                {
                    TurnParentsContentOn(true);
                }
            }
            else
            {
                TurnParentsContentOff(false);
            }
        }

        private void ReloadPromoContent(bool forceReload = false)
        {
            // Nothing happens when the promo component is disabled, not even a turn-off.
            if (!Promo.IsEnabled)
            {
                return;
            }

            if (State == ControllerState.Visible)
            {
                // Stale or forced content is not shown directly. Promo and Service are cleared and
                // Service reloads, and the content appears later through OnServiceComplete and
                // OnPromoComplete. Otherwise the content already loaded is shown again.
                if (IsExpired || forceReload)
                {
                    DebugUtil.Log("Reload promo Content, forceReload: " + forceReload + ", IsExpired: " + IsExpired);
                    Promo.Clear();
                    Service.Clear();
                    Service.Load();
                }
                else
                {
                    TurnPromoContentOn(true);
                }
            }
            else
            {
                TurnPromoContentOff(false);
            }
        }

        public void SendEventAppStarted(){
            // On the first run the key is seeded with 0 so that the increment below gives 1. On
            // the third launch, for example, the stored value becomes 3 and the event carries a
            // count of 3.
            if (!PlayerPrefs.HasKey(PlayerPrefsNumberOfLaunchesKey))
            {
                PlayerPrefs.SetInt(PlayerPrefsNumberOfLaunchesKey, 0);
            }

            int numberOfLaunches = PlayerPrefs.GetInt(PlayerPrefsNumberOfLaunchesKey);
            numberOfLaunches++;

            PlayerPrefs.SetInt(PlayerPrefsNumberOfLaunchesKey, numberOfLaunches);
            // The new count is saved before the event is sent, so the counter still advances even
            // if tracking fails.
            PlayerPrefs.Save();

            Analytics.TrackEvent(MixpanelConstants.EventAppStarted,
                new Dictionary<string, object> {{MixPanelPropertyNumberOfLaunchesCountKey, numberOfLaunches}});
        }

        public void ShowGUI(bool animated)
        {
            // OnApplicationStart does its work only while State is None, so calling ShowGUI
            // repeatedly subscribes the handlers and sends the launch event once. State is then
            // overwritten with Visible, which the reloads below require.
            OnApplicationStart();

            State = ControllerState.Visible;
            ReloadParentsContent();
            ReloadSettingsContent();
            ReloadPromoContent();
        }

        public void HideGUI(bool animated)
        {
            DebugUtil.Log("Controller.HideGUI()");
            // State becomes Hidden before the areas are turned off. Because of that, a promo load
            // that finishes later is refused by the Visible check in TurnPromoContentOn.
            State = ControllerState.Hidden;
            TurnSettingsContentOff(animated);
            TurnParentsContentOff(animated);
            TurnPromoContentOff(animated);
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            DebugUtil.Log(string.Format("Controller.OnApplicationFocus(OnApplicationFocu{0})", focusStatus));
        }

        private void OnApplicationPause(bool paused)
        {
            DebugUtil.Log("Controller.OnApplicationPause(" + paused + ").ControllerState: " + State);

            // App pause and resume are ignored unless the GUI is currently Visible.
            if (State == ControllerState.Visible)
            {
                if (paused)
                {
                    TurnPromoContentOff(false);

                    // An open parents web view keeps its content on through the pause, so
                    // returning to it does not lose its state.
                    if (!Native.isParentsWebViewVisible)
                    {
                        DebugUtil.Log("Controller.OnApplicationPause-> IS PARENTS WEB VIEW VISIBLE => NO - Turn Content Off!");
                        TurnParentsContentOff(false);
                    }
                }
                else
                {
                    // This mutes at once when returning into an open web view, because PauseAudio
                    // only ran when that view appeared.
                    if (Native.isParentsWebViewVisible || Native.isPromoWebViewVisible) AudioListener.volume = 0.0f; 

                    if (Native.isParentsWebViewVisible)
                    {
                        DebugUtil.Log("Controller.OnApplicationPause-> For parents IS VISIBLE");
                        // The reload is deferred until the web view closes, where
                        // InvokeOnParentsWebViewDidDisappear forces it.
                        ShouldReloadParentsAfterWebViewClose = true;
                    }
                    else
                    {
                        if (Parents.ForParentsEnabled) {
                            DebugUtil.Log("Controller.OnApplicationPause-> turn for parents content on");
                            TurnParentsContentOn(false);
                        } else {
                            DebugUtil.Log("Controller.OnApplicationPause-> turn for parents content off");
                            TurnParentsContentOff(false);
                        }
                    }

                    if (Native.isPromoWebViewVisible)
                    {
                        DebugUtil.Log("Controller.OnApplicationPause-> ShouldReloadPromoAfterWebViewClose=>TRUE");
                        ShouldReloadPromoAfterWebViewClose = true;
                    }
                    else
                    {
                        DebugUtil.Log("Controller.OnApplicationPause-> ReloadPromoContent");

                        if(Promo.IsEnabled)
                        {
                            // The reload is forced when there is no promo data or its image URL is
                            // null or empty. Otherwise ReloadPromoContent still refetches if
                            // IsExpired, and if not, it reshows what it already has.
                            ReloadPromoContent(Service.PromoData == null || Service.PromoData.ImageUrl == null || Service.PromoData.ImageUrl.Length == 0);
                        } else
                        {
                            TurnPromoContentOff(false);
                        }
                    }
                    ReloadSettingsContent();
                }
            }
            else
            {
                DebugUtil.Log("Controller.OnApplicationPause(" + paused + ")Do Nothing");
            }
        }

        public void OnApplicationStart()
        {
            DebugUtil.Log(string.Format("Controller.OnApplicationStart(). ControllerState: {0}", State));

            // This guard limits the startup work to one run per controller. Without it, each
            // ShowGUI call would add another copy of the four event handlers.
            if (State == ControllerState.None)
            {
                State = ControllerState.Starting;
                SendEventAppStarted();
                Analytics.TimeEvent(MixpanelConstants.EventAppClosed);

                DebugUtil.Log("Controller.OnApplicationStart.TurnSettingsContentOn");
                // State is Starting at this point, so this either turns settings off (when not on
                // Android) or only logs. Settings are actually shown later by
                // ReloadSettingsContent in ShowGUI.
                TurnSettingsContentOn(true);

                // Each component is cleared before its handlers are attached, so that stale data
                // is not picked up by the new subscriptions.
                Promo.Clear();
                Promo.OnComplete += OnPromoComplete;
                Promo.OnError += OnPromoError;
                Service.Clear();
                Service.OnComplete += OnServiceComplete;
                Service.OnError += OnServiceError;

                if (ParentsEnabled)
                {
                    DebugUtil.Log("Controller.OnApplicationStart.TurnParentsContentOn");
                    TurnParentsContentOn(true);
                }

                DebugUtil.Log(string.Format("Promo is enabled: {0}. Will{1}call this.Service.Load()", PromoEnabled, !PromoEnabled ? " not " : " "));
                // Loading is gated by Promo.IsEnabled. Once the load succeeds, OnServiceComplete
                // takes over the chain.
                if(Promo.IsEnabled) Service.Load();
                State = ControllerState.Started;
            }
        }

        private void OnSettingsTap()
        {
            // The lock's gesture prefab is created from the Resources path for the duration of the
            // lock and destroyed in the callback whatever the outcome.
            var parentalLockResourcePrefab =
                Resources.Load<GameObject>("AndroidGestures/AK Finger Gestures Initializer");
            var parentalLockManager = Instantiate(parentalLockResourcePrefab);

            Analytics.TrackEvent(MixpanelConstants.EventSettingsClicksHomeScreenIcon);
            // Both outcomes record an impression event with the context settings, and unlocks set
            // to yes or no; only a successful unlock opens the settings URL.
            ParentalLock.Show((success) =>
            {
                if (success)
                {
                    Analytics.TrackEvent("Lock Screen - Impression",
                        new Dictionary<string, object>
                        {
                            {"unlocks", "yes"},
                            {"context", "settings"}
                        });
                    var settingsUrl = AndroidSettings.GetSettingsString();
                    DebugUtil.Log("Showing settings for " + settingsUrl);
                    Native.ShowSettings(settingsUrl);
                }
                else
                {
                    Analytics.TrackEvent("Lock Screen - Impression",
                        new Dictionary<string, object>
                        {
                            {"unlocks", "no"},
                            {"context", "settings"}
                        });
                }
                DestroyImmediate(parentalLockManager);
            });
        }

        private void OnParentsTap()
        {
            DebugUtil.Log("Controller->OnParentsTap().");
            Analytics.TrackEvent(MixpanelConstants.EventForParentsClicksHomeScreenIcon);

            var parentalLockResourcePrefab =
                Resources.Load<GameObject>("AndroidGestures/AK Finger Gestures Initializer");
            var parentalLockManager = Instantiate(parentalLockResourcePrefab);

            // Same flow as OnSettingsTap, but a successful unlock opens ProductInfo.ParentsUrl in
            // the parents web view, and the events use the context for parents.
            ParentalLock.Show((success) =>
            {
                if (success)
                {
                    Analytics.TrackEvent("Lock Screen - Impression",
                        new Dictionary<string, object>
                        {
                            {"unlocks", "yes"},
                            {"context", "for parents"}
                        });

                    Native.OpenParentsWebView(ProductInfo.ParentsUrl, false);
                }
                else
                {
                    Analytics.TrackEvent("Lock Screen - Impression",
                        new Dictionary<string, object>
                        {
                            {"unlocks", "no"},
                            {"context", "for parents"}
                        });
                }
                DestroyImmediate(parentalLockManager);
            });
        }

        private void OnParentsDeferred(string url)
        {
            // The url parameter is not forwarded; subscribers always receive
            // ProductInfo.ParentsUrl.
            if (DeferOpenWebView != null && DeferOpenWebView.GetInvocationList().Length > 0)
            {
                DeferOpenWebView(ProductInfo.ParentsUrl);
            }
        }

        private void OnParentsComplete(Parents parents)
        {
            TurnParentsContentOn(true);
        }

        private void OnParentsError(Parents parents)
        {
            DebugUtil.Log("Controller.OnParaentsError: " + parents.Error);
            TurnParentsContentOff(false);
        }

        private void OnPromoTap(string data)
        {
            DebugUtil.Log("Controller->OnPromoTap()");
            Analytics.TrackEvent(MixpanelConstants.EventXPromoClicksHomeScreenIcon);
            // Opens the page URL from the current Service.PromoData; the data argument is not
            // used.
            Native.OpenWebView(Service.PromoData.PageUrl);
        }

        private void OnPromoComplete(Promo promo, string message)
        {
            DebugUtil.Log("OnPromoComplete");
            TurnPromoContentOn(true);
        }

        private void OnPromoError(Promo promo, string error)
        {
            // When a Promo instance is supplied, its own Error text replaces the message that was
            // passed in.
            if (promo != null)
            {
                error = promo.Error;
            }
            DebugUtil.Log("Controller.OnPromoError: " + error);
            TurnPromoContentOff(false);
        }

        private void OnServiceComplete(Service service)
        {
            DebugUtil.Log("Controller.OnServiceComplete()");
            // This is the middle of the promo chain: service data is ready, so the promo itself is
            // loaded next.
            Promo.Load();
        }

        private void OnServiceError(Service service)
        {
            DebugUtil.Log("Controller.OnServiceError: " + service.Error);
        }

        private void TurnSettingsContentOn(bool animated)
        {
            DebugUtil.Log("Controller.TurnSettingsContentOn: ");
            // There are three cases: not on Android, the content is turned off immediately;
            // Visible, it is turned on; any other state, the call only logs.
            if (!SettingsEnabled)
            {
                Settings.TurnContentOff(false);
            }
            else if (State == ControllerState.Visible)
            {
                Settings.TurnContentOn(animated);
                DebugUtil.Log("Controller.TurnSettingsContentOn: 0");
            }
            else
            {
                DebugUtil.Log("ControllerState not right for showing settings: " + State);
            }
        }

        private void TurnSettingsContentOff(bool animated)
        {
            // Animation is honored only when settings are enabled, so on other platforms the
            // turn-off is always immediate.
            Settings.TurnContentOff(SettingsEnabled && animated);
        }

        private void TurnParentsContentOn(bool animated)
        {
            // ParentsEnabled returns false, so this returns before touching Parents.
            if (!ParentsEnabled) return;

            if (State == ControllerState.Visible)
            {
                Parents.TurnContentOn(animated);
                DebugUtil.Log("Controller.TurnParentsContentOn: 0");
            }
            else
            {
                DebugUtil.Log("ControllerState not right for showing Parents: " + State);
            }
        }

        private void TurnParentsContentOff(bool animated)
        {
            Parents.TurnContentOff(animated);
        }

        private void TurnPromoContentOn(bool animated)
        {
            DebugUtil.Log(string.Format("Controller.TurnPromoContentOn({0})", animated));
            DebugUtil.Log("Controller.TurnPromoContentOn=>ControllerState:" + State);

            // Both the controller flag and the component flag must allow the promo. Because
            // PromoEnabled returns false, this branch is taken and the content is turned off
            // without animation.
            if (!PromoEnabled || !Promo.IsEnabled)
            {
                Promo.TurnContentOff(false);
                return;
            }

            if (State == ControllerState.Visible)
            {
                DebugUtil.Log("Controller.TurnPromoContentOn=>Promo.State:" + Promo.State);
                if (Promo.State == PromoState.Complete)
                {
                    // The promo data is serialized with the service's JSON settings and then read
                    // back as a dictionary, so each of its fields becomes a property on the
                    // impression event.
                    var dataObject = JsonConvert.SerializeObject(Service.PromoData, Formatting.None, Service.CSharpToJsonSettings);
                    var eventDictionaryData = JsonConvert.DeserializeObject<Dictionary<string, object>>(dataObject);

                    Analytics.TrackEvent(MixpanelConstants.EventXPromoImpressionIconOnHomeScreen, eventDictionaryData);

                    Promo.TurnContentOn(animated);
                }
            }
            else
            {
                DebugUtil.Log("ControllerState is not Visible. Promo cant turn content on.");
            }
        }

        private void TurnPromoContentOff(bool animated)
        {
            DebugUtil.Log(string.Format("Controller.TurnPromoContentOff({0}) => ControllerState: {1}", animated, State));
            // PromoEnabled returns false, so this turn-off is never animated.
            Promo.TurnContentOff(PromoEnabled && animated);
        }


        public void OnWebViewCustomLink(string url)
        {
        }

        public void ShowParentalLock(Action successAction, Action canceledOrFailedAction)
        {
            Controller.successAction = successAction;
            Controller.canceledOrFailedAction = canceledOrFailedAction;
            ParentalLock.Show((success) =>
            {
                // A null action for the chosen outcome is skipped silently.
                Action action = success ? Controller.successAction : Controller.canceledOrFailedAction;
                if (action != null) action();
            });
        }
    }
}
