using System.Collections.Generic;
using UnityEngine;

// Plays queued clips on this object's Animation; each starts its delay after the one before it
// (the first after it is queued).
public class BaseAnimator : MonoBehaviour
{
    List<Animation_node> mListNode = new List<Animation_node>();
    float mfWait;

    public void AddAnimation(string strName, float fDelay)
    {
        mListNode.Add(new Animation_node(strName, fDelay));
    }

    void Update()
    {
        if (mListNode.Count == 0)
        {
            mfWait = 0;
            return;
        }
        mfWait += Time.deltaTime;
        while (mListNode.Count > 0 && mfWait >= mListNode[0].nSecDelay)
        {
            mfWait -= mListNode[0].nSecDelay;
            GetComponent<Animation>().Play(mListNode[0].strName);
            mListNode.RemoveAt(0);
        }
    }
}
