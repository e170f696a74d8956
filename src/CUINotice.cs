/*
 * Shows floating notice text through one HUDText, which is spawned when the singleton is first
 * requested. A list tracks the texts still on screen: an identical notice repeated back to back
 * only refreshes the last item's time, and the HUDText's OnDelete callback removes a text from the
 * list once it disappears. Only the newest entry is compared, so a repeat that comes after a
 * different notice is shown again.
 */
using System.Collections.Generic;
using UnityEngine;


public class CUINotice
{
    private HUDText mHudText;
    private List<string> mListNoticeText = new List<string>();

    private CUINotice()
    {
        Init();
    }
    private static CUINotice s_Instance = null;
    public static CUINotice Instance()
    {
        if (s_Instance == null) {
            s_Instance = new CUINotice();
        }
        return s_Instance;
    }

    public void Init()
    {
        mHudText = Spawner.CreateNotice(Vector3.zero);
        mHudText.GetComponent<UIFollowTarget>().isUIPos = true;
        mHudText.transform.position = Vector3.zero;
        mHudText.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        mHudText.OnDelete = new HUDText.EventDelegate(OnTextDelete);
    }

    public void OnTextDelete(string text)
    {
        mListNoticeText.Remove(text);
    }

    public void Add(string strNotice, Vector3 vPos)
    {
        HUDText hudText = mHudText;
        if (mListNoticeText.Count > 0 && mListNoticeText[mListNoticeText.Count- 1] == strNotice)
        {
            hudText.UpdateLastItemTime();
            return;
        }

        hudText.gameObject.GetComponent<UIFollowTarget>().targetposition = vPos;
        hudText.transform.localPosition = vPos;
        hudText.Add(strNotice, new Color (0, 1, 1, 1), 0);
        mListNoticeText.Add(strNotice);
    }
}
