/*
 * Small value types used by the game. WayNode pairs grid coordinates with a WayPoint. BonusData
 * holds a timed multiplier that falls back to 1 once its duration has been counted down by
 * per-frame Update calls. SingleUseBonusData hands out its value only once.
 */
using UnityEngine;

//Структуры, содержащие данные точки пути и координаты данной точки пути
public struct WayNode
{
    public  Vector2Int p;
    public WayPoint WayPointInstance;

    public WayNode(Vector2Int point, WayPoint wp)
    {
        p = point;
        WayPointInstance = wp;
    }
}

//Полезные структуры для реализации механики бонуса

public struct BonusData
{
    public float Duration;
    public float Value;

    public void GetBonus(float Default,float Time)
    {
        Value = Default;
        Duration = Time;
    }

    public void Reset()
    {
        Value = 1;
        // A negative duration makes the next Update set Value to 1.
        Duration = -0.1f;
    }

    /// <summary>
    /// With GetBonus(2, 5), Value stays 2 for about five seconds of calls. The first call after
    /// Duration goes negative restores 1.
    /// </summary>
    public void Update()
    {
        if (Duration >= 0)
            Duration -= Time.deltaTime;
        else
        Value = 1;
    }
}

public struct SingleUseBonusData
{
    public bool LoopPassed;
    public int Value;

    public void GetBonus(int Default)
    {
        Value = Default;
        LoopPassed = false;
    }

    /// <summary>
    /// Returns Value on the first call after GetBonus and 0 afterwards. Because this is a struct,
    /// calling it on a copy leaves the original unchanged.
    /// </summary>
    public int GetValue()
    {
        if (!LoopPassed)
        {
            LoopPassed = true;
            return Value;
        }
        else
            return 0;
    }


    public void Reset()
    {
        LoopPassed = true;
        Value= 0;
    }

    
}
