/*
 * A multi-barrel gun that must spin up before it fires. The first presses start a 0.65 s spin-up,
 * and shots then rotate through the aims array. A short grace window lets fire continue between
 * shots, while a timer restarted on every call spins the motor down once calls stop.
 */
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;

public class MiniGun : Gun
{
  [SerializeField] protected Transform[] aims;

  private PlaySoundResult turnOnSound, turnOffSound;

  private bool isMotoring;
  private bool isOnMotor;
  private float leftMotorTime;
  private int currentAimIndex;

  public override void AwakePoolItem() {
    base.AwakePoolItem();

    isMotoring = isOnMotor = false;
    leftMotorTime = 0;
    currentAimIndex = 0;
  }

  public override WeaponBase.NetworkHit2D fire() {
    // Shots are allowed once spin-up finished, or within 0.3 s of the previous shot, since Update
    // counts leftMotorTime down.
    if(isOnMotor ||
        leftMotorTime > 0) {
      RaycastHit2D hit2D = Bullet.Fire(aims[currentAimIndex], 10, Rebound, Layer.MonsterMasks);
      if(hit2D.collider != null) {
        hitInfo.set(Owner, hit2D, aims[currentAimIndex].position, Player.Damage);
        onHitMonster(hitInfo);
      }

      LeftDelay = AttackSpeed;
      Durability--;

      currentAimIndex++;
      // The muzzle index wraps around; with 3 aims it goes 0, 1, 2, 0.
      if(aims.Length <= currentAimIndex)
        currentAimIndex = 0;

      leftMotorTime = 0.3f;
      Audio.Play("MP5");

      StopCoroutine("turningOffMotor");
      StartCoroutine("turningOffMotor");

      Player.rebound(Rebound);
      ObjectPool.Obtain("EmptyBullet", null).GetComponent<EmptyBullet>().show(base.transform.position);

      return new WeaponBase.NetworkHit2D(hit2D);
    }
    else {
      turnOnMotor();
    }

    return new WeaponBase.NetworkHit2D();
  }

  private void turnOnMotor() {
    // Spin-up starts only once; repeated presses only restart the spin-down timer.
    if(isMotoring == false) {
      isMotoring = true;
      StartCoroutine("turningOnMotor");
    }

    StopCoroutine("turningOffMotor");
    StartCoroutine("turningOffMotor");
  }

  private void turnOffMotor() {
    StopCoroutine("turningOnMotor");

    isOnMotor = false;
    isMotoring = false;
    stopTurnOnSound();
    playTurnOffSound();
  }


  /// <summary>
  /// If no call restarts it within 0.1 s, this cancels a pending spin-up and plays the wind-down
  /// sound. After a further 0.1 s it clears both motor flags.
  /// </summary>
  private IEnumerator turningOffMotor() {
    yield return new WaitForSeconds(0.1f);
    StopCoroutine("turningOnMotor");

    playTurnOffSound();

    yield return new WaitForSeconds(0.1f);
    isOnMotor = false;
    isMotoring = false;
  }

  private IEnumerator turningOnMotor() {
    playTurnOnSound();
    stopTurnOffSound();

    yield return new WaitForSeconds(0.65f);
    isOnMotor = true;
  }

  protected override void Update() {
    base.Update();
    leftMotorTime -= Time.deltaTime;
  }

  private void playTurnOnSound() {
    turnOnSound = Audio.Play("MiniGunReady");
  }

  private void stopTurnOnSound() {
    if(turnOnSound != null)
      turnOnSound.ActingVariation.Stop(false);
  }

  private void playTurnOffSound() {
    turnOffSound = Audio.Play("MiniGunFinish");
  }

  private void stopTurnOffSound() {
    if(turnOffSound != null)
      turnOffSound.ActingVariation.Stop(false);
  }
}
