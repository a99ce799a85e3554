/*
 * Moves a panel into and out of view with a position tween while fading a background with an alpha
 * tween. Both tweens share one duration, curve and delay for each direction. A show or hide starts
 * from a direct call or from an inspector flag that Update polls. A busy flag drops new requests
 * until the position tween reports its end through a callback named by string. That callback then
 * runs an optional end action, and the end of a hide also deactivates the object.
 */
using UnityEngine;
using System;

public class PopUp : MonoBehaviour
{
    public GameObject 		m_panel;
	public float 			m_showDelay = 0;
	public float 			m_hideDelay = 0;
	public float 			m_showDuration;
	public float 			m_hideDuration;
	public AnimationCurve 	m_showCurve;
	public AnimationCurve m_hideCurve;
	public Vector3			m_showEndPosition;
	public Vector3			m_hideEndPosition;

	public GameObject m_background;
	public float 	m_showAlpha;
	public float 	m_hideAlpha = 0;

	//Popup activation
	public bool m_activateShow = false;
	public bool m_activateHide = false;

	//optional
	public AudioClip m_showSound;
	public AudioClip m_hideSound;


	protected Action 	m_showEndAction;
	protected Action m_hideEndAction;

	/// <summary>
	/// Set false while a show or hide tween runs and true again only by a finish callback, so
	/// requests made mid-animation are dropped, not queued.
	/// </summary>
	protected bool m_canBeUsed;


	void Awake()
	{
		m_activateShow = m_activateHide = false;
		m_canBeUsed = true;
	}

	void Update()
	{
		// Show wins when both flags are set in the same frame; the hide flag stays set and is
		// consumed next frame, where hide is dropped if the show tween is still running.
		if (m_activateShow){
			m_activateShow = false;
			show ();
		}
		else if(m_activateHide){
			m_activateHide = false;
			hide ();
		}
	}

	public virtual void show()
	{
		if (m_canBeUsed) {
			m_canBeUsed = false;
			// A hidden popup is left inactive by onHideFinish, so show has to reactivate it before
			// tweening.
			if (!gameObject.activeSelf)
				gameObject.SetActive (true);
			
			var tween = TweenPosition.Begin (m_panel, m_showDuration, m_showEndPosition);
			tween.animationCurve = m_showCurve;
			tween.delay = m_showDelay;

			var tween2 = TweenAlpha.Begin (m_background, m_showDuration, m_showAlpha);
			tween2.animationCurve = m_showCurve;
			tween2.delay = m_showDelay;

			// Only the position tween reports completion; the alpha tween has the same duration
			// and delay, so it ends at the same time.
			tween.eventReceiver = gameObject;
			// The method is named by a string, so renaming onShowFinish breaks completion unless
			// this string changes too.
			tween.callWhenFinished = "onShowFinish";

			if (m_showSound != null)
				SoundController.instance.play (m_showSound, 1f);
		}
	}

	public virtual void hide()
	{
		if (m_canBeUsed) {
			m_canBeUsed = false;
			var tween = TweenPosition.Begin (m_panel, m_hideDuration, m_hideEndPosition);
			tween.animationCurve = m_hideCurve;
			tween.delay = m_hideDelay;

			var tween2 = TweenAlpha.Begin (m_background, m_hideDuration, m_hideAlpha);
			tween2.animationCurve = m_hideCurve;
			tween2.delay = m_hideDelay;
			
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = "onHideFinish";

			if (m_hideSound != null)
				SoundController.instance.play (m_hideSound, 1f);
		}
	}

	public void onShowFinish()
	{
		// Use is re-enabled before the end action runs, so the action can itself call show or
		// hide.
		m_canBeUsed = true;
		if (m_showEndAction != null)
			m_showEndAction ();
	}

	public void onHideFinish()
	{
		m_canBeUsed = true;
		if (m_hideEndAction != null)
			m_hideEndAction ();
		
		// Runs after the callback, so the callback sees the popup still active. A show or hide
		// that the callback started keeps it active, so that its tweens can finish.
		if (m_canBeUsed)
			gameObject.SetActive (false);
	}
}
