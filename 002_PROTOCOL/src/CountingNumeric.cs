/*
 * Animates the number on a UILabel from a start value to a goal over one second. Each label has
 * one CountNumericInfo entry in datas: Add either creates it or points an existing one at a new
 * goal, starting from the value shown now. Update must be called regularly by its owner. It runs
 * at most every 0.05 seconds, sets each entry's value from the time elapsed and writes it to the
 * label, and removes entries once they reach the goal.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

class CountNumericInfo
{
    public UILabel label = null;

    public long init = 0;
    public long goal = 0;
    public long cur = 0;
    /// <summary>
    /// Always goal minus init, recomputed on every Add; Update moves cur from init by a share of
    /// this.
    /// </summary>
    public long amount = 0;
    public long begintime = 0;
    
    public string format = "{0}";

    public bool playsound = false;
}


class CountingNumeric : NrTSingleton<CountingNumeric>
{
    CountingNumeric() { }

    private List<CountNumericInfo> datas = new List<CountNumericInfo>();




    public bool Initialize()
    {
        return true;
    }

    float lastupdate = 0;

    float interval = 0.05f;


    public void Clear()
    {
        datas.Clear();
    }
    
    public CountNumericInfo Get(UILabel label)
    {
        foreach (var iter in datas)
        {
            if (iter.label != label)
                continue;

            return iter;
        }

        return null;
    }

	public void Add(UILabel label, int relative)
	{		
		long now = PublicMethod.time_inms();

		CountNumericInfo info = Get( label );
		
		if( label == null) NDebug.Log( "label == null" );
		if (info == null)
		{
			info = new CountNumericInfo();
            datas.Add(info);
            info.label = label;
            // The start value is parsed from the label's current text and thousands separators are
            // allowed, so "1,200" gives 1200; text that is not an int makes int.Parse throw.
            info.init = int.Parse(label.text, NumberStyles.AllowThousands);
            info.goal = info.init + relative;
        }
		else
		{
            // A second Add restarts from the value shown now and adds to the previous goal. For
            // example, with goal 100 and cur 40, adding 50 gives init 40, goal 150 and amount 110.
            info.init = info.cur;           
            info.goal = info.goal + relative;
        }

		info.begintime = now;
        info.amount = info.goal - info.init;
        info.cur = info.init;
    }



    public void Add(UILabel label, int init, int goal, string format = "{0}")
    {
        Add(label, init, goal, format, false);
    }
    public void Add(UILabel label, int init, int goal, string format, bool playSound)
    {
        long now = PublicMethod.time_inms();
        CountNumericInfo info = Get(label);
        
        if (info == null)
        {
            info = new CountNumericInfo();
            info.label = label;
            datas.Add(info);

            info.init = init;        
        }
        else
        {
            // For an existing entry the init argument is ignored, and counting continues from the
            // value shown now so the number does not jump.
            info.init =  info.cur;
        }
        info.goal = goal;
        info.format = format;
        info.begintime = now;
        info.amount = info.goal - info.init;
        info.cur = info.init;
        info.playsound = playSound;
    }

    public void Update()
    {
        if (datas.Count == 0)
            return;

        if (Time.time < lastupdate + interval)
            return;

        lastupdate = Time.time;

        // The animation always takes 1000 ms, however large the change.
        long total = 1000;

        long now = PublicMethod.time_inms();
        List<CountNumericInfo> removes = new List<CountNumericInfo>();
        foreach (var info in datas)
        {
            long playtime = now - info.begintime;
            playtime = Math.Min(playtime, total);
            // Progress is a whole percent; e.g. amount 250 after 420 ms gives 42, and cur becomes
            // init + 42 * 250 / 100 = init + 105.
            long playpercentage = playtime * 100 / total;


            if (playpercentage == 100)
            {
                // The entry is still written this pass, so the label ends on the exact goal before
                // the entry is removed.
                removes.Add(info);
            }

            info.cur = info.init + playpercentage * info.amount / 100;

            if (null == info.label) continue;

            string text = string.Format("{0:N0}", info.cur);
            // The label text is compared with the number before the format is applied, so this
            // skips the write only when the format leaves the number as it is.
            if (info.label.text == text) continue;

            info.label.text = string.Format(info.format, text);
        }
        foreach (var remove in removes)
        {
            datas.Remove(remove);
        }
    }
}
