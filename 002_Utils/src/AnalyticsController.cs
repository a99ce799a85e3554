using UnityEngine;

/**
 * Control Analytics
 * 
 * @version 2.0
 */
public class AnalyticsController : MonoBehaviour
{
	/**
	 * If has been loaded.
	 * 
	 * @property m_isLoaded
	 * @type bool
	 * @private
	 **/
	private bool m_isLoaded;
	
	/**
	 * The api key to use.
	 * 
	 * @property apiKey
	 * @type string
	 **/
	public string apiKey;

	/**
	 * Are ads initialized.
	 * 
	 * @property initializeAds
	 * @type bool
	 **/
	public bool initializeAds;

	/**
	 * Are enabled test ads.
	 * 
	 * @property enableTestAdsAndLogging
	 * @type bool
	 **/
	public bool enableTestAdsAndLogging;

	/**
	 * Awakes this instance.
	 *
	 * @method Awake
	 */
	private void Awake ()
	{
		// Done in Awake so the flag is already true when other scripts reach Start.
		m_isLoaded = false;
		
		Load();
			
		m_isLoaded = true;
	}

	/**
	 * Loads this instance.
	 *
	 * @method Load
	 */
	public void Load ()
	{
	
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
}
