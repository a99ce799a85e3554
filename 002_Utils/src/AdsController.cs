using UnityEngine;


/**
 * Control the state of the publicity
 * 
 * @version 2.0
 */
public class AdsController : MonoBehaviour
{

	/**
	 * Reference to this class.
	 * 
	 * @property instance
	 * @type AdsController
	 * @public
	 **/
	public static AdsController instance;
	
	/**
	 * Plays to show the next interstitial.
	 * 
	 * @property m_playsToShowAdd
	 * @type int
	 * @public
	 **/
	public int m_playsToShowAdd;
	
	/**
	 * Time to show the next interstitial.
	 * 
	 * @property m_timeToShowAdd
	 * @type float
	 * @public
	 **/
	public float m_timeToShowAdd;

	/**
	 * If has been loaded.
	 * 
	 * @property m_isLoaded
	 * @type bool
	 * @private
	 **/
	private bool m_isLoaded;
	
	/**
	 * If the adds has been loaded.
	 * 
	 * @property m_isAddLoaded
	 * @type bool
	 * @private
	 **/
	private bool m_isAddLoaded;

	/**
	 * If the rewarded video has been loaded.
	 * 
	 * @property m_isRewardVideoLoaded
	 * @type bool
	 * @private
	 **/
	private bool m_isRewardVideoLoaded;
	
	/**
	 * If the rewarded video has been loaded noticed to cache (for possible later use).
	 * 
	 * @property m_mustCacheRewardVideo
	 * @type bool
	 * @private
	 **/
	private bool m_mustCacheRewardVideo;

	/**
	 * Identify if the interstitial must be showed.
	 * 
	 * @property m_nextPlayToShowAd
	 * @type int
	 * @private
	 **/
	private int m_nextPlayToShowAd;
	
	/**
	 * Action to complete at end showing interstitial.
	 * 
	 * @property m_endShowingInterstitialAction
	 * @type System.Action<bool>
	 * @private
	 **/
	private System.Action<bool> m_endShowingInterstitialAction;
	
	/**
	 * Action to complete at end showing rewarded video.
	 * 
	 * @property m_endShowingRewardVideo
	 * @type System.Action<bool>
	 * @private
	 **/
	private System.Action<bool> m_endShowingRewardVideo;
	
	/**
	 * The timer of the last add.
	 * 
	 * @property m_timer
	 * @type float
	 * @private
	 **/
	private float m_timer;
	
	/**
	 * Key to use for the addShowedInPlay save.
	 * 
	 * @property ADSHOWEDINGAME_KEY
	 * @static
	 * @type string
	 * @public
	 **/
	public static string ADSHOWEDINGAME_KEY = "addShowedInPlay";
	
	/**
	 * Key to use for the videoRewardSeen save.
	 * 
	 * @property VIDEOREWARD_KEY
	 * @static
	 * @type string
	 * @public
	 **/
	public static string VIDEOREWARD_KEY = "videoRewardSeen";

	/**
	 * Start this instance.
	 *
	 * @method Start
	 */
	private void Start ()
	{
		m_isLoaded = false;
		
		instance = this;

		if (EncryptedPlayerPrefs.hasKey(ADSHOWEDINGAME_KEY))
		{
			// The saved value is the games-played count when the last interstitial was shown; the
			// next is due m_playsToShowAdd games later. E.g. saved 7 with 3 plays gives 10.
			m_nextPlayToShowAd = EncryptedPlayerPrefs.getInt(ADSHOWEDINGAME_KEY) + m_playsToShowAdd;
		}
		else
		{
			// With nothing saved, the first interstitial is due after m_playsToShowAdd games
			// counted from zero.
			m_nextPlayToShowAd = m_playsToShowAdd;
		}		
		// Set only after m_nextPlayToShowAd is computed, so isLoaded never reports true with the
		// threshold unset.
		m_isLoaded = true;
	}

	/**
	 * Update this instance.
	 *
	 * @method Update
	 */
	private void Update ()
	{
		// The timer stops at m_timeToShowAdd, so it only records that the interval has passed; it
		// is reset to zero only when an interstitial is shown.
		if (m_timer < m_timeToShowAdd)
		{
			m_timer += Time.deltaTime;
		}
	}

	/**
	 * When enabled listen to AdsorbEvents
	 *
	 * @method OnEnable
	 */
	private void OnEnable(){
		// Paired with the removals in OnDisable so handlers are not added twice when the object is
		// enabled again.
		AdsorbEvents.adsorbOnInterstitialAdDismissed += adsorbOnInterstitialAdDismissed;
		AdsorbEvents.adsorbOnInterstitialAdsAvailable += adsorbOnInterstitialAdsAvailable;
		AdsorbEvents.adsorbOnInterstitialAdFailed += adsorbOnInterstitialAdFailed;
	
	}

