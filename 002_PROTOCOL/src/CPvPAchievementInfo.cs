/*
 * Holds three values, an int Kind, a byte Step and an int Param, each behind a plain get and set
 * property with no checks.
 */
using ValtaNix;

class CPvPAchievementInfo
{
    int kind;
    byte step;
    int param;
    public CPvPAchievementInfo() { }
    public int Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }
    public byte Step
    {
        get { return this.step; }
        set { this.step = value; }
    }
    public int Param
    {
        get { return this.param; }
        set { this.param = value; }
    }
}
