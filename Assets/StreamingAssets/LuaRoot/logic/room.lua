-- The multiplayer room: the game server hands out a room of a map with its battle server and key, the battle
-- socket joins it (MBGame.JoinRoomFromLua), the owner begins (MBGame.BeginBattle), and the battle reports here
-- who joined, the start and who left (the GLBattle* globals).
local Debug = luanet.import_type('UnityEngine.Debug')
local MBGame = luanet.import_type('MBGame')
local HtttpManager = luanet.import_type('HtttpManager')
local LuaNetHttp = luanet.import_type('LuaNetHttp')

MSGTYPE.ROOM = 5
local ROOM = { JOIN = 1 }

-- Asks for a room of the map, bringing the team's balls (type = ball id * 1000 + level).
function JoinRoom(idMap)
    local balls = {}
    for _, m in ipairs(GetUserTeam()) do
        balls[#balls + 1] = m.id * 1000 + m.lv
    end
    LuaNetHttp.AddStringKeyValue('MsgType', tostring(MSGTYPE.ROOM))
    LuaNetHttp.AddIntKeyValue('Action', ROOM.JOIN)
    LuaNetHttp.AddIntKeyValue('idmap', idMap)
    LuaNetHttp.AddStringKeyValue('balls', table.concat(balls, ','))
    LuaNetHttp.SendMsg(true)
end

-- The reply: where the room is and the key it takes.
function ProcessRoomMsg()
    local idRoom = LuaNetHttp.GetIntKeyValue('idroom')
    local name = 'Player ' .. HtttpManager.Instance().strUID
    if MBGame.JoinRoomFromLua(idRoom, LuaNetHttp.GetStringKeyValue('ip'), LuaNetHttp.GetIntKeyValue('port'), name, LuaNetHttp.GetStringKeyValue('key')) then
        Debug.Log('Lua: joining room ' .. idRoom .. ' as ' .. name)
    end
end

-- Only the room's owner (the first to join) begins.
function BeginRoom()
    MBGame.BeginBattle()
end

function GLBattleRoomJoin(name, count, bOwner)
    Debug.Log('Lua: ' .. name .. ' joined the room, ' .. count .. ' in it' .. (bOwner == 1 and '; you are its owner' or ''))
end

-- The owner began: the seats are set, every player enters the map.
function GLBattleRoomBegin(idMap)
    Debug.Log('Lua: the room begins map ' .. idMap)
    EnterBattle(idMap)
end

-- A team mate left: his balls play on for the owner.
function GLBattleOtherPlayerExit(name)
    Debug.Log('Lua: ' .. name .. ' left the room')
end

local function LeaveBattle()
    if MBGame.IsInMap then
        MBGame.Exit()
    end
end

function GLBattleRoomOwnerExit(name)
    Debug.Log('Lua: the room owner ' .. name .. ' left, the battle ends')
    LeaveBattle()
end

function GLBattleRoomOffline(name)
    Debug.Log('Lua: the battle server is lost, the battle ends')
    LeaveBattle()
end
