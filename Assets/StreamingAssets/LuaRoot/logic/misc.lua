-- The character-create window's class toggles and the hand-on from a created role to character select.
local GameProcedure = luanet.import_type('GameProcedure')
local GAMESTATE = luanet.import_type('GAMESTATE')
local LuaNetHttp = luanet.import_type('LuaNetHttp')
local MyGui = luanet.import_type('MyGui')
local UIRoleCreate = luanet.import_type('UIRoleCreate')

-- A class toggle of Window_RoleCreate (RoleCreate_Checkbox_<name>) hands its state to UIRoleCreate.On<name>Activate.
function OnRoleClassToggle(name)
    local ui = UIRoleCreate.Instance()
    ui['On' .. name .. 'Activate'](ui, MyGui.GetCheck('RoleCreate_Checkbox_' .. name).value)
end

-- A role made in the character-create state is the account's character, which character select enters.
local processHttpMsg = ProcessHttpMsg
function ProcessHttpMsg(msgType)
    processHttpMsg(msgType)
    if msgType == MSGTYPE.LOGIN and LuaNetHttp.GetIntKeyValue('Action') == LOGIN.CREATEROLE and LuaNetHttp.GetStringKeyValue('ret') == 'success'
        and GameProcedure.Instance():GetCurState() == GAMESTATE.CHARCREATE_STATE then
        GameProcedure.m_ProCharSel.m_iCharacterCount = 1
        GameProcedure.m_ProCharCreate:ChangeToRoleSel()
    end
end
