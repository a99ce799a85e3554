using UnityEngine;

/*
*	Class to controll the player animation scripts
*	
*/
public class PlayerAnimationController : MonoBehaviour {
	
    // The controller of the player (changing the state)
	public PlayerViewcontroller m_view;
    // The sound of the fan opening
    public AudioClip m_fansSound;
    // The sound of the animation to fall out the water is initialized
    public AudioClip m_initFallingSound;
    // The gameobject of the fish idle
    public GameObject m_idleObject;

    /*
	*	Notify the view controller that
	*	the init animation ended
	*	
	*/
    public void notifyEndInitAnimation() {
		// These public methods are called by animation events, which bind by method name, so
		// renaming one breaks its event.
		m_view.notifyEndInitAnimation();
	}
	
    /*
	*	Reset the animation
	*	
	*/
	public void reset() {

        // Reset the idle effect scale for the idle change
        m_idleObject.transform.localScale = Vector3.one;

        // Turn off all animations
		for (int a = 0; a < transform.childCount; a++) {
			// Deactivates every direct child, including the idle object if it is one. Whichever
			// animation plays next must be switched on again before it shows.
			transform.GetChild(a).gameObject.SetActive(false);
		}
	}

    #region animation notify methods
    
    /*
    *	Notify to play the opening of the fan sound
    *	
    */
    public void notifyFansSound() {
        SoundController.instance.play(m_fansSound);
    }

    /*
    *	Notify to play the sound of the fish initialization animation
    *	
    */
    public void notifyInitFallingDownSound() {
        SoundController.instance.play(m_initFallingSound);
    }

    /*
    *	Notify that the transition to idle is about to start
    *  
    */
    public void notifyDeflated() {
        // Notify the view controller
        m_view.notifyDeflated();
    }

    /*
    *	Notify that the transition to electrocution is about to start
    *   
    */
    public void notifyInflated() {
        // Notify the view controller
        m_view.notifyInflated();
    }

    #endregion

}
