/*
 * Pickup that, when touched by the Player-tagged object while bonuses are allowed, passes 1.25 and
 * 10.0 to Player.PlayerSpeed.GetBonus, plays both apply clips and then destroys itself.
 */
using UnityEngine;

public class AcceletateBonus : Bonus
{
    public override void Get()
    {
        Player.PlayerSpeed.GetBonus(1.25f, 10.0f);
        AudioManager.instance.PlaySound(applyClip, transform.position);
        AudioManager.instance.PlaySound(applyVoiceClip, transform.position);
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player")&&Player.PossibleToGetBonus())
        {
            if (!Player.PossibleToGetBonus())
                return;
            Get();
            Destroy();
        }
    }
}
