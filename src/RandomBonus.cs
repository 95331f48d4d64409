/*
 * Gives the player one random effect on pickup, then plays applyClip and destroys the pickup.
 */
using UnityEngine;


public class RandomBonus : Bonus
{
	public Bonus[] Cache;
	public AudioClip addPlayerSlowClip;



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

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player") && Player.PossibleToGetBonus())
		{
			// ind is 0 to 5: 0 gives a CameraSlope bonus, 1 calls PlayerSpeed.GetBonus with 0.5
			// and 10, and 2 to 5, two times in three, hand off to one of the first four Cache
			// bonuses, so Cache needs at least four entries.
			int ind = Random.Range(0, 6);
			if (ind == 0)Player.CameraSlope.GetBonus(1);
			if (ind == 1)
			{
					Player.PlayerSpeed.GetBonus(0.5f, 10.0f);
					AudioManager.instance.PlaySound(addPlayerSlowClip, transform.position);


			}
			if (ind >= 2)
			{
				ind = Random.Range(0, 4);
				Cache[ind].Get();
			}

            AudioManager.instance.PlaySound(applyClip, transform.position);
            Destroy();

        }



		if (other.gameObject.CompareTag("WayPointTag")){

			return;
		}


	}

}
