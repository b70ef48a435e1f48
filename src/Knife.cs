/*
 * Drives one knife: it flies to the wheel, then either sticks as a child of the wheel or breaks
 * and ends the game, and on a level win physics flings it away. Landing is judged by angle in
 * CheckPosition, while touching another knife is caught by the trigger.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Knife : MonoBehaviour
{
	public bool ShootOver;
	public ParticleSystem HitEf;
	public SpriteRenderer KnifeImg;

	private void Awake()
	{
		// Only knives made while a level runs take the chosen skin; knives pre-placed before the
		// flag is set keep the prefab sprite.
		if (GameCtrl.Bo_GameStart)
		{
			KnifeImg.sprite = SpriteManager.Load($"Knife/{GameManager.KnifeID}.png");
		}
	}

	public void Shoot()
	{
		transform.DOMoveY(GameCtrl._CircleHeight-3.3f,0.05f).SetEase(Ease.Linear).OnComplete((() => {
			StartCoroutine(CheckPosition());
		}));
	}

	private void Break()
	{
		if (SettingScene.Bo_ScreenShake) Handheld.Vibrate();
		AudioManager.PlaySound(0);
		ShootOver = true;
		GameCtrl.instance.GameOver(transform.position);
		transform.DOKill();
		GetComponent<BoxCollider2D>().enabled = false;
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.isKinematic = false;
		rigidbody.gravityScale = 40;
		rigidbody.velocity = new Vector2(0, 20);
		rigidbody.angularDrag = 0;
		rigidbody.angularVelocity = 1500;
		Destroy(gameObject,1);
	}

	public void LvSuccess()
	{
		transform.parent = null;
		transform.DOKill();
		GetComponent<BoxCollider2D>().enabled = false;
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.isKinematic = false;
		rigidbody.gravityScale = 10;
		// Horizontal speed is 10 to 14 either way, upward speed 14 to 24 and spin 540 to 719
		// either way, since the int Range upper bound is exclusive.
		rigidbody.velocity = new Vector2(UnityEngine.Random.Range(10, 15)*(-1 + 2 * UnityEngine.Random.Range(0,2)), UnityEngine.Random.Range(14, 25));
		rigidbody.angularVelocity = UnityEngine.Random.Range(540, 720) * (-1 + 2 * UnityEngine.Random.Range(0, 2));
		Destroy(gameObject,1);
	}

	IEnumerator CheckPosition()
	{
		var _t = transform.parent;
		transform.SetParent(GameCtrl.CurrentCircle.transform);
		// Reparented first so a stuck knife turns with the wheel; landing within 10 degrees of a
		// knife, or after the game stopped, restores the old parent and breaks.
		if (!GameCtrl.Bo_GameStart || !GameCtrl.CurrentCircle.CheckHitPos())
		{
			transform.SetParent(_t);
			Break();
			yield break;
		}
		ShootOver = true;
		int num = 0;
		num += UnityEngine.Random.Range(1, 3);
		num = (int)Mathf.Repeat(num, 3);
		if (!GameCtrl.Bo_Boss)
		{
			AudioManager.PlaySound(num + 7);
		}
		else
		{
			AudioManager.PlaySound(SoundManager.Load($"Boss/{GameCtrl.BossID}-{num}.wav"));
		}
		if (GameCtrl.Bo_Boss)
		{
			HitEf.startColor = GameCtrl.instance.HitEFColorArray[GameCtrl.BossID%100];
		}
		HitEf.Play();
		GameCtrl.CurrentCircle.KnifeList.Add(this);
		GameCtrl.CurrentCircle.CheckHitTomato();
		GameManager.Score++;
		// Snaps the knife to radius 1.7 from the wheel centre, then again after one frame, before
		// the counter drops.
		transform.localPosition = transform.localPosition.normalized * 1.7f;
		yield return 1;
		transform.localPosition = transform.localPosition.normalized * 1.7f;
		GameCtrl.CurrentCircle.BeHit();
		GameCtrl.KnifeCount--;
		if (GameCtrl.KnifeCount <= 0)
		{
			GameCtrl.instance.LvSuccess();
		}
		else
		{
			GameCtrl.instance.CreatKnife();
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only a knife still in flight breaks when it touches an object tagged Knife.
		if (GameCtrl.Bo_GameStart && !ShootOver && other.CompareTag("Knife"))
		{
			Break();
		}
	}
}
