/*
 * Archer player that fires a bow from a limited quiver and refills it with a timed, resumable
 * reload. attack spends one arrow per normal shot once the bow's delay has run out, and starts a
 * reload when the quiver is empty. forceShot and multipleShot fire without spending arrows. Reload
 * progress lives in currentReloadingPercent and is driven by a DOTween tween, so a cancelled
 * reload continues later from where it stopped.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerArcher : PlayerBase {

    protected Bow bow;
    [SerializeField]
    protected UIGauge reloadBar;
    /// <summary>
    /// Keeps reload from starting a second tween; set in onStartReload and cleared on completion or
    /// cancel.
    /// </summary>
    bool _isReloading;
    float autoReloadingTime;
    float autoReloadingPercent;
    /// <summary>
    /// Fraction from 0 to 1 of the current reload; cancelReload keeps it so a later reload resumes.
    /// </summary>
    float currentReloadingPercent;

    int _reloadTweenID;

    EncInt _arrowCount;
    EncInt _maxArrowCount;
    
    protected float ReloadSpeed
    {
        get
        {
            return skill[Skill.Code.ReloadSpeed].TotalValue;
        }
    }

    public override void init()
    {
        base.init();
        // Clearing progress here means the first reload after init takes the full time.
        currentReloadingPercent = autoReloadingPercent = 0f;

        releaseReloadBar();
        _isReloading = false;
    }
    
    protected override void onLinkData (CharacterData data, bool reset)
    {
        base.onLinkData(data, reset);

        // The Bow component is fetched again only when the equipped weapon's name differs from the
        // cached bow's.
        if(bow == null || EquippedWeapon.name.Equals(bow.name) == false)
            bow = EquippedWeapon.GetComponent<Bow>();

        var oldWeapon = data.getSlot((int)Item.Slot.Weapon).Code;
        // During play, relinking data with a real weapon (not None or Hand) starts a reload if the
        // quiver is empty.
        if(GameMap.IsPlaying && oldWeapon != (int)Item.Code.None && oldWeapon != (int)Item.Code.Hand)
            checkReload();

        // Quiver size is 20 plus the Quiver skill value, so 5 gives 25; the current count is
        // refilled only when reset is true.
        _maxArrowCount = (int) (20 + skill[Skill.Code.Quiver].TotalValue);
        if(reset)
        {
            _arrowCount = _maxArrowCount;
        }
    }

    public int ArrowCount
    {
        get
        {
            return _arrowCount;
        }
    }
    
    public int MaxArrowCount
    {
        get
        {
            return _maxArrowCount;
        }
    }
    
    public override void attack(Vector2 direction, bool callOnAttack = true)
    {
        base.attack (direction, callOnAttack);
        state.Aiming = true;

        // A waiting active skill can fire even with an empty quiver.
        if(0 < ArrowCount || waitingActiveSkill != null)
        {
            if(bow.LeftDelay <= 0)
            {
                // Shooting interrupts any reload in progress, but its progress is kept.
                cancelReload();
                if(state != null)
            		state.Attacking = true;
            
                lookAtDirection(direction);
    
                
                if(callOnAttack)
                    onAttackEvent(direction);
                
                if(waitingActiveSkill != null)
                {
                    // The skill replaces the normal shot and returns before an arrow is spent.
                    doWaitingActiveSkill();
                    return;
                }

                // The double-shot value is the skill value plus the item option, scaled by 100
                // before the roll, so 0.15 becomes 15. A success fires 2 arrows, yet the count
                // still drops by only 1.
                bow.fire((arrow) => {
                    if(state != null)
	            		state.Attacking = false;
                }, MathUtil.Chance((skill[Skill.Code.DoubleShot].TotalValue + item[Option.DoubleShot]) * 100f) ? 2 : 1);
                
                _arrowCount --;
    
                if(GameMap.Current != null)
                    GameMap.Current.shake();
            }
            else if(state.Moving)
            {
                lookAtDirection(direction);
            }
        }
        else
        {
            // With an empty quiver and no waiting skill, the archer only turns and reloads.
            lookAtDirection(direction);

            reload();
        }
    }

    public void multipleShot (int arrowCount, System.Action<Unit, Damage> onHitMonster)
    {
        if(state != null)
    		state.Attacking = true;

        bow.fire("Arrow", (arrow) => {
            if(state != null)
        		state.Attacking = false;
        }, arrowCount, onHitMonster);

        if(GameMap.Current != null)
            GameMap.Current.shake();
    }
    
    public Arrow forceShot (Vector2 direction, System.Action<Arrow> onCompleteFire, bool autoExitAttackState = true, string arrowName = null)
    {
        lookAtDirection(direction);
        return forceShot(onCompleteFire, autoExitAttackState, arrowName);
    }
    
    /// <summary>
    /// Fires without touching ArrowCount; autoExitAttackState false leaves the attack state set
    /// after the arrow fires.
    /// </summary>
    public Arrow forceShot (System.Action<Arrow> onCompleteFire, bool autoExitAttackState = true, string arrowName = null)
    {
        if(state != null)
    		state.Attacking = true;

        if(GameMap.Current != null)
            GameMap.Current.shake();
        
        return bow.fire(arrowName == null ? "Arrow" : arrowName, (arrow) => {
            if(autoExitAttackState && state != null)
        		state.Attacking = false;
        
            onCompleteFire(arrow);
        });
    }

    void checkReload ()
    {
        if(ArrowCount <= 0)
        {
            cancelReload();
            reload();
        }
    }
    
    public virtual void reload ()
    {
        // A full quiver needs no reload.
        if(ArrowCount >= MaxArrowCount) return;
        
        if(tweenReload == null || tweenReload.IsPlaying() == false)
        {
            if(_isReloading == false)
            {
                if(reloadBar == null)
                    reloadBar = ObjectPool.Obtain("UIGauge", transform).GetComponent<UIGauge>();
                reloadBar.setColor(36, 221, 37, 255);
                
                var position = hpGauge.transform.position.ToVector2();
                position.y += hpGauge.Bounds.size.y * 1.1f;
                reloadBar.transform.position = position;
            
                // Example: ReloadSpeed 0.5 gives 3 / 1.5 = 2 seconds. With 40% already done, the
                // remaining time is 2 - 0.8 = 1.2 seconds, with a floor of 0.1 seconds.
                var duration = 3f;
                duration /= 1 + ReloadSpeed;
            
                duration -= duration * currentReloadingPercent;
                if(duration <= 0) duration = 0.1f;
                
                // The tween runs from the saved progress to 1 and mirrors each value into the bar.
                tweenReload = DOTween.To((value) => {
                    currentReloadingPercent = value;
                    if(reloadBar != null)
                        reloadBar.set(value);
                
                }, currentReloadingPercent, 1f, duration).OnComplete(()=> {
                    currentReloadingPercent = 0f;
                    onCompleteReload();
                    
                }).SetId(gameObject);
                
                onStartReload();
            }
        }
    }
    
    public void cancelReload()
    {
        if(tweenReload != null)
            tweenReload.Kill(false);
        _reloadTweenID = 0;
        _isReloading = false;
        releaseReloadBar();
    }
    
    protected virtual void onStartReload ()
    {
        Audio.Play("ReloadStart");
        _isReloading = true;
    }
    
    protected virtual void onCompleteReload ()
    {
        Audio.Play("ReloadComplete");
        
        releaseReloadBar();
        
        _arrowCount = _maxArrowCount;
        _isReloading = false;
    }
    
    void releaseReloadBar ()
    {
        if(reloadBar != null)
        {
            ObjectPool.Release(reloadBar.gameObject);
            reloadBar = null;
        }
    }
}
