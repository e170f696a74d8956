-- The Lua layer's entry: returns the table LuaSystem drives (awake, start, fixed_update) and defines the
-- globals the C# side calls during start-up, login and the main state.
luanet.load_assembly('UnityEngine')
local Debug = luanet.import_type('UnityEngine.Debug')
local GameProcedure = luanet.import_type('GameProcedure')
local HtttpManager = luanet.import_type('HtttpManager')
local LuaNetHttp = luanet.import_type('LuaNetHttp')
local UIProgress = luanet.import_type('UIProgress')
local UIWait = luanet.import_type('UIWait')
local MyGui = luanet.import_type('MyGui')
local LOGINCMD = luanet.import_type('LOGINCMD')
local CMsgLoginHttp = luanet.import_type('msg.CMsgLoginHttp')

MSGTYPE = { LOGIN = 1 }
-- Actions of the login message (LOGINCMD).
LOGIN = { LOGINGS = 2, CREATEROLE = 21 }
CMsgLogin = {}
require 'logic.room'
require 'logic.ui'

function GetMsgClass(msgType)
    if msgType == MSGTYPE.LOGIN then
        return CMsgLogin
    end
end

-- After the game server address changed (GameProcedure.ResetNewIP): log in again on the new one.
function CMsgLogin:CreateNewServerIP()
    local msg = CMsgLoginHttp()
    msg:CreateLoginMsg(GameProcedure.GetAccount())
    msg:SendMsg()
end

function InitLogic(bLogin)
    Debug.Log('Lua: ' .. (bLogin and 'login' or 'main') .. ' UI loaded')
end

function StartWait()
    if UIWait.Instance() then
        UIWait.Instance():StartWait()
    end
end

function ClearWait()
    if UIWait.Instance() then
        UIWait.Instance():Clear()
    end
end

function CheckStartWait(bWait)
    if bWait then
        StartWait()
    else
        ClearWait()
    end
end

-- A reply of the game server, after its C# handler: the login reply opens the main scene through the
-- progress window, whose end calls OnLoadFinish.
function ProcessHttpMsg(msgType)
    if msgType == MSGTYPE.ROOM then
        return ProcessRoomMsg()
    end
    if msgType == MSGTYPE.MAIL then
        return UI.ProcessMailMsg()
    end
    if msgType ~= MSGTYPE.LOGIN then
        return
    end
    local action = LuaNetHttp.GetIntKeyValue('Action')
    if action == LOGIN.LOGINGS and LuaNetHttp.HasKey('sessionid') then
        Debug.Log('Lua: logged in as user ' .. LuaNetHttp.GetStringKeyValue('id') .. ', session ' .. LuaNetHttp.GetStringKeyValue('sessionid'))
        UIProgress.Instance():Show(UIProgress.PROGRESS_LOGINMAIN, true)
        GameProcedure.Instance().Progress = 100
    elseif action == LOGIN.CREATEROLE then
        Debug.Log('Lua: role creation ' .. tostring(LuaNetHttp.GetStringKeyValue('ret')))
    end
end

-- No reply in time: send the request again.
function OnWWWTimeOut()
    LuaNetHttp.ReSendMsg()
end

function OnLoadFinish()
    MyGui.ShowCtrl('window_main', true)
    MyGui.GetLabel('Label_main_user').text = 'ID ' .. HtttpManager.Instance().strUID
    GameProcedure.AddTimeCheckWnd('window_main')
    UI.OnMainShown()
end

function OnExitMainState()
    ClearWait()
    GameProcedure.RemoveTimeCheckWnd('window_main')
    MyGui.ShowCtrl('window_main', false)
end

-- Back in the game after a pause: tell the game server the player is still there.
function OnApplicationFocus()
    if HtttpManager.Instance().strUID ~= '' then
        CMsgLoginHttp():CreateAction(LOGINCMD.KEEP_ALIVE)
        LuaNetHttp.SendMsg(false)
    end
end

function OnQuit()
    Debug.Log('Lua: OnQuit')
    GameProcedure.Quit()
end

require 'logic.battle'

require 'logic.misc'

local main = {}

function main.awake()
    Debug.Log('Lua: awake')
end

function main.start()
    Debug.Log('Lua: start')
end

-- Runs every half second while a timed window is open (window_main): the wait indicator.
function main.fixed_update()
    if UIWait.Instance() then
        UIWait.Instance():WaitUpdate()
    end
end

return main
