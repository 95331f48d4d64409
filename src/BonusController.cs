/*
 * Spawns pickups from the Cache prefabs at random points above the field while the level logic
 * runs. A 3 to 6 second timer draws pickups by numeric ranges, and once the player's time drops
 * below 15, Cache[1] is spawned a single time.
 */
using UnityEngine;

public class BonusController : MonoBehaviour
{
    public Bonus[] Cache;
    bool GenTime;
    float TimeToBonus;
    public AudioClip addBonusClip;
    public static bool IsGameCompleted = false;
    void RandomizeTime()
    {
        // Integer Random.Range excludes its upper bound, so the delay is 3, 4, 5 or 6 seconds.
        TimeToBonus = Random.Range(3, 7);
    }
    public static void RemoveAll()
    {
        GameObject[] bonuses = GameObject.FindGameObjectsWithTag("BonusTag");
        foreach(var v in bonuses)
        {
            Destroy(v);
        }
    }
    void Start()
    {
        GenTime = false;
        IsGameCompleted = false;
        RandomizeTime();
    }

    void Update()
    {
        if (BaseMap.StopLogic)
        {
            return;
        }
        if (IsGameCompleted)
        {
            return;
        }

        TimeToBonus -= Time.deltaTime;
        if (Player.TimeLeft < 15.0 && !GenTime)
        {
            GenTime = true;
            var vec = new Vector3(Random.Range(3, 60), 6, Random.Range(3, 44));
            AudioManager.instance.PlaySound(addBonusClip, vec);
            Instantiate(Cache[1], vec, Quaternion.identity);
        }else if (TimeToBonus < 0)
        {
            RandomizeTime();
            var vec = new Vector3(Random.Range(3, 60), 6, Random.Range(3, 44));
            // Every entry whose From-to-To range holds rnd spawns. Overlapping ranges spawn
            // several pickups and an uncovered value spawns none; From 0 and To 22 give a 22 in
            // 110 chance.
            int rnd = Random.Range(0, 110);
            foreach (var v in Cache)
            {
                if(v.From <= rnd && rnd < v.To)
                {
                    AudioManager.instance.PlaySound(addBonusClip, vec);
                    Instantiate(v, vec, Quaternion.identity);
                }
            }
        }

    }
}
