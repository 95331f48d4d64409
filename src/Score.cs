/*
 * Awards 100 through Player.PlayerScoreBonus with two sounds, either on player contact when
 * Player.PossibleToGetBonus allows it, after which the pickup is destroyed, or when Get is called
 * directly, as RandomBonus does through its Cache.
 */
using UnityEngine;

public class Score : Bonus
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
        Player.PlayerScoreBonus.GetBonus(100);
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
