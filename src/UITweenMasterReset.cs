/*
 * Restarts each assigned tween from its beginning and plays it forward whenever this object is
 * enabled, going through position, rotation, scale, alpha and transform tweens in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITweenMasterReset : MonoBehaviour {
	
	/// <summary>
	/// These lists are filled in the Inspector, and a null list or a null entry is skipped rather
	/// than throwing.
	/// </summary>
	public List<TweenPosition> m_posTweens = new List<TweenPosition>();
	public List<TweenRotation> m_rotTweens = new List<TweenRotation>();
	public List<TweenScale> m_scaleTweens = new List<TweenScale>();
	public List<TweenAlpha> m_alphaTweens = new List<TweenAlpha>();
	public List<TweenTransform> m_transTweens = new List<TweenTransform>();


	public void OnEnable() {

		if (m_posTweens != null)
		{
			foreach (TweenPosition tPos in m_posTweens)
			{
				if (tPos != null)
				{
					// Resetting first puts the tween back at its start value, so the forward play
					// runs the full pass instead of resuming where it last stopped.
					tPos.ResetToBeginning();
					tPos.Play(true);
				}
			}
		}

		if (m_rotTweens != null)
		{
			foreach (TweenRotation tRot in m_rotTweens)
			{
				if (tRot != null)
				{
					tRot.ResetToBeginning();
					tRot.Play(true);
				}
			}
		}

		if (m_scaleTweens != null)
		{
			foreach (TweenScale tScale in m_scaleTweens)
			{
				if (tScale != null)
				{
					tScale.ResetToBeginning();
					tScale.Play(true);
				}
			}
		}

		if (m_alphaTweens != null)
		{
			foreach (TweenAlpha tAlpha in m_alphaTweens)
			{
				if (tAlpha != null)
				{
					tAlpha.ResetToBeginning();
					tAlpha.Play(true);
				}
			}
		}

		if (m_transTweens != null)
		{
			foreach (TweenTransform tTrans in m_transTweens)
			{
				if (tTrans != null)
				{
					tTrans.ResetToBeginning();
					tTrans.Play(true);
				}
			}
		}
	}
}
