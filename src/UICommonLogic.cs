using UnityEngine;

/// <summary>
/// 专门应对UI交互的逻辑处理类
/// </summary>
public class UICommonLogic : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 登陆界面确认键按下
    /// </summary>
    private void OnLogoUIConfirmClick()
    {
        Debug.Log("LogoUIConfirm");
        // Loads scene index 1 from the build settings.
        Application.LoadLevel(1);
    }

    private void OnBagItem1Click()
    {
        // The control name is looked up globally; if it is missing, nothing happens.
        GameObject itemCtrl = GameObject.Find("bagitem-2");
        if (itemCtrl == null)
        {
            return;
        }
        UIAtlas atlas = (UIAtlas)Resources.Load("Atlases/Main/MainAtlas", typeof(UIAtlas));
        UISprite sprite = NGUITools.AddSprite(itemCtrl, atlas, "face");
        // NGUITools.AddSprite places the sprite under the control; the scale and position are
        // reset so it sits at the parent's origin before it is sized pixel-perfect.
        sprite.transform.localScale = new Vector3(1, 1, 1);
        sprite.transform.localPosition = new Vector3(0, 0, 0);

        sprite.MakePixelPerfect();
    }

    /// <summary>
    /// 隐藏控件
    /// </summary>
    /// <param name="objIn"></param>
    private void HideCtrl(GameObject objIn)
    {
        NGUITools.SetActive(objIn, false);
        Debug.Log("Hello World");
       
    }


    /// <summary>
    /// 显示控件
    /// </summary>
    /// <param name="objIn"></param>
    private void ShowCtrl(GameObject objIn)
    {
        NGUITools.SetActive(objIn, true);
        
    }


}
