/*
 * Value enums for usemap data: buff kinds, completion and use flags, how a value is modified,
 * player side, quantity comparison and sound channel. Each member has an explicit number starting
 * from zero, so stored integers keep their meaning even if members are reordered.
 */
namespace Simulator
{
    public enum eBuffType
    {
        HP = 0,
        MAXHP = 1,
        ATTACKPOWER = 2,
        ATTACKSPEED = 3,
        MOVESPEED = 4,
        TEAMCHANGE = 5,
        STUN = 6,
        TRAP = 7,
        FREEZE = 8,
        DEATH = 9,
        SCALE = 10,
        BLINK = 11,
        ATTACKWEIGHT = 12,
        DOTDAMAGE = 13,
    }

    public enum eComplete
    {
        UnComplete = 0,
        Complete = 1,
    }

    public enum eModifyValue
    {
        add = 0,
        subtract = 1,
        set = 2,
    }

    public enum ePlayer
    {
        NPC = 0,
        Player = 1,
    }

    public enum eQuantity
    {
        most = 0,
        exactly = 1,
        least = 2,
    }

    public enum eSoundType
    {
        se = 0,
        bgm = 1,
        amb = 2,
    }

    public enum eUse
    {
        UnUse = 0,
        Use = 1,
    }
}
