/*
 * Calls Player.EnemySpeed.GetBonus with 0.5 and 10 and plays two sounds when collected; Harvester
 * scales its step rate by EnemySpeed.Value. Collection happens on player contact when
 * Player.PossibleToGetBonus allows, or through RandomBonus's Cache.
 */
using UnityEngine;

public class SlowBonus : Bonus
{
	// Use this for initialization
	void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}

    public override void Get()
    {
        Player.EnemySpeed.GetBonus(0.5f,10.0f);
        AudioManager.instance.PlaySound(applyClip, transform.position);
        AudioManager.instance.PlaySound(applyVoiceClip, transform.position);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && Player.PossibleToGetBonus())
        {
            Get();
            Destroy();
        }
        if (other.gameObject.CompareTag("WayPointTag"))
        {

            return;
        }

    }

}
