/*
 * Runs the in-app purchase shop panel. The shop button opens it through Show, and Hide closes it,
 * with the state moving Hidden, Appearing, Visible, Disappearing. Game finger gestures are
 * switched off while the panel is open. Buy goes through the parental lock first; on Success,
 * AttemptOrRestorePurchase either celebrates premium the store already reports or asks IAPStore to
 * buy, and the result returns through the IPurchaseListener callbacks. Every path that changes
 * SharedGameState's freemium state also syncs the shop button, and analytics events go to
 * Facade.TrackEvent with the active scene as context.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Telvelix.IAP;
using MelreDor;

public class Shop : MonoBehaviour, ParentalLockUnity.IStateChangeListener, IPurchaseListener
{

    /// <summary>
    /// Flags with power-of-two values, so states can be combined; for example
    /// Appearing|Visible|Disappearing is 2|4|8 = 14, the mask IsVisible tests. Unknown (0) is the
    /// value before Start runs.
    /// </summary>
    [System.Flags]
    public enum ShopState
    {
        Unknown      = 0,
        Hidden       = 1,
        Appearing    = 2,
        Visible      = 4,
        Disappearing = 8
    }


    const ShopState AllowedShowStates = ShopState.Hidden;
    const ShopState AllowedHideStates = ShopState.Visible;
    const string    kDefaultLocale    = "en";

    /// <summary>
    /// Analytics event names that Track and TrackSuccessfulPurchase pass to Facade.TrackEvent.
    /// </summary>
    struct EventName {
        public static string BannerImpression  = "[IAP] - Upsell Banner Impression";
        public static string BannerClick       = "[IAP] - Upsell Banner Click";
        public static string StoreImpression   = "[IAP] - Store Impression";
        public static string PurchaseClick     = "[IAP] - Purchase Click";
        public static string PurchaseSuccess   = "[IAP] - Purchase Success";
    }


    /// <summary>
    /// Changed only through State.AssertAndChangeState in Show and Hide and by their completion
    /// callbacks; ShowMessage reads it to decide whether errors may appear.
    /// </summary>
    ShopState                          state                    = ShopState.Unknown;
    /// <summary>
    /// Loaded once in Awake for the locale at that moment. It stays null when the resource or both
    /// the locale and the English fallback are missing, and GetLocalizedString then uses its
    /// defaults.
    /// </summary>
    Dictionary<string, string>         localizedStrings         = null;

    ShopPanel          panel;
    EventSystem        eventSystem;
    ShopAnimations     animations;

    public GameObject         ShopPanel;
    public GameObject         ShopButton;
    public MessagePanel       MessagePanel;
    public ParentalLockUnity  ParentalLock;
    public Toggle             Toggle;


    bool IsPremium {
        get {
            return SharedGameState.Instance.FreemiumState == FreemiumState.Premium;
        }
    }

    /// <summary>
    /// True while the panel is on screen or in either transition, not only once it is fully
    /// Visible.
    /// </summary>
    public bool IsVisible {
        get {
            return state.IsSet(ShopState.Appearing | ShopState.Visible | ShopState.Disappearing);
        }
    }

    /// <summary>
    /// Works by enabling or disabling the child EventSystem, so all UI input that EventSystem
    /// handles is blocked while this is true.
    /// </summary>
    public bool IgnoresTouch {
        get {
            return !eventSystem.enabled;
        }
        set {
            eventSystem.enabled = !value;
        }
    }

    public string Locale {
        get {
            return LanguageHelpers.GetLocalizationCode();
        }
    }


    /// <summary>
    /// Registers as the parental lock's state listener, applies localized text to the panel, makes
    /// the shop button call Show, and makes the optional Toggle switch premium on or off locally.
    /// </summary>
    void Awake()
    {
        var preconditionsAreMet = ShopPanel != null && ShopButton != null && ParentalLock != null && MessagePanel != null;

        eventSystem = GetComponentInChildren<EventSystem>();
        animations  = GetComponent<ShopAnimations>();

        ParentalLock.StateChangeListener = this;

        panel = ShopPanel.GetComponent<ShopPanel>();

        if (panel != null) {
            localizedStrings = LoadLocalizeStringsForLocale(Locale);
            if (localizedStrings != null) {
                panel.ApplyLocalizeStrings(localizedStrings);
            }
        }

        if (ShopButton != null) {
            var shopButtonButton = ShopButton.GetComponentInChildren<Button>();
            shopButtonButton.onClick.AddListener(() => { Show(); });
        }

        if (Toggle != null) {
            Toggle.onValueChanged.AddListener(SetPremium);
        }
    }

    void Start()
    {
        Hide(animated: false);

        IAPStore store = IAPStore.Instance;
        store.InitializeAndRegisterListener(this);

        // The store's current premium answer sets the freemium state and shop button. The free
        // path passes shouldHide false, so the panel state set by Hide above is left alone.
        if (store.HasPremium()) {
            RestorePremium();
        }
        else {
            RestoreFree(shouldHide: false);
        }

        // The banner impression is counted only when the restore calls above left the shop button
        // active, so premium players are not counted.
        if(ShopButton.activeInHierarchy) Track(EventName.BannerImpression);
    }

    void OnDestroy()
    {
        IAPStore.Instance.RemoveListener(this);
    }

    /// <summary>
    /// Gestures are re-enabled here because otherwise only Hide's completion restores them, and
    /// that would not run if the object were disabled while the shop is open.
    /// </summary>
    void OnDisable()
    {
        FingerGesturesEnabled(true);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // OnApplicationPause(pauseStatus: False) is supposed to be called when user brings the app back into the foreground
        if (pauseStatus) {
            return;
        }

        // Initialisation and registration are requested again on each resume, so a purchase state
        // that changed in the background can reach this listener through OnInitSuccess.
        IAPStore.Instance.InitializeAndRegisterListener(this);
    }

    #region Public API

    public void Show(bool animated = true)
    {
        // Only a Hidden shop starts showing. When the call refuses the change, for example on a
        // second tap while appearing, Show does nothing and tracks nothing.
        var animating = State.AssertAndChangeState(ref state, ShopState.Hidden, ShopState.Appearing);
        if (!animating) {
            return;
        }

        // Tracking
        Track(EventName.BannerClick);
        
        // The panel is activated before the animation so it is drawn during the transition, and
        // gestures are off so game input does not fire behind it.
        FingerGesturesEnabled(false);
        ShopPanel.SetActive(true);

        // Visible is set only when the animation ends, or at once without animation. Until then
        // ShowMessage ignores errors.
        System.Action completion = () => {
            // Tracking
            Track(EventName.StoreImpression);

            ShopButton.SetActive(false);
            state = ShopState.Visible;
        };

        // Uses a 0.25 s transition with a sound; without ShopAnimations the panel just appears at
        // once.
        if (animated && animations != null) {
            SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Show");
            animations.StartAppearAnimation(0.25f, completion);
        }
        else {
            completion();
        }
    }

    public void Hide(bool animated = true)
    {
        var animating = State.AssertAndChangeState(ref state, ShopState.Visible, ShopState.Disappearing);
        if (!animating) {
            return;
        }

        // Hide parental lock if visible.
        HideParentalLock(animated: false);

        // The button returns only for free players. The parental lock is dropped without a fade
        // because the panel is leaving anyway.
        ShopButton.SetActive(!IsPremium);
        MessagePanel.gameObject.SetActive(false);
            
        // Hidden is restored only after the panel is deactivated, so a new Show cannot start while
        // the disappear animation is still running.
        System.Action completion = () => {
            ShopPanel.SetActive(false);
            FingerGesturesEnabled(true);
            state = ShopState.Hidden;
        };

        if (animated && animations != null) {
            SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Hide");
            animations.StartDisappearAnimation(0.25f, completion);
        }
        else {
            completion();
        }
    }

    #endregion

    #region ShopPanel action handlers

    /// <summary>
    /// No purchase starts here; the parental lock must be passed first, and
    /// ParentalLockAfterStateChange continues the flow on Success.
    /// </summary>
    public void Buy() 
    {
        // Tracking
        Track(EventName.PurchaseClick);

        ShowParentalLock(true);
    }

    #endregion

    #region IPurchaseListener implementation

    public void OnInitSuccess()
    {
        // Same premium or free sync as Start, run when the store reports initialisation done.
        if (IAPStore.Instance.HasPremium()) {
            RestorePremium();
        }
        else {
            RestoreFree(shouldHide: false);
        }
    }

    public void OnInitFailure(Error reason)
    {
        Debug.LogError("Shop: OnInitFailure " + reason);
        // Only NotInitialized is shown to the player; every other init error is just logged.
        if (reason == Error.NotInitialized) {
            ShowError(reason);
        }
    }

    public void OnPurchaseSuccess(UnityEngine.Purchasing.Product product)
    {
        // When the player is already premium, the success is neither tracked nor celebrated again.
        if (IsPremium) return;

        TrackSuccessfulPurchase(product);

        CelebratePremiumPurchase();
    }

    public void OnPurchaseFailure(Error reason)
    {
        Debug.LogError("Shop: OnPurchaseFailure" + reason);
        // A user cancel stays silent. Every other failure shows the generic error, but only if the
        // shop is Visible.
        if (reason != Error.UserCancelled) {
            ShowError(reason);
        }
    }

    #endregion

    #region Message panel

    void ShowMessage(string title, string message)
    {

        if (state != ShopState.Visible) {
            return;
        }

        MessagePanel.gameObject.SetActive(true);
        // If either text field is unassigned, the panel still opens with whatever text it already
        // holds.
        if (MessagePanel.Body != null && MessagePanel.Title != null) {
            MessagePanel.Body.text  = message;
            MessagePanel.Title.text = title;
        }
    }

    #endregion

    #region Parental lock management

    void ShowParentalLock(bool animated = true)
    {
        ParentalLock.Show();
        if (animated) {
            const float fadeDuration = 0.1f;
            ParentalLock.CanvasFadeIn(fadeDuration);
        }
    }

    void HideParentalLock(bool animated = true)
    {
        if (animated) {
            float fadeDuration = 0.1f;
            ParentalLock.CanvasFadeOut(fadeDuration);
            // With animation, the lock fades for 0.1 s and is hidden once that same time has
            // passed.
            this.WaitForSecondsAndRun(fadeDuration, ParentalLock.Hide);
        }
        else {
            ParentalLock.Hide();
        }
    }

    public void ParentalLockAfterStateChange(ParentalLockUnity.State from, ParentalLockUnity.State to)
    {
        // Only the target state is used; unlisted states are ignored.
        switch (to) {
        case ParentalLockUnity.State.Showing:
            ParentalLock.ResetDigits();
            break;

        case ParentalLockUnity.State.Failure:
            TrackUnlock(success: false);
            ParentalLock.Shake();
            break;

        case ParentalLockUnity.State.Success:
            TrackUnlock(success: true);
            HideParentalLock(animated: true);
            // The lock fades out over 0.1 s, and the purchase attempt waits 0.2 s, so it starts
            // after the lock is gone.
            this.WaitForSecondsAndRun(0.2f, AttemptOrRestorePurchase);
            break;

        case ParentalLockUnity.State.Cancelled:
            TrackUnlock(success: false);
            HideParentalLock(animated: true);
            break;

        // After a wrong code the lock is tracked and shaken, and only dismissed once the shake
        // reports it has finished.
        case ParentalLockUnity.State.ShakingFinished:
            HideParentalLock(animated: true);
            break;
        }
    }

    #endregion

    #region Finger gestures management

    void FingerGesturesEnabled(bool enableFingerGestures)
    {
        if (FingerGestures.Instance == null) {
            Debug.LogWarningFormat("Shop: FingerGesturesEnabled {0} won't execute. FingerGestures is not present.", enableFingerGestures);
            return;
        }

        FingerGestures.Instance.enabled = enableFingerGestures;
    }

    #endregion

    #region Localization

    /// <summary>
    /// Expects a JSON object that maps locale codes to key/value tables. For example, for "fr" with
    /// only "en" present it returns the "en" table; with neither it returns null, and the panel
    /// keeps its authored text.
    /// </summary>
    Dictionary<string, string> LoadLocalizeStringsForLocale(string locale) {

        var localizationJson = Resources.Load<TextAsset>("Shop/Shop-Panel-Strings");
        if(localizationJson == null) return null;

        var stringTable = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(localizationJson.text);
        if (stringTable.ContainsKey(locale)) {
            return stringTable[locale];
        }

        if (stringTable.ContainsKey(kDefaultLocale)) {
            return stringTable[kDefaultLocale];
        }

        return null;
    }

    #endregion
    #region Toggle

    /// <summary>
    /// The listener is removed around the assignment so that syncing isOn to IsPremium does not
    /// call SetPremium and start a celebration or reset.
    /// </summary>
    void UpdateToggleState()
    {
        if (Toggle != null) {
            Toggle.onValueChanged.RemoveListener(SetPremium);
            Toggle.isOn = IsPremium;
            Toggle.onValueChanged.AddListener(SetPremium);
        }
    }

    /// <summary>
    /// Changes only the local freemium state, with no store call; switching on runs the same
    /// celebration as a real purchase.
    /// </summary>
    void SetPremium(bool value)
    {
        if (value) {
            CelebratePremiumPurchase();
        }
        else {
            RestoreFree();
        }    
    }

    #endregion

    #region Utilities

    string GetLocalizedString(string key, string defaultValue)
    {
        string localValue;
        if (localizedStrings != null && localizedStrings.TryGetValue(key, out localValue)) {
            return localValue;
        }

        return defaultValue;
    }

    /// <summary>
    /// Every error value gets the same message; the English defaults apply when a key or the whole
    /// table is missing.
    /// </summary>
    void ShowError(Error error)
    {
        ShowMessage(GetLocalizedString("error-title", "Error"), GetLocalizedString("error-message", "Oops! Something went wrong. Please make sure you’re online and logged into Google Play."));
    }

    /// <summary>
    /// Premium is set before the animation, so the completion sees IsPremium as true and hides the
    /// shop button after Hide's non-animated path closes the panel.
    /// </summary>
    void CelebratePremiumPurchase()
    {
        SharedGameState.Instance.FreemiumState = FreemiumState.Premium;

        System.Action completion = () => {
            Hide(animated: false);
            ShopButton.SetActive(!IsPremium);
        };

        SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Purchase");

        if (animations != null) {
            animations.StartPurchaseAnimation(0.25f, completion);
        }
        else {
            completion();
        }
    }

    void RestorePremium()
    {
        SharedGameState.Instance.FreemiumState = FreemiumState.Premium;

        Hide(animated: false);
        ShopButton.SetActive(!IsPremium);
    }

    /// <summary>
    /// Start and OnInitSuccess pass shouldHide false, since there only the flag and the button need
    /// syncing.
    /// </summary>
    void RestoreFree(bool shouldHide = true)
    {
        SharedGameState.Instance.FreemiumState = FreemiumState.Free;

        if (shouldHide) Hide(animated: false);
        ShopButton.SetActive(!IsPremium);
    }

    /// <summary>
    /// If the store already reports premium, no new purchase is made. Otherwise the outcome arrives
    /// later through OnPurchaseSuccess or OnPurchaseFailure.
    /// </summary>
    void AttemptOrRestorePurchase()
    {
        bool hasPremium = IAPStore.Instance.HasPremium();
        if (hasPremium) {
            CelebratePremiumPurchase();
        }
        else {
            IAPStore.Instance.PurchasePremium();
        }
    }

    private void TrackSuccessfulPurchase(UnityEngine.Purchasing.Product product)
    {
        string eventName = EventName.PurchaseSuccess;
        string[] ec = GetCurrentEventContext();

        // Both values default to "missing". The price uses decimal.ToString with the current
        // culture, so 1.99 can read "1,99" on some devices.
        string localizedPrice = "missing";
        string isoCurrency = "missing";
        if (product != null && product.metadata != null) {
            decimal mlPrice = product.metadata.localizedPrice;
            localizedPrice = mlPrice.ToString();
            if (!string.IsNullOrEmpty(product.metadata.isoCurrencyCode)) {
                isoCurrency = product.metadata.isoCurrencyCode;
            }
        }

        Facade.TrackEvent(eventName, new Dictionary<string, object>() {
            {"Location Name", ec[0]},
            {"Banner Name"  , ec[1]},
            {"Localised Price", localizedPrice},
            {"ISO Currency", isoCurrency}
        }, false);
    }

    private void Track(string eventName)
    {
        string[] ec = GetCurrentEventContext();

        Facade.TrackEvent(eventName, new Dictionary<string, object>() {
            {"Location Name", ec[0]},
            {"Banner Name"  , ec[1]}
        }, false);
    }

    private void TrackUnlock(bool success)
    {
        // Every outcome uses the same event name; only the Unlocks value differs.
        string eventName = "Lock Screen - Impression";
        string unlocks = success ? "yes" : "no";

        Facade.TrackEvent(eventName, new Dictionary<string, object>() {
            {"Unlocks", unlocks},
            {"Context", "IAP"}
        }, false);
    }

    /// <summary>
    /// Always returns two elements, so callers can read ec[0] and ec[1]. For example, Salon gives
    /// ["Salon", "CardboardBox"], and any unlisted scene gives two empty strings.
    /// </summary>
    private string[] GetCurrentEventContext()
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        switch(scene) {
            case "StartScreen":
                return new string[]{scene, "CharacterHeads"};
            case "Salon":
                return new string[]{scene, "CardboardBox"};
        }
        return new string[]{string.Empty ,string.Empty};
    }
#endregion
}
