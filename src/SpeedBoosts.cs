/*
 * Multiplies the level speed by speedfactor while active and divides it back afterwards, so 10
 * becomes 15 and returns to 10.
 */
using UnityEngine;

public class SpeedBoosts : BaseBoost
{
    [SerializeField]
    private float speedfactor = 1.5f;

   protected override void DisableBoostLogic() {

        LevelManager.singleton.LevelSpeed /= speedfactor;
    }

    protected override void EnableBoostLogic() {

        LevelManager.singleton.LevelSpeed *= speedfactor;
    }
}
