/*
 * Acts as the target wheel. It holds the knives and tomatoes stuck to it as children, tests
 * whether an angle is free, reacts to hits and scatters its children when a level is won. All
 * three angle checks compare each child's local z angle with the negated wheel angle, both cut to
 * whole degrees and measured the short way round.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Circle : MonoBehaviour
{
	public SpriteRenderer CircleImg;
	public List<Knife> KnifeList = new List<Knife>();
	public List<Tomato> TomatoList = new List<Tomato>();

	private void OnEnable()
	{
		// Boss wheels swap in the boss sprite keyed by BossID, and other wheels keep the prefab
		// sprite.
		if (GameCtrl.Bo_Boss)
		{
			CircleImg.sprite = SpriteManager.Load($"Boss/{GameCtrl.BossID}.png");
		}
	}

	public void BeHit()
	{
		// The wheel jumps up 0.12 and slides back in 0.1s while the material's _Range eases from
		// 0.3 to 0 over 0.2s.
		DateSetting.SetLocalPositionY(transform, GameCtrl._CircleHeight + 0.12f);
		transform.DOLocalMoveY(GameCtrl._CircleHeight, 0.1f).SetEase(Ease.Linear);

		float range = 0.3f;
		DOTween.To(() => range, x => range = x, 0f, 0.2f).OnUpdate(()=> {
			CircleImg.material.SetFloat("_Range", range);
		});
	}
	public void CheckHitTomato()
	{
		foreach (var item in TomatoList)
		{
			if (!item.gameObject.activeSelf)
				continue;
			int th = (int)item.transform.localEulerAngles.z;
			int ch = (int)-transform.localEulerAngles.z;
			if (th < 0)
				th += 360;
			if (ch < 0)
				ch += 360;
			int diff = System.Math.Abs(ch - th);
			// Takes the shorter arc, so th 5 with a wheel at z 5 (ch 355) gives 350, which becomes
			// 10.
			if (diff > 180)
				diff = 360 - diff;
			if (diff < 15)
			{
				item.Explode();
			}
		}
	}
	public bool CheckHitPos(int _limit=10)
	{
		foreach (var item in KnifeList)
		{
			int th = (int)item.transform.localEulerAngles.z;
			int ch = (int)-transform.localEulerAngles.z;
			if (th < 0)
				th += 360;
			if (ch < 0)
				ch += 360;
			int diff = System.Math.Abs(ch - th);
			if (diff > 180)
				diff = 360 - diff;
			// Any knife within _limit degrees blocks the spot; a knife at 350 with the wheel at 20
			// (ch 340) differs by 10 and fails the default check.
			if (diff <= _limit)
			{
				return false;
			}
		}
		return true;
	}
	public bool CheckTomatoPos()
	{
		if (!CheckHitPos(15))
			return false;
		foreach (var item in TomatoList)
		{
			int th = (int)item.transform.localEulerAngles.z;
			int ch = (int)-transform.localEulerAngles.z;
			if (th < 0)
				th += 360;
			if (ch < 0)
				ch += 360;
			int diff = System.Math.Abs(ch - th);
			if (diff > 180)
				diff = 360 - diff;
			if (diff <= 20)
			{
				return false;
			}
		}
		return true;
	}
	public void LvSuccess()
	{
		CircleImg.enabled = false;
		AudioManager.PlaySound(GameCtrl.Bo_Boss ? 2 : 1);
		foreach (var item in KnifeList)
		{
			item.LvSuccess();
		}
		foreach (var item in TomatoList)
		{
			if (!item.gameObject.activeSelf)
				continue;
			item.Drop();
		}
	}
}
