/*
 * A flamethrower-style gun that spawns a detached flame effect for each shot. The effect reports
 * hits back through a callback. The looping sound stays alive while shots keep coming and fades
 * out shortly after the last one.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class FlameShot : Gun
{
  PlaySoundResult soundResult;
  public override WeaponBase.NetworkHit2D fire() {
    LeftDelay = AttackSpeed;
    Durability--;

    Player.rebound(Rebound);

    FlameShotEffect flameShotEffect = ObjectPool.Obtain("FlameShotEffect", AimTransform).GetComponent<FlameShotEffect>();

    flameShotEffect.transform.SetParent(null);
    flameShotEffect.show();
    flameShotEffect.OnHitMonster = onHitMonster;

    // The running sound is reused while it plays, so rapid shots do not stack new instances.
    if(soundResult == null || soundResult.ActingVariation.IsPlaying == false)
      soundResult = Audio.Play("FlameShot");
    soundResult.ActingVariation.FadeToVolume(1 * MasterAudio.MasterVolumeLevel, 0.15f * MasterAudio.MasterVolumeLevel);
    // Restarting the coroutine pushes the fade-out back with each shot.
    StopCoroutine("coSoundOff");
    StartCoroutine("coSoundOff");

    return new WeaponBase.NetworkHit2D();
  }

  /// <summary>
  /// Fills the shared hitInfo from the effect's report, with zero direction and the KnockBack
  /// option as knock-back.
  /// </summary>
  private void onHitMonster(Unit unit, Collider2D other, float damagePercent) {
    hitInfo.unit = unit;
    hitInfo.damage.attacker = Owner;
    hitInfo.damage.value = Player.Damage;
    hitInfo.damage.collider = other;
    hitInfo.damage.direction = Vector3.zero;
    hitInfo.damage.knockBackPercent = getValue(Option.KnockBack);

    onHitMonster(hitInfo);
  }

  public override bool IsDirectAttack {
    get {
      return false;
    }
  }

  IEnumerator coSoundOff()  {
    // Waits a little longer than one attack interval, so continuous fire never triggers the fade.
    yield return new WaitForSeconds(AttackSpeed * 1.1f);
    if(soundResult != null)
      soundResult.ActingVariation.FadeOutNow();
    yield return new WaitForSeconds(0.25f);
    soundResult.ActingVariation.Stop(false);
  }
}
