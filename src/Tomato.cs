/*
 * Fruit target with two outcomes: Explode pays one gold and splits the tomato into two launched
 * pieces, while Drop turns the whole tomato into a falling physics body.
 */
using DG.Tweening;
using UnityEngine;

public class Tomato : MonoBehaviour
{
	public SpriteRenderer SRExplode;
    public Rigidbody2D RbPieces1,RbPieces2;

	public void Explode()
	{
		AudioManager.PlaySound(3, false);
        GameManager.Gold += 1;
        // The explosion sprite is unparented first so that deactivating the tomato below does not
        // hide it; the sprite fades over 0.1s and is removed after 1s.
        SRExplode.transform.parent = null;
		SRExplode.gameObject.SetActive(true);
		SRExplode.DOFade(0, 0.1f);

		RbPieces1.velocity = new Vector2(Random.Range(-3f, -1f), Random.Range(10f, 15f));
		RbPieces1.angularVelocity = 720;
		RbPieces2.velocity = new Vector2(Random.Range(1f, 3f), Random.Range(10f, 15f));
		RbPieces2.angularVelocity = -720;


        GameManager.GMDestory(SRExplode.gameObject, 1);
		gameObject.SetActive(false);
	}

	public void Drop()
	{
		transform.parent = null;
		Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
		rb.gravityScale = 5;
		rb.velocity = new Vector2(Random.Range(-4f, 4f), Random.Range(10f, 15f));
		rb.angularVelocity = 720;
		Destroy(gameObject, 1.5f);
	}
}
