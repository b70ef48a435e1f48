/*
 * Shows one GameManager value, chosen by Type, on the Text or Image of the same object. It
 * refreshes when enabled and then on every CheckDataEvent for its type, and unsubscribes when
 * disabled so an inactive object is not updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameData : MonoBehaviour
{
    private Text _showtext;
    /// <summary>
    /// Fetched on first use and cached, so an object with only an Image never looks up a Text.
    /// </summary>
    private Text ShowText
    {
        get
        {
            if (_showtext == null)
            {
                _showtext = GetComponent<Text>();
            }
            return _showtext;
        }
    }
    private Image _showimg;
    private Image ShowImg
    {
        get
        {
            if (_showimg == null)
            {
                _showimg = GetComponent<Image>();
            }
            return _showimg;
        }
    }
    public GameManager.DataType Type;

    private void OnEnable()
    {
        // Refreshes first, since changes made while disabled were never received.
        CheckData(Type);
        GameManager.CheckDataEvent += CheckData;
    }
    private void OnDisable()
    {
        GameManager.CheckDataEvent -= CheckData;
    }
    void CheckData(GameManager.DataType _dt)
    {
        // Every instance hears every change, so changes for other types are ignored.
        if (_dt != Type)
        {
            return;
        }
        switch (_dt)
        {
            case GameManager.DataType.Stage:
                ShowText.text = "关卡 " + GameManager.CurrentStage.ToString();
                break;
            case GameManager.DataType.Score:
                ShowText.text = GameManager.Score.ToString();
                break;
            case GameManager.DataType.Gold:
                ShowText.text = GameManager.Gold.ToString();
                break;
            case GameManager.DataType.KnifeImg:
                // Asks SpriteManager.Load for the sprite named after the selected knife id, then
                // sizes the image to that sprite.
                ShowImg.sprite = SpriteManager.Load(string.Format("Knife/{0}.png", GameManager.KnifeID));
                ShowImg.SetNativeSize();
                break;
            case GameManager.DataType.RecordStage:
                ShowText.text = "关卡 " + GameManager.RecordStage.ToString();
                break;
            case GameManager.DataType.RecordScore:
                ShowText.text = "分数 " + GameManager.RecordScore.ToString();
                break;
            default:
                break;
        }
    }
}
