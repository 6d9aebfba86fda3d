/*
 * Mission message structs passed as IMsg: one carries an elapsed time, the rest a count with one
 * GameEnums tag, or three for a kill (zombie type and two damage owners).
 */
using UnityEngine;

public struct MsgMissionClearTime : IMsg
{
    public int elapsedTime;
}

public struct MsgMissionControl : IMsg
{
    public GameEnums what;
    public int num;
}

public struct MsgMissionKickZombie : IMsg
{
    public GameEnums what;
    public int num;
}


public struct MsgMissionKillZombie : IMsg
{
    public GameEnums zombieType;
    public GameEnums dmgOwner1;
    public GameEnums dmgOwner2;
    public int num;
}

public struct MsgMissionUse : IMsg
{
    public GameEnums what;
    public int num;
}
