/*
 * Shows the knife sprite Knife/{sibling index}.png and scales it by its horizontal position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKnife : MonoBehaviour
{
	public Image KnifeImg;

	int ID;
	void Awake()
	{
		ID = transform.GetSiblingIndex();
		KnifeImg.sprite = SpriteManager.Load(string.Format("Knife/{0}.png", ID));
		KnifeImg.SetNativeSize();
	}

	void Update()
	{
		// Scale is 0.5 + 4^-|x|: 1.5 at x = 0, 0.75 at x = ±1, and close to 0.5 further out.
		float x  = Mathf.Pow(4, transform.position.x * (transform.position.x < 0 ? 1 : -1));
		KnifeImg.transform.localScale = Vector3.one * (0.5f + x);
	}
}
