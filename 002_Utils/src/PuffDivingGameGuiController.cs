/*
 * Writes elapsed time and completion percentage into two labels, and after the base reset puts
 * zeroed text back.
 */
using UnityEngine;

public class PuffDivingGameGuiController : GameGUIController 
{
	public UILabel m_time;
	public UILabel m_percentage;

	public void setTime(float time)
	{
		m_time.text = string.Format("{0:0..000} S", time);
	}

	public void setPercentage(float percentage)
	{
		m_percentage.text = string.Format("{0:0..00} %", percentage);
	}

	public override void reset()
	{
		base.reset();
		m_percentage.text = "0.00%";
		m_time.text = "0.000 S";
	}
}
