-- The single-player battle's Lua side: the team from the monster bag and the map's loot asked of the game
-- server before a map is entered, the globals the battle calls, and the result panel (revive) of window_battle.
local Debug = luanet.import_type('UnityEngine.Debug')
local MBGame = luanet.import_type('MBGame')
local MyGui = luanet.import_type('MyGui')
local DataMgr = luanet.import_type('DataMgr')
local LuaNetHttp = luanet.import_type('LuaNetHttp')
local CMsgRepetitionHttp = luanet.import_type('msg.CMsgRepetitionHttp')

MSGTYPE.REPETITION = 3
local REP = { ENTER = 1, SUCC = 4 }

-- Entering a map (REP.ENTER): the reply brings the loot of its monsters and boxes (CMsgRepetitionHttp).
local function AskMapLoot(idMap)
    CMsgRepetitionHttp()
    LuaNetHttp.AddIntKeyValue('MsgType', MSGTYPE.REPETITION)
    LuaNetHttp.AddIntKeyValue('Action', REP.ENTER)
    LuaNetHttp.AddIntKeyValue('idmap', idMap)
    LuaNetHttp.SendMsg(false)
end

-- The main window's map control runs this, then the C# command EnterMap(idMap): the team takes the seats.
function SetBattleTeam(idMap)
    local game = MBGame.Instance()
    game:ClearTeamData()
    for i, m in ipairs(GetUserTeam()) do
        MBGame.CreatePlayer(i, m.id * 1000 + m.lv, 0, 0, 0, 0, i - 1)
    end
    game:SaveTeamSoldierFlag()
    AskMapLoot(idMap)
end

-- A map entered from Lua with the seats already set (the room's begin).
function EnterBattle(idMap)
    AskMapLoot(idMap)
    MBGame.Enter(idMap)
end

function GLGetBallSpeed(speed)
    return math.floor(speed)
end

-- Turns a boss wave gives for the speed-pass bonus.
function GetBossMaxRound(idMap)
    return 5
end

function OnEnterBattle(idMap)
    MyGui.ShowCtrl('window_main', false)
    Debug.Log('Lua: entered map ' .. idMap)
end

function OnEnterBattleFail()
    ClearWait()
    Debug.Log('Lua: the battle assets did not load')
end

function OnBattleResult(result)
    Debug.Log('Lua: battle result ' .. result)
    MyGui.GetLabel('Label_result_battle').text = result == 'win' and 'Stage clear' or 'Defeated'
    MyGui.ShowCtrl('Button_reborn_battle', result == 'fail')
    MyGui.ShowCtrl('result_battle', true)
end

-- The result panel's revive button.
function BattleReborn()
    MyGui.ShowCtrl('result_battle', false)
    MBGame.Reborn()
end

function OnExitBattle()
    MyGui.ShowCtrl('result_battle', false)
    MyGui.ShowCtrl('window_main', true)
    Debug.Log('Lua: left the battle')
end

-- The battle's windows are all in this module, loaded with main.lua.
function CheckLoadLua(name)
end

-- A long press on a ball's head shows its name and attack until it is let go.
CUIBattleAttr = {}

function CUIBattleAttr:OnHeadLook(idType)
    local id = math.floor(idType / 1000)
    local data = DataMgr.Instance()
    MyGui.GetLabel('Label_attr_battle').text = data:GetDataString('ball', id, 'name') .. ' ATK ' .. data:GetDataString('ball', id, 'attack')
    MyGui.ShowCtrl('Label_attr_battle', true)
end

function CUIBattleAttr:OnHeadLookClose(idType)
    MyGui.ShowCtrl('Label_attr_battle', false)
end

-- The reply to the win report: what the server paid for the map.
local ProcessOtherMsg = ProcessHttpMsg
function ProcessHttpMsg(msgType)
    if msgType ~= MSGTYPE.REPETITION then
        return ProcessOtherMsg(msgType)
    end
    if LuaNetHttp.GetIntKeyValue('Action') == REP.SUCC then
        Debug.Log('Lua: map ' .. LuaNetHttp.GetStringKeyValue('idmap') .. ' won, money +' .. LuaNetHttp.GetStringKeyValue('money')
            .. ', gold ' .. LuaNetHttp.GetStringKeyValue('gold'))
    end
end
