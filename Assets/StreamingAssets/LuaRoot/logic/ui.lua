-- The UI's Lua: the main window's buttons (notice board, mail list, music switch through the confirm dialog),
-- the mail window's recycled list and the card carousel. The C# classes the UI's Lua strings reach are globals
-- here, so a chunk typed in the running game (Player command "lua CHUNK") reaches them as these strings do.
luanet.load_assembly('UnityEngine')
Debug = luanet.import_type('UnityEngine.Debug')
Vector2 = luanet.import_type('UnityEngine.Vector2')
Vector3 = luanet.import_type('UnityEngine.Vector3')
AnimationCurve = luanet.import_type('UnityEngine.AnimationCurve')
GameProcedure = luanet.import_type('GameProcedure')
MyGui = luanet.import_type('MyGui')
LuaNetHttp = luanet.import_type('LuaNetHttp')
MBGame = luanet.import_type('MBGame')
GameMessage = luanet.import_type('GameMessage')
CGameConfig = luanet.import_type('CGameConfig')
UIManager = luanet.import_type('UI.UIManager')
CUIConfirmEx = luanet.import_type('CUIConfirmEx')
ConfirmType = luanet.import_type('ConfirmType')
ConfirmBtnType = luanet.import_type('ConfirmBtnType')
UIUpgradeBoard = luanet.import_type('UIUpgradeBoard')
GameEvent = luanet.import_type('GameEvent')
UIWait = luanet.import_type('UIWait')
UITipsScript = luanet.import_type('UITipsScript')
GameUIAnimate = luanet.import_type('GameUIAnimate')
UIGarbage = luanet.import_type('UIGarbage')
CMsgMailHttp = luanet.import_type('msg.CMsgMailHttp')
UILogicRookie = luanet.import_type('UILogicRookie')

UI = {}
MSGTYPE.MAIL = 4
local MAIL = { LIST = 1 }

-- The first component of that type on the named control or below it.
function UI.Find(name, typeName)
    return MyGui.GetCtrl(name):GetComponentInChildren(luanet.ctype(luanet.import_type(typeName)), true)
end

-- The main window is up: the notice board (opened by Button_main_notice) gets the publisher's bulletin.
function UI.OnMainShown()
    UIUpgradeBoard.Instance():Init()
    UIUpgradeBoard.Instance():SetText(GameProcedure.GetUpdateInfoBulletin_content())
end

-- Button_gonggao_ok: its SendMessage target (Hide) has already hidden the board; the C# CloseWnd comes next.
function UI.OnNoticeRead()
    Debug.Log('Lua: notice read, board ' .. (MyGui.GetCtrl('window_gonggao').activeSelf and 'open' or 'hidden'))
end

-- The beginner guide (UILogicRookie.OnOpen(id)): its label runs the current target's Lua and then this,
-- which moves to the next node or closes the guide after the last.
function GuideClick()
    UILogicRookie.OnClick()
end

-- Button_main_music: the confirm dialog asks, its answer (UI.OnConfirm) switches the music.
function UI.AskMusic()
    local on = GameProcedure.isBgmPlaying()
    CUIConfirmEx.Open(ConfirmType.CONFIRMTYPE_NONE, ConfirmBtnType.BUTTON_YESNO, on and 'Turn the music off?' or 'Turn the music on?', 0, 0)
end

-- A confirm button, before its C# command (CUIConfirmEx:OnOK/OnCancel) closes the dialog.
function UI.OnConfirm(yes)
    Debug.Log('Lua: confirm ' .. (yes and 'yes' or 'no'))
    if yes then
        GameProcedure.SetBgm(not GameProcedure.isBgmPlaying())
    end
    MyGui.GetLabel('Button_main_music').text = 'Music: ' .. (GameProcedure.isBgmPlaying() and 'on' or 'off')
end

-- Button_main_mail: asks the game server for the mail list; the reply fills table "mail" (CMsgMailHttp).
function UI.RequestMail()
    CMsgMailHttp()
    LuaNetHttp.AddIntKeyValue('MsgType', MSGTYPE.MAIL)
    LuaNetHttp.AddIntKeyValue('Action', MAIL.LIST)
    LuaNetHttp.SendMsg(true)
end

-- The mail list reply, after CMsgMailHttp stored it: the mail window lists table "mail".
function UI.ProcessMailMsg()
    if LuaNetHttp.GetIntKeyValue('Action') ~= MAIL.LIST then
        return
    end
    local ids = {}
    for i = 1, LuaNetHttp.GetIntKeyValue('num') do
        LuaNetHttp.SetLevel(tostring(i))
        ids[i] = LuaNetHttp.GetIntKeyValue('id')
        LuaNetHttp.SetLastLevel()
    end
    Debug.Log('Lua: ' .. #ids .. ' mail(s)')
    UI.ShowMail(ids)
end

-- The mail window lists these rows of table "mail" in its recycled list.
function UI.ShowMail(ids)
    UI.mails = ids
    if not MyGui.GetCtrlEx('window_mail') then
        MyGui.LoadUIFile('window_mail')
    end
    MyGui.ShowCtrl('window_mail', true)
    local list = UI.Find('Grid_mail', 'UILoopScrollView')
    list.functionLua = 'UI.FillMail'
    list:Init('mail_item')
    list.MaxNum = #UI.mails
    for slot = 0, list.MinNum - 1 do
        UI.FillMail(slot, slot)
    end
end

-- The recycled list shows row index (from 0) of the mail list in its cell slot.
function UI.FillMail(index, slot)
    local cell = UI.Find('Grid_mail', 'UILoopScrollView'):GetItem(slot)
    local id = UI.mails[index + 1]
    cell:SetActive(id ~= nil)
    if id then
        MyGui.SetLabel(cell, GameProcedure.GetData('mail', id, 'title'))
    end
end

-- The card carousel (window_cards): the three cards from their resting places on a 300 wide track.
function UI.ShowCards()
    if not MyGui.GetCtrlEx('window_cards') then
        MyGui.LoadUIFile('window_cards')
    end
    MyGui.ShowCtrl('window_cards', true)
    local cards = UI.Find('window_cards', 'UIDragChoose')
    cards.mObjTargetA = MyGui.GetCtrl('card_a').transform
    cards.mObjTargetB = MyGui.GetCtrl('card_b').transform
    cards.mObjTargetC = MyGui.GetCtrl('card_c').transform
    cards.mChooseNum = 3
    cards:SetScaleRange(Vector3(0.6, 0.6, 1), Vector3(1, 1, 1))
    cards:SetPositions(Vector2(-300, 0), Vector2(0, 0), Vector2(300, 0), Vector2(0, 150))
end

CUIHome = CUIHome or {}

-- The carousel's front card after a drag.
function CUIHome:OnChooseCard(name)
    Debug.Log('Lua: chose ' .. name)
    MyGui.GetLabel('Label_cards').text = name
end
