-- The player's monster bag: the team reported to the game server at login.
local DataMgr = luanet.import_type('DataMgr')

local team = { { id = 1001, lv = 1 }, { id = 1002, lv = 1 }, { id = 1003, lv = 1 } }

-- The team in seat order: the battle and the room take their balls from it.
function GetUserTeam()
    return team
end

-- Number of monsters in the player's team.
function LoadUserMonster()
    return #team
end

-- Sum of the levels of the team.
function GetUserMonsterParam()
    local sum = 0
    for _, m in ipairs(team) do
        sum = sum + m.lv
    end
    return sum
end

-- Number of monster kinds in the game data (table "ball").
function GetAllMonsterParam()
    return DataMgr.Instance():GetDataMap('ball').Count
end
