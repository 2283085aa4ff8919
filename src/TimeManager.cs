/*
 * Keeps a seconds-based clock synced from a time server. Sync fetches a number as text and stores
 * it in CurrentTime. On the first success it fires the one-shot afterSync handlers, and on every
 * success it fires the afterEverySync handlers. Between syncs, Update advances CurrentTime once
 * per second of frame time and raises the Timer handlers. Pausing records PausedTime and marks the
 * clock unsynced; resuming starts a fresh sync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : SSingleton<TimeManager>
{
    public delegate void EventHandler(long time);

    /// <summary>
    /// Seconds left until the next tick; it starts at 0, so the first Update ticks at once.
    /// </summary>
    private float delay;

    public string timeServer = @"http://time-server.example";
    public bool IsSynced { get; private set; }

    private event EventHandler Timer = null;
    public void AddTimerHandler(EventHandler timer)
    {
        if( timer != null )
            Timer += timer;
    }

    public void RemoveTimerHandler(EventHandler timer)
    {
        if( timer != null )
            Timer -= timer;
    }


    private event EventHandler afterSync = null;
    /// <summary>
    /// Runs the handler now if synced; otherwise it is queued for the next successful sync only.
    /// </summary>
    public void AfterSync(EventHandler sync)
    {
        if( IsSynced )
            sync( CurrentTime );
        else
            afterSync += sync;
    }

    private event EventHandler afterEverySync = null;
    /// <summary>
    /// When synced, the handler runs now and is also kept for every later sync.
    /// </summary>
    public void AfterEverySync(EventHandler sync)
    {
        if( IsSynced )
            sync( CurrentTime );

        afterEverySync += sync ;
    }


    /// <summary>
    /// Counted in seconds: Update adds one per second, and the Date formats read it as seconds
    /// since 1970.
    /// </summary>
    public static long CurrentTime {get; private set;}
    /// <summary> 마지막 접속 해제 시간 </summary>
    public static long PausedTime {get; private set;}

    public enum TimeFormat
    {
        HM,
        HMS,
        MS,
        Date,
        DateTime,
        Cooltime
    }

    public static int BonusInterval = 1000000;
    public static int EventInterval = 1000000;
    

    void Awake() 
    {
        IsSynced = false;
    }

    void Start() 
    {
        SyncTime();
    }

    void Update()
    {
        // Adding 1 instead of resetting carries the overshoot forward; for example, -0.2 becomes
        // 0.8. The clock advances at most one tick per frame.
        delay -= Time.deltaTime;

        if( delay <= 0 )
        {
            CurrentTime++;
            delay++;
            
            if(Timer != null)
                Timer(CurrentTime);
        }
    }


    /// <summary>
    /// IsSynced stays false until Sync succeeds, so AfterSync calls made in between are queued.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            PausedTime = CurrentTime;
            IsSynced = false;
        }
        else
        {
            IsSynced = false;
            SyncTime();
        }
    }

    public void SyncTime() 
    {
        StartCoroutine(Sync());
    }

    IEnumerator Sync()
    {
        var www = new WWW(timeServer);

        yield return www;

        long time;

        // A failed request or a non-numeric body leaves CurrentTime and IsSynced unchanged, and no
        // retry is scheduled.
        if( !long.TryParse(www.text, out time) )
            yield break;
        
        CurrentTime = time;

        if( !IsSynced )
        {
            IsSynced = true;

            if(afterSync != null)
            {
                afterSync(CurrentTime);
                // Clearing after the call makes these handlers one-shot.
                afterSync = null;
            }
        }
        
        if(afterEverySync != null)
            afterEverySync(CurrentTime);
        
    }


    /// <summary>
    /// Total hours, not wrapped at 24; for example, 90061 gives 25.
    /// </summary>
    public static int GetHour(long time)
    {
        return (int)(time / 3600);
    }

    // how long -> x minutes (over == true) 
    // x minutes ago -> x % 60 (over == false)
    public static int GetMinute(long time, bool over = false)
    {
        // For example, 3725 gives 62 with over set and 2 without it.
        if(over)
            return (int)time/60;
        else
            return (int)(time/60) % 60;
    }

    public static int GetSecond(long time)
    {
        // For example, 3725 gives 5.
        return (int)time % 60;
    }

    
    public static string CurrentTimeString()
    {
        // Reads the device clock, not the synced CurrentTime.
        return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string ToString(long time)
    {
        return ToString(time, TimeFormat.DateTime, false);
    }

    public static string ToString(long time, TimeFormat type)
    {
        return ToString(time, type, false);
    }

    public static string ToString(long time, TimeFormat type, bool local)
    {
        // HM, HMS and MS treat time as a duration, while Date and DateTime treat it as seconds
        // since 1970. Cooltime falls through to the plain number.
        switch(type)
        {
            case TimeFormat.HM:
                return string.Format("{0:00}:{1:00}", TimeManager.GetHour(time), TimeManager.GetMinute(time));
            case TimeFormat.HMS:
                return string.Format("{0:00}:{1:00}:{2:00}", TimeManager.GetHour(time), TimeManager.GetMinute(time), TimeManager.GetSecond(time));
            case TimeFormat.Date:
            {
                // The epoch has unspecified kind, which ToLocalTime treats as UTC, so local shifts
                // the result to the device zone; for example, 86400 gives 1970-01-02 before any
                // shift.
                var date = new System.DateTime(new System.DateTime(1970, 1, 1).Ticks + (time * TimeSpan.TicksPerSecond));

                if( local )
                    date = date.ToLocalTime();

                return date.ToString("yyyy-MM-dd");
            }
            case TimeFormat.DateTime:
            {
                var date = new System.DateTime(new System.DateTime(1970, 1, 1).Ticks + (time * TimeSpan.TicksPerSecond));

                if( local )
                    date = date.ToLocalTime();
                
                return date.ToString("yyyy-MM-dd HH:mm:ss");
            }
            case TimeFormat.MS:
                return string.Format("{0:00}:{1:00}", TimeManager.GetMinute(time), TimeManager.GetSecond(time));
            case TimeFormat.Cooltime:
            break;
        }

		return time.ToString();
    }

    public static string ToString(float time, TimeFormat type)
    {
        switch(type)
        {
            // Picks the shortest form from the truncated whole seconds. For example, 3725 gives
            // 01:02:05 and 125 gives 02:05. 7.6 gives "8", because N0 rounds, and 0.4 gives "0.4".
            case TimeFormat.Cooltime:
                var l = (long)time;

                int h = TimeManager.GetHour(l);
                int m = TimeManager.GetMinute(l);
                int s = TimeManager.GetSecond(l);

                if(h > 0)
                {
                    return string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
                }
                else
                {
                    if(m > 0)
                    {
                        return string.Format("{0:00}:{1:00}", m, s);
                    }
                    else
                    {
                        if(s > 0)
                        {
                            return time.ToString("N0");
                        }
                        else
                        {
                            return time.ToString("N1");
                        }
                    }
                }
        }

		return time.ToString();
    }
    
    
    /// <summary>
    /// Returns the date as a yyyyMMdd integer; for example, 0 gives 19700101.
    /// </summary>
    public static int GetDate(long time, bool local)
    {
        var date = new System.DateTime(new System.DateTime(1970, 1, 1).Ticks + (time * TimeSpan.TicksPerSecond));

        if( local )
            date = date.ToLocalTime();
        
        return int.Parse( date.ToString("yyyyMMdd") );
    }

    public static int AddDate(long time, bool local, int days)
    {
        var date = new System.DateTime(new System.DateTime(1970, 1, 1).Ticks + (time * TimeSpan.TicksPerSecond));

        if( local )
            date = date.ToLocalTime();
        
        // Days are added after the optional local conversion, so the day boundary follows the
        // chosen zone.
        return int.Parse( date.AddDays(days).ToString("yyyyMMdd") );
    }

    /// <summary>
    /// Drops every subscriber, including queued AfterSync handlers, without touching the sync
    /// state.
    /// </summary>
    public void Clear()
    {
        Timer = null;
        afterSync = null;
        afterEverySync = null;
    }


    /// <summary>
    /// Device UTC clock in Unix seconds, independent of the server-synced CurrentTime.
    /// </summary>
    public static int Now
    {
        get
        {
            DateTime originTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
            return (int)(System.DateTime.UtcNow - originTime).TotalSeconds;
        }
    }
}
