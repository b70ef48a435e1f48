/*
 * Stretches this object's scale on one axis so a 720x1280 design fills a screen of another shape:
 * a 1440x1920 screen has aspect 0.75 > 0.5625, so x is multiplied by 1280/1920*1440/720 = 1.33.
 */
using UnityEngine;

public class FitScreen : MonoBehaviour
{
    public static int Width = 720;  //设计宽
    public static int Height = 1280; //设计高

    private void Start()
    {
        float _aspect = (float)Width / Height;
        Vector3 _scale = transform.localScale;
        if ((float)Screen.width / Screen.height > _aspect)
            _scale.x *= (float)Height / Screen.height * Screen.width / Width;
        else
            _scale.y *= (float)Width / Screen.width * Screen.height / Height;
        transform.localScale = _scale;
    }
}
