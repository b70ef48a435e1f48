/*
 * Base class for fading UI screens: a CanvasGroup alpha tween shows or hides the object, and the
 * raycast filter accepts clicks only at full opacity, so a screen ignores input while it fades.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class SceneCtrl : MonoBehaviour, ICanvasRaycastFilter
{
    [HideInInspector]
    public CanvasGroup cg = null;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return CG.alpha == 1;
    }

    public CanvasGroup CG 
	{ 
		get
		{
			if(cg == null)
				cg = GetComponent<CanvasGroup>();
			if (cg == null)
				cg = gameObject.AddComponent<CanvasGroup>();
			return cg;
		}
	}

    public virtual void OpenScene()
    {
        CG.DOKill();
        CG.alpha = 0;
        gameObject.SetActive(true);
        // SetUpdate(true) runs the 0.2s fade on unscaled time, so it still completes when
        // Time.timeScale is 0.
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
    }

    public virtual void CloseScene()
    {
        CG.DOFade(0, 0.2f).SetUpdate(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