	/**
	 * On disable do not listen anymore to AdsorbEvents.
	 *
	 * @method OnDisable
	 */
	private void OnDisable(){
		
		AdsorbEvents.adsorbOnInterstitialAdDismissed -= adsorbOnInterstitialAdDismissed;
		AdsorbEvents.adsorbOnInterstitialAdsAvailable -= adsorbOnInterstitialAdsAvailable;
		AdsorbEvents.adsorbOnInterstitialAdFailed -= adsorbOnInterstitialAdFailed;
	
	}

	/**
	 * Configures the end interstitial action.
	 *
	 * @method configureEndInterstitial
	 * @param {System.Action<bool>} endShowingInterstitialAction Action to complete when has been showed an interstitial add.
	 */
	public void configureEndInterstitial(System.Action<bool> endShowingInterstitialAction)
	{
		m_endShowingInterstitialAction = endShowingInterstitialAction;
	}
	
	/**
	 * Configures the end rewarded video action.
	 *
	 * @method configureEndRewardVideo
	 * @param {System.Action<bool>} endShowingRewardVideo Action to complete when has been completed the video.
	 */
	public void configureEndRewardVideo(System.Action<bool> endShowingRewardVideo)
	{
		m_endShowingRewardVideo = endShowingRewardVideo;
	}
	
	/**
	 * Shows the interstitial ad.
	 *
	 * @method showInterstitialAd
	 */
	public void showInterstitialAd()
	{
		// Reported on every call, whether or not an interstitial is shown below.
		AdsorbAds.EnterGameScreen("end_game", false);
		
		// Once the reward-video key exists, interstitials are never shown again; only the key's
		// presence is checked.
		if (!EncryptedPlayerPrefs.hasKey(VIDEOREWARD_KEY))
		{
			// Either rule is enough: enough games since the last ad, or enough time.
			if (DataController.instance.getGamesPlayedCount() >= m_nextPlayToShowAd || m_timer >= m_timeToShowAdd)
			{
				m_timer = 0f;
				// Timer, saved count and next threshold restart together from this ad; the saved
				// count lets Start rebuild the threshold after a restart.
				EncryptedPlayerPrefs.setInt(ADSHOWEDINGAME_KEY, DataController.instance.getGamesPlayedCount());
				m_nextPlayToShowAd = DataController.instance.getGamesPlayedCount() + m_playsToShowAdd;
		
				AdsorbAds.ShowInterstitialAd();
			}
		}
		// Runs on every call, always with false, right after the request rather than on dismissal.
		if (m_endShowingInterstitialAction != null)
		{
			m_endShowingInterstitialAction(false);
		}
	}
	
	/**
	 * Requests a video rewarded ad.
	 *
	 * @method showVideoReward
	 */
	public void showVideoReward()
	{
	
	}
	
	/**
	 * Determines whether this instance is video reward complete.
	 *
	 * @method isVideoRewardComplete
	 * @return {bool} True if this instance is video reward complete; otherwise, false.
	 */
	public bool isVideoRewardComplete()
	{
		return EncryptedPlayerPrefs.hasKey(VIDEOREWARD_KEY);
	}

	/**
	 * Determines whether this instance is video reward ready.
	 *
	 * @method isVideoRewardReady
	 * @return {bool} True if this instance is video reward ready; otherwise, false.
	 */
	public bool isVideoRewardReady()
	{
		return m_isRewardVideoLoaded;
	}
	
	/**
	 * Determines if is loaded.
	 *
	 * @method isLoaded
	 * @return {bool} True if this instance is loaded; otherwise, false.
	 */
	public bool isLoaded()
	{
		return m_isLoaded;
	}

	/**
	 * Event launched when an Interstitial Add has been dismissed.
	 *
	 * @method adsorbOnInterstitialAdDismissed
	 */
	private void adsorbOnInterstitialAdDismissed(){
	
	}

	/**
	 * Event launched when an Interstitial Add has been loaded.
	 *
	 * @method adsorbOnInterstitialAdsAvailable
	 */
	private void adsorbOnInterstitialAdsAvailable(){
		
		m_isAddLoaded = true;
	
	}

	/**
	 * Event launched when an Interstitial Add has failed
	 *
	 * @method adsorbOnInterstitialAdFailed
	 */
	private void adsorbOnInterstitialAdFailed(){
	
	}
}
