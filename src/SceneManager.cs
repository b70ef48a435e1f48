/*
 * Shows and hides UI screens that sit under MainCanvas as children named after SceneName, keeping
 * the open ones in a stack whose top is CurrentScene. Opening a screen pushes it and puts it in
 * front in both depth and sibling order. It also briefly covers the canvas with a transparent
 * blocker so clicks during the change are ignored. ChangeTo closes everything, then opens the
 * target after a short pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SceneManager : MonoBehaviour
{
    public enum SceneName
    {
        Title, Game, Finish, KnifeShop, Setting, none // none不是Scene
    }

    public static SceneManager instance;
    public Animation ChangeAnim;
    /// <summary>
    /// Static, and may hold one name more than once, since OpenScene does not check for it.
    /// </summary>
    public static List<SceneName> SceneList = new List<SceneName>();
    public Transform URAnchor;
    public Transform MainCanvas;

    [HideInInspector]
    public SceneCtrl[] Scenes;

    GameObject ForbidClickObj;

    public static SceneName CurrentScene
    {
        get
        {
            if (SceneList.Count == 0)
            {
                return SceneName.none;
            }
            return SceneList[SceneList.Count - 1];
        }
    }
    public static SceneName LastScene
    {
        get
        {
            if (SceneList.Count <= 1)
            {
                return SceneName.none;
            }
            return SceneList[SceneList.Count - 2];
        }
    }
    public static SceneName NextScene;
    public static SceneName LastChangeScene;
    void Awake()
    {
        instance = this;
        Scenes = new SceneCtrl[5];
        // Only the first five values map to screens; none is left out.
        for (int i = 0; i < 5; i++)
        {
            Scenes[i] = MainCanvas.Find(((SceneName)i).ToString()).GetComponent<SceneCtrl>();
        }

		float _width = Screen.width;
		float _height = Screen.height;
		// Makes the canvas 2*URAnchor.x wide and 2*URAnchor.x*height/width tall to match the
		// screen aspect: with x at 3.6 on a 1080x1920 screen it becomes 7.2 by 12.8.
		float _addUpHeight = (URAnchor.position.x * _height / _width) - URAnchor.position.y;
        MainCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(URAnchor.position.x, URAnchor.position.y + _addUpHeight) * 2;

        ForbidClickObj = new GameObject();
        ForbidClickObj.name = "ForbidClick";
        // A fully transparent image still catches raycasts, so enabling it blocks clicks.
        ForbidClickObj.AddComponent<Image>().color = Color.white * 0;
        ForbidClickObj.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height) / 100;
        ForbidClickObj.transform.SetParent(MainCanvas);
        ForbidClickObj.transform.SetAsLastSibling();
        ForbidClickObj.transform.SetLocalPositionZ(-9.5f);
        ForbidClickObj.SetActive(false);
    }

    /// <summary>
    /// 切换到指定Scene
    /// </summary>
    public void ChangeTo(SceneName scenename, System.Action _action = null)
    {
        StartCoroutine(IE_ChangeScene2(scenename));
    }
    IEnumerator IE_ChangeScene2(SceneName scenename)
    {
        // Recorded before CloseAll empties the stack, which would make CurrentScene none.
        LastChangeScene = CurrentScene;
        CloseAll();
        yield return new WaitForSeconds(0.3f);
        OpenScene(scenename);
    }
    IEnumerator IE_ChangeScene(SceneName scenename, System.Action _action = null)
    {
        ChangeAnim.Play();
        yield return new WaitForSeconds(0.5f);
        LastChangeScene = CurrentScene;
        CloseAll();
        OpenScene(scenename);
        if (_action != null)
        {
            _action();
        }
        yield return new WaitForSeconds(0.33f);
    }

    /// <summary>
    /// 打开Scene
    /// </summary>
    public void OpenScene(SceneName scenename)
    {
        SceneList.Add(scenename);
        // Each pushed screen sits 2 units nearer in z: the first at 0, the second at -2.
        Scenes[(int)scenename].transform.SetPositionZ(-SceneList.Count * 2 + 2);//UI深度设置
        // Index childCount-2 puts the screen just before the last child, where Awake placed the
        // click blocker.
        Scenes[(int)scenename].transform.SetSiblingIndex(MainCanvas.childCount - 2);//设置当前Scene在UI中最上层
        StartCoroutine(CantClick(0.2f));
        Scenes[(int)scenename].OpenScene();
    }
    IEnumerator CantClick(float t)
    {
        ForbidClick(true);
        yield return new WaitForSeconds(t);
        ForbidClick(false);
    }

    /// <summary>
    /// 允许或禁止点击
    /// </summary>
    public void ForbidClick(bool isforbid)
    {
        ForbidClickObj.SetActive(isforbid);
    }


    /// <summary>
    /// 关闭Scene
    /// </summary>
    public void CloseScene(SceneName scenename)
    {
        // Screens that are not open are ignored; Remove drops only the first matching entry.
        if (!SceneList.Contains(scenename))
        {
            return;
        }
        Scenes[(int)scenename].CloseScene();
        SceneList.Remove(scenename);
    }
    /// <summary>
    /// 关闭所有Scene
    /// </summary>
    public void CloseAll()
    {
        foreach (var _item in SceneList)
        {
            Scenes[(int)_item].CloseScene();
        }
        SceneList.Clear();
    }
}
