/*
 * Runs character creation. Init looks up the two profession toggles, the name field, the
 * description label, the warning label and the title graphics, then picks a random starting
 * profession. Each profession callback sets the class, a sex value on the character-create
 * procedure, the description text and the matching title. Confirm checks that the name is
 * non-empty and at most ten characters before passing name and class to the procedure and creating
 * the role. A count of name requests decides whether choosing warrior asks for a new random name.
 */
using UnityEngine;


public class UIRoleCreate : MonoBehaviour
{
    ///////////////////////////
	public const int MAX_PROFESSION = 2;

    public static UIRoleCreate s_Instance;

    /// <summary>
    /// Index 0 is the warrior toggle and index 1 the magic toggle, and RandomProfession maps
    /// indices to classes in that order.
    /// </summary>
    public UIToggle[] m_vecProfessionCheckBox = new UIToggle[MAX_PROFESSION];
	CLASS m_eClass = CLASS.CLASS_WARRIAL;
    UILabel m_Input_name;
    UILabel mLabelRoleDesc;
    UILabel mLabelWarning;
    UIPanel mPanel;
    GameObject mObjMagicTitle;
    GameObject mObjWarrailTitle;
    int m_nReqRandNameCount = 0;

    public static UIRoleCreate Instance()
    {
        return s_Instance;
    }


    public void Init()
    {
		m_vecProfessionCheckBox[0] = MyGui.GetCheck(GUIStringDefine.GUI_RoleCreate_WarrailCheck);
		m_vecProfessionCheckBox[1] = MyGui.GetCheck(GUIStringDefine.GUI_RoleCreate_MagicChek);
        m_Input_name = MyGui.GetLabel(GUIStringDefine.GUI_RoleCreate_Name);
        mLabelRoleDesc = MyGui.GetLabel("Lable_word_RoleCreate");
        mPanel = NGUITools.FindInParents<UIPanel>(mLabelRoleDesc.gameObject);
        mLabelWarning = MyGui.GetLabel("RoleCreate_Label_Warning");
		mObjMagicTitle = MyGui.GetCtrlEx("bg_title_RoleCreate_Magic");
		mObjWarrailTitle = MyGui.GetCtrlEx("bg_title_RoleCreate_Warrail");

		RandomProfession();
	}

	void RandomProfession()
	{
		// Integer Range excludes its maximum, so the result is 0 or 1.
		int nCheckBox = UnityEngine.Random.Range(0,MAX_PROFESSION);
		m_vecProfessionCheckBox[nCheckBox].Set(true);
		if (nCheckBox == 0)
		{
			// Warrior uses sex value 1 and magic uses 2, matching the toggle callbacks below.
			GameProcedure.m_ProCharCreate.m_ucSex = 1;
            m_eClass = CLASS.CLASS_WARRIAL;
            mLabelRoleDesc.text = GameMessage.GetString("CLASS1_DESC");
			mObjMagicTitle.SetActive(false);
			mObjWarrailTitle.SetActive(true);
		}
		else if (nCheckBox == 1)
		{
			GameProcedure.m_ProCharCreate.m_ucSex = 2;
            m_eClass = CLASS.CLASS_MAGIC;
            mLabelRoleDesc.text = GameMessage.GetString("CLASS2_DESC");
			mObjMagicTitle.SetActive(true);
			mObjWarrailTitle.SetActive(false);
			mPanel.Refresh();
		}
	}

    void Awake()
    {
        s_Instance = this;
    }

    public void UpdateRandomName()
    {
        // An inactive screen keeps its current name text.
        if (!base.gameObject.activeSelf) { return; }

        //切换界面的时候会进来这里
        m_Input_name.text = GameProcedure.m_ProCharCreate.GetRandomName();

    }
    public void SetVisiable( bool bVisiable )
    {
        if( bVisiable )
        {
            if (!base.gameObject.activeSelf)
            {
                base.gameObject.SetActive(true);
            }

            UpdateRandomName();
        }
        else
        {
            base.gameObject.SetActive(false);  
        }
    }

	public void OnWarrailActivate(bool bActive)
    {
        if (bActive)
        {
            GameProcedure.m_ProCharCreate.m_ucSex = 1;
            m_eClass = CLASS.CLASS_WARRIAL;
            mLabelRoleDesc.text = GameMessage.GetString("CLASS1_DESC");
			mObjMagicTitle.SetActive(false);
			mObjWarrailTitle.SetActive(true);
			mPanel.Refresh();

            //第一次随机名字的时候点击战士，则会将给名字编辑框赋值
            if (m_nReqRandNameCount > 0)
            {
                GameProcedure.m_ProCharCreate.CreateRandomName();
            }
        }
    }

    public void OnMagicActivate(bool bActive)
    {
        if (bActive)
        {
            GameProcedure.m_ProCharCreate.m_ucSex = 2;
            m_eClass = CLASS.CLASS_MAGIC;
            mLabelRoleDesc.text = GameMessage.GetString("CLASS2_DESC");
			mObjMagicTitle.SetActive(true);
			mObjWarrailTitle.SetActive(false);
			mPanel.Refresh();

            //最开始的时候法师没有被选中，所以要手动点击才可以生成随机名字
            GameProcedure.m_ProCharCreate.CreateRandomName();
            ++m_nReqRandNameCount;
        }
    }

    public void OnArcherActivate(bool bActive)
    {
        if (bActive)
        {
            m_eClass = CLASS.CLASS_BOW;
            mLabelRoleDesc.text = GameMessage.GetString("CLASS3_DESC");
            mPanel.Refresh();
        }
    }

    public void OnConfirmBtnClicked(GameObject Obj)
    {
        string strRoleName = m_Input_name.text;

        // Example: an empty name shows the null-name warning, an 11-character name shows the
        // length warning, and a 10-character name passes. Length counts UTF-16 characters.
        if (strRoleName == string.Empty)
        {
            OnWarning(GameMessage.GetString("nullname"));
            return;
        }
        else 
        {
            if (strRoleName.Length > 10)
            {
                OnWarning(GameMessage.GetString("leninvalid"));
                return;
            }
        }

        mLabelWarning.text = string.Empty;
        // The class enum is narrowed to a byte for the procedure.
        GameProcedure.m_ProCharCreate.SetRoleCreateInfo(strRoleName, (byte)m_eClass);
        GameProcedure.m_ProCharCreate.CreateRole();
    }

    public void OnRandNameClicked(GameObject Obj)
    {
        GameProcedure.m_ProCharCreate.CreateRandomName();
        ++m_nReqRandNameCount;
    }

    public void OnWarning(string value)
    {
        mLabelWarning.text = value;
    }
}
