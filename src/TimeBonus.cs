/*
 * Adds time through Player.PlayerTime.GetBonus(10) with two sounds, either on player contact when
 * Player.PossibleToGetBonus allows, after which the pickup is destroyed, or through a direct Get
 * call such as RandomBonus makes.
 */
using UnityEngine;

public class TimeBonus : Bonus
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
        Player.PlayerTime.GetBonus(10);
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
		

	}

}
