/*
 * A shield ball on the map that sets up its two sprites when initialised, changes texture as its
 * HP falls and plays a short birth sequence when it appears.
 */
using UnityEngine;
using System.Collections;
using MB;

public class ShieldBall : Ballbase
{
    UITexture mTexture;
    public ShieldBall()
    {
    
    }

    new public void Init(BallMapData info)
    {
        this.mMapData = info;
        base.Init(info.serverid, info.id, BallObjDef.Shield, 1, -1);

        CellPos = mMapData.pos;

        GameObject monsterObj = NGUITools.FindChild(gameObject, "bg_e_monster").gameObject;
        UITexture uitTexture =  monsterObj.GetComponent<UITexture>();
        uitTexture.mainTexture = WWWLoader.Instance().GetResource<Texture>(CfgData.typeData.strBig + "1", CfgData.typeData.strBig + "1");
        // Texture pixels divided by CELLPIXEL give a size in cells, which cellLocalLen turns into
        // local units, corrected for the object's x scale.
        uitTexture.width = Mathf.RoundToInt(uitTexture.mainTexture.width/CELLPIXEL* MBMap.cellLocalLen /myTrans.localScale.x);
        uitTexture.height = Mathf.RoundToInt(uitTexture.mainTexture.height / CELLPIXEL * MBMap.cellLocalLen / myTrans.localScale.x);
        mTexture = uitTexture;
        // The second sprite reuses the first's texture and size, moved down by half its width.
        monsterObj = NGUITools.FindChild(gameObject, "bg2_e_monster").gameObject;
        monsterObj.transform.localPosition = new Vector3(0, -uitTexture.width*0.5f,0);
        uitTexture = monsterObj.GetComponent<UITexture>();
        uitTexture.mainTexture = mTexture.mainTexture;
        uitTexture.width = mTexture.width;
        uitTexture.height = mTexture.height;

        monsterObj = NGUITools.FindChild(gameObject, "blood1_monster1").gameObject;
        colliderBall.tag = "MONSTER";
        monsterObj.SetActive(false);
    }
    /// <summary>
    /// Below 30% of maxHp texture "3" is used, below 60% texture "2", otherwise nothing changes.
    /// Example: maxHp 10, hp 5 gives texture "2".
    /// </summary>
    protected override void SetHpAction()
    {
        if (hp < maxHp * 0.3f)
        {
            mTexture.mainTexture = WWWLoader.Instance().GetResource<Texture>(CfgData.typeData.strBig + "3", CfgData.typeData.strBig + "3");
        }
        else if (hp<maxHp*0.6f)
        {
            mTexture.mainTexture = WWWLoader.Instance().GetResource<Texture>(CfgData.typeData.strBig + "2", CfgData.typeData.strBig + "2");
        }
    }
    public override void Born()
    {
        gameObject.SetActive(true);
        this.StartCoroutine(OnBorn());
    }

    /// <summary>
    /// Holds the born state for 0.3 s, then switches to standing with a random value from 0 to 1.
    /// </summary>
    IEnumerator OnBorn()
    {
        this.ChangeState(PlayState.born);
        yield return new WaitForSeconds(0.3f);
        this.ChangeState(PlayState.stand, UnityEngine.Random.Range(0.0f, 1.0f));
        MBGame.CheckPlayerPos(this);
    }
}
