/*
 * Pickup that, on contact with the Player-tagged object while bonuses are allowed, adds one life
 * through Player.PlayerLife, plays both clips and destroys itself; Start and Update forward to
 * Bonus.
 */
using UnityEngine;

public class LifeBonus : Bonus {

    // Use this for initialization
    void Start () {
        base.Start();
    }

    // Update is called once per frame
    void Update () {
        base.Update();
    }
    public override void Get()
    {
        Player.PlayerLife.GetBonus(1);
        AudioManager.instance.PlaySound(applyClip, transform.position);
        AudioManager.instance.PlaySound(applyVoiceClip, transform.position);
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player")&& Player.PossibleToGetBonus())
        {
            Get();
            Destroy(); 
        }
    }
}
