/*
 * Drives a pooled enemy unit. init resolves stats, resets AI timers and hooks Spine animation
 * callbacks. After that, FixedUpdate and AttackUpdate choose a dash, jump attack or normal attack,
 * while the coAI coroutine times run bursts and counts down cooldowns. Spine animation events set
 * state.Attacking, FollowPlayer and velocity, so the attack flow depends on the event names
 * defined in each skeleton. takeDamage applies damage modifiers, knockback, sound, and EXP or
 * network bookkeeping, and onDie drops gold and weighted items before raising OnDie. The static
 * Boss field points at the current boss and is cleared when that boss dies.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using Event = Spine.Event;

public class Monster : Unit
{
    public static event Action<Monster> OnGeneration;
    public static event Action<Monster> OnDie;
    /// <summary>
    /// Set by applyStat and takeDamage for boss-grade monsters, and reset to null in onDie only if
    /// this instance is the one stored.
    /// </summary>
    public static Monster Boss;

    public string dieAudioName;
    public string hitAudioName;

    /// <summary>
    /// Reused buffer for smartDropItem; it is cleared on each call rather than reallocated.
    /// </summary>
    private List<Item.DropChance> smartDropList = new List<Item.DropChance>();

    /// <summary>
    /// Seconds left before AttackUpdate may start another attack. It is reset to stat.AttackSpeed
    /// when an attack completes and counted down in FixedUpdate, never going below 0.
    /// </summary>
    protected float leftAttackDelay;
    /// <summary>
    /// When false, FixedUpdate skips physics and AI. It is cleared in onDie and set again in init
    /// when the object is reused.
    /// </summary>
    protected bool enablePhysics;

    protected FollowPlayer _followPlayer;
    /// <summary>
    /// True while the current attack was started by a "MovingShot" event; while this and
    /// state.Attacking are both set, move() is ignored.
    /// </summary>
    protected bool isMovingShot;

    public float dashRange;
    Tween tweenJumpAttackDown;
    Tween tweenJumpAttackUp;

    public MonsterView view;

    /// <summary>
    /// Resets a spawned or pooled monster; everything below must be reset here because pooled
    /// objects keep values from their last life.
    /// </summary>
    public override void init()
    {
        base.init();

        // Stats come from the object name with "(Clone)" stripped, parsed as a Unit.Code, and are
        // cloned so per-instance changes do not touch the shared table.
        if (stat == null)
            stat = UnitInfo.GetInfo(gameObject.name.Replace("(Clone)", string.Empty).TryParse<Unit.Code>()).Clone();

        if (ragdoll2D != null)
            ragdoll2D.ragdollParent.SetActive(false);

        _followPlayer = GetComponent<FollowPlayer>();

        // Skeletons that define an OnStartMoveAnimation event move only through animation events.
        // They get a near-zero move call instead of enabling FollowPlayer.
        IsSyncMovingUnit = spineAnimation.skeleton.Data.FindEvent("OnStartMoveAnimation") != null;

        if (IsSyncMovingUnit)
            move(_followPlayer.PlayerDirection * -0.001f);
        else
            FollowPlayer = true;

        spineAnimation.Play("Move", true, true);
        spineAnimation.timeScale = 1;

        // Kills leftover tweens whose id is this gameObject, which includes the jump-attack paths
        // started in updateJumpAttack.
        DOTween.Kill(gameObject);
        enablePhysics = true;

        // Stopping the coroutine by name first keeps a reused object from running two AI loops.
        StopCoroutine("coAI");
        StartCoroutine("coAI");

        // Dash, run and jump attack are enabled only when the skeleton has the matching animation.
        _canDash = spineAnimation.HasAnimation("Dash");
        _canRun = spineAnimation.HasAnimation("Run");
        _canJumpAttack = spineAnimation.HasAnimation("JumpAttack");
        _leftRunCoolTime = 0;
        _leftDashCoolTime = 0;
        _leftRunningTime = 0;
        _leftJumpAttackCoolTime = 0;
        _isRunning = false;
        _isDashing = false;
        _isJumpAttacking = false;

        state.Attacking = false;
        // Skeletons without an OnStartAttackAnimation event get their attack state from the start
        // and complete callbacks of the "Attack" animation instead; those callbacks pass a null
        // event.
        if (spineAnimation.skeleton.Data.FindEvent("OnStartAttackAnimation") == null)
        {
            spineAnimation.CallBack.Set("Attack").OnStart(onStartAttackAnimationInterface);
            spineAnimation.CallBack.Get("Attack").OnComplete(onCompleteAttackAnimationInterface);
        }

    }

    protected override void FixedUpdate()
    {
        if (GameMap.Pause || !enablePhysics)
            return;

        base.FixedUpdate();

        leftAttackDelay -= Time.fixedDeltaTime;
        leftAttackDelay = Mathf.Max(0, leftAttackDelay);

        // Rounding means small drift counts as standing still: an x velocity of 0.4 rounds to 0,
        // so Moving becomes false, while 0.6 rounds to 1.
        if (Mathf.Round(rigidbody2D.velocity.x) == 0)
            state.Moving = false;
        else
            state.Moving = true;

        // Attacks are considered only while both this monster and its target are alive.
        if (TargetPlayer != null && 0 < TargetPlayer.HP && 0 < HP)
            AttackUpdate();
    }

    /// <summary>
    /// Chooses at most one attack per call, in priority order: dash, then jump attack, then normal
    /// attack. The dash and jump cooldowns are counted down in coAI, not here.
    /// </summary>
    protected virtual void AttackUpdate()
    {
        if (0 < leftAttackDelay)
            return;

        bool dash = false;
        // This is an else-if chain. When dash is off cooldown and available, the jump attack is
        // not checked on that step, even if the target is out of dash range.
        if (_leftDashCoolTime <= 0 && _canDash)
        {
            float dist = Vector2.Distance(TargetPlayer.transform.position, transform.position);

            if (dist <= dashRange && !state.Attacking)
            {
                state.Attacking = true;
                // Clearing track 1 and restoring the setup pose keeps bones posed by the previous
                // animation from bleeding into the new one.
                spineAnimation.state.ClearTrack(1);
                spineAnimation.skeleton.SetToSetupPose();
                spineAnimation.Play("Dash");
                _leftDashCoolTime = MathUtil.random(3.5f, 6.0f);
                dash = true;
            }
        }
        else if (_leftJumpAttackCoolTime <= 0 && _canJumpAttack)
        {
            float dist = Vector2.Distance(TargetPlayer.transform.position, transform.position);

            if (dist <= 10f && !state.Attacking)
            {
                state.Attacking = true;
                spineAnimation.state.ClearTrack(1);
                spineAnimation.skeleton.SetToSetupPose();
                spineAnimation.Play("JumpAttack");
                _leftJumpAttackCoolTime = MathUtil.random(3.5f, 6.0f);
                dash = true;
            }
        }

        // The flag set by dash or jump attack suppresses the normal attack on the same step.
        if (!dash)
        {
            float dist = Vector2.Distance(TargetPlayer.transform.position, transform.position);

            // The range is shortened at random on each check. For example, with stat.Range 5 the
            // target must be within 4 to 5 units.
            if (dist <= stat.Range * MathUtil.random(0.8f, 1.0f) && !state.Attacking)
            {
                if (spineAnimation.Skeleton.Data.FindAnimation("Attack") != null)
                {
                    state.Attacking = true;
                    spineAnimation.state.ClearTrack(1);
                    spineAnimation.skeleton.SetToSetupPose();
                    spineAnimation.Play("Attack");
                }
            }
        }
    }

    protected virtual void Update()
    {
        // Keeps the HP gauge drawing in the same sorting slot as the skeleton.
        if (hpGauge != null && spineAnimation.localOrderIndex != hpGauge.sortingOrder.index)
            hpGauge.sortingOrder.index = spineAnimation.localOrderIndex;

        // While slowed, the follow component is refreshed every frame.
        if (buff.has(Buff.Slow))
            _followPlayer.ForcedUpdate();
    }

	float _leftRunCoolTime;
	float _leftDashCoolTime;
	float _leftRunningTime;
	float _leftJumpAttackCoolTime;
    bool _isRunning;
    bool _isDashing;
    bool _isJumpAttacking;
    bool _canDash;
    bool _canRun;
    bool _canJumpAttack;

    /// <summary>
    /// Runs after each frame until the object is disabled; it waits while the map is paused, so no
    /// timers advance during a pause.
    /// </summary>
    private IEnumerator coAI()
    {
        while (true)
        {            
            while (GameMap.Pause)
                yield return null;

            yield return null;

            _leftRunCoolTime -= Time.deltaTime;
            _leftDashCoolTime -= Time.deltaTime;
            _leftJumpAttackCoolTime -= Time.deltaTime;

            // When not attacking, a run burst starts every 4 to 6 seconds and lasts 2 to 3
            // seconds; move() applies the run speed while _isRunning is set.
            if (_leftRunCoolTime <= 0 && !state.Attacking)
            {
                _followPlayer.ForcedUpdate();

                _isRunning = true;
                _leftRunCoolTime = MathUtil.random(4, 6);
                _leftRunningTime = MathUtil.random(2, 3);
            }

            bool needFollowForcedUpdate = false;
            if (_isRunning)
            {
                _leftRunningTime -= Time.deltaTime;
                if (_leftRunningTime <= 0)
                {
                    _isRunning = false;
                    // When a run ends during an attack, the follow refresh is skipped, since
                    // attack completion re-enables following itself.
                    if (!state.Attacking)
                        needFollowForcedUpdate = true;
                }
            }

            if (needFollowForcedUpdate)
            {
                _followPlayer.ForcedUpdate();
            }
        }
    }

    //--------------------------------------------------------------------------------------------------
    // Override Method.
    //--------------------------------------------------------------------------------------------------
    #region Override Method.
    
    public override float takeDamage(Damage damage)
    {
        // Stays 0 for network damage, which is then reported as 0 to the packet below.
        float diff = 0f;

        // Only locally applied damage gets modifiers, lowers HP and triggers HP steal; network
        // damage still causes knockback, the hit sound and EXP or damage bookkeeping.
        if (damage.networkDamage == false)
        {
            // Head shot.
            if (damage.collider.gameObject.layer == Layer.MonsterHead)
                damage.value *= 2f + damage.attacker.skill[Skill.Code.HeadShotDamage].TotalValue;

            // Armor.
            if (damage.collider.gameObject.layer == Layer.MonsterArmor)
                damage.value /= 2f;

            // Defense.
            damage.value = damage.value - damage.value * stat.Defense;

            // Worked example of the modifiers above: 10 damage on the head layer with a
            // HeadShotDamage total of 0.5 becomes 25, and a Defense of 0.2 then reduces it to 20
            // before the base class applies it.
            diff = base.takeDamage(damage);

            if (stat.Grade == Unit.Grade.Boss)
                Boss = this;

            // HPSteal
            float hpSteal = damage.attacker.item[Option.HPSteal];
            if (0 < hpSteal)
                damage.attacker.HP += hpSteal;
        }

        // KnockBack.
        float value = KnockBackValue * stat.KnockBack * (1f + damage.knockBackPercent);
        // The push is positive when the attacker is left of the monster, so the monster moves away
        // from its attacker.
        if (0 < value)
            knockBack(value * (damage.attacker.transform.position.x < transform.position.x ? 1 : -1));

        // Sound.
        if(!string.IsNullOrEmpty(hitAudioName))
            Audio.Play(hitAudioName);
        else
            Audio.Play("MonsterHit");


        // Add exp to player.
        if (GameMap.mode == GameMode.Rpg)
        {
            if (0 < damage.attacker.HP)
            {
                // EXP is granted when this hit leaves the monster dying or at 0 HP, and only if
                // the attacker is still alive.
                if (_isDying || HP <= 0)
                {
                    damage.attacker.addEXP(stat.EXP);
                }
            }
        }
        else
        {            
            // In network mode the damage dealt is recorded against the local Photon player's ID in
            // the shared packet.
            view.Packet.AddTakenDamage(PhotonNetwork.player.ID, diff);
        }

        return diff;
    }
    /// <summary>
    /// Adapts the Spine AnimationState callback signature to the event handler; the null event
    /// means the attack is never treated as a MovingShot.
    /// </summary>
    void onStartAttackAnimationInterface(Spine.AnimationState state, int trackIndex)
    {
        OnStartAttackAnimation(null);
    }
    void onCompleteAttackAnimationInterface(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        OnCompleteAttackAnimation(null);
    }

    /// <summary>
    /// Resumes chasing after knockback only if the monster survived it.
    /// </summary>
    protected override void onCompleteKnockBack()
    {
        if (0 < HP)
            _followPlayer.ForcedUpdate();
    }

    /// <summary>
    /// Order matters: following stops and horizontal velocity is zeroed before the drops spawn, and
    /// physics is disabled before OnDie listeners run.
    /// </summary>
    protected override void onDie()
    {
        base.onDie();

        FollowPlayer = false;

        // Freeze.
        rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);

        if (this == Boss)
            Boss = null;

        dropGold(stat.Gold);
        dropItem();

        enablePhysics = false;
        if(!string.IsNullOrEmpty(dieAudioName))
            Audio.Play(dieAudioName);
        else
            Audio.Play("MonsterDie");


        if (OnDie != null)
            OnDie(this);
    }

    /// <summary>
    /// Applies the killer's gold bonus, for example 10 gold with BonusGold 0.3 becomes 13. The
    /// total is then broken into coins greedily in the order of Gold.Types.
    /// </summary>
    protected void dropGold(int value)
    {
        if (GameMap.mode == GameMode.Rpg)
            value = Mathf.RoundToInt(value * (1f + ((PlayerBase)LastTakeDamage.attacker).BonusGold));
        else
            value = Mathf.RoundToInt(value * (1f + GameMap.Player.BonusGold));

        int sum = value;
        Vector3 pos = transform.position;
        pos.y += 0.5f;
        for (int i = 0; i < Gold.Types.Length; i++)
        {
            // Each denomination takes as many coins as fit, and the remainder passes to the next
            // one. If the types were 100, 10 and 1, then 235 would become two 100s, three 10s and
            // five 1s. A remainder smaller than the last type spawns nothing.
            int count = sum / Gold.Types[i];
            sum = sum % Gold.Types[i];
            for (int j = 0; j < count; j++)
            {
                var gold = ObjectPool.Obtain("Gold").GetComponent<Gold>();
                gold.Value = Gold.Types[i];
                gold.velocityX = MathUtil.random(-1f, 1f);
                gold.velocityY = MathUtil.random(5f, 10f);
                gold.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// First rolls each fixed drop in the stat table independently, then makes five smart-drop
    /// rolls whose chance and item level fall with each roll.
    /// </summary>
    protected void dropItem()
    {
        for (int i = 0; i < stat.DropItems.Count; i++)
        {
            if (MathUtil.Chance(stat.DropItems[i].Chance))
            {
                dropItem(stat.DropItems[i].Code);
            }
        }

        // Smart drop.
        {
            float smartDropChance = 1f;
            float smartDropChanceAddValue = 0f;
            for (int i = 0; i < 5; i++)
            {
                float levelBonus;
                // Targets below level 3 get a bonus that grows as this monster's level falls: a
                // level 2 monster gives 3, and monsters of level 5 or above give 0.
                if(TargetPlayer.Level < 3)
                    levelBonus = Mathf.Clamp(5 - stat.Level, 0, 5);
                else                
                    levelBonus = 0;
                
                // The chance is divided by the roll number. With a bonus of 3 the rolls use 4, 2,
                // 1.33, 1 and 0.8, and the candidate item level drops by one each roll but never
                // below 1.
                float currentChance = (smartDropChance + levelBonus)/ (i+1);
                if (MathUtil.Chance(currentChance + smartDropChanceAddValue))
                {
                    // This local list shadows the smartDropList field; one entry is chosen by
                    // weight and refined further in smartDropItem.
                    var smartDropList = Item.GetDropItem(stat.Code, Mathf.Max(1, stat.Level - i));
                    if (0 < smartDropList.Count)
                        smartDropItem(smartDropList[Chance(smartDropList)].Code);
                }
            }
        }
    }

    /// <summary>
    /// Spawns a pooled pickup at the monster with a random upward and sideways launch velocity.
    /// </summary>
    protected void dropItem(Item.Code code)
    {
        var fieldItem = ObjectPool.Obtain("FieldItem").GetComponent<FieldItem>();
        fieldItem.transform.position = transform.position;
        fieldItem.Code = code;
        fieldItem.velocityX = MathUtil.random(-1f, 1f);
        fieldItem.velocityY = MathUtil.random(5f, 10f);
    }
    
    /// <summary>
    /// Builds weighted candidates from the rolled item plus lower-grade versions: Epic adds
    /// Legendary, Unique and Common; Legendary adds Unique and Common; Unique adds Common. Items
    /// with a shopName are skipped, Rarity is the weight, and one candidate is dropped.
    /// </summary>
    protected void smartDropItem(Item.Code code)
    {
        smartDropList.Clear();

        bool collectLegendary = false;
        bool collectUnique = false;
        bool collectCommon = false;

        var item = code.GetData();
        if (string.IsNullOrEmpty(item.shopName))
            smartDropList.Add(new Item.DropChance(item.Code, item.Rarity));

        if (item.Grade == Item.Grade.Epic)
        {
            collectLegendary = collectUnique = collectCommon = true;
        }
        else if (item.Grade == Item.Grade.Legendary)
        {
            collectUnique = collectCommon = true;
        }
        else if(item.Grade == Item.Grade.Unique)
        {
            collectCommon = true;
        }

        if (collectLegendary)
        {
            // item is reassigned, so each later grade conversion starts from the code produced by
            // the previous step, not from the rolled item.
            item = item.Code.ToOtherGrade(Item.Grade.Legendary).GetData();
            if (string.IsNullOrEmpty(item.shopName))
                smartDropList.Add(new Item.DropChance(item.Code, item.Rarity));
        }
        if (collectUnique)
        {
            item = item.Code.ToOtherGrade(Item.Grade.Unique).GetData();
            if (string.IsNullOrEmpty(item.shopName))
                smartDropList.Add(new Item.DropChance(item.Code, item.Rarity));
        }
        if (collectCommon)
        {
            item = item.Code.ToOtherGrade(Item.Grade.Common).GetData();
            if (string.IsNullOrEmpty(item.shopName))
                smartDropList.Add(new Item.DropChance(item.Code, item.Rarity));
        }


        if (0 < smartDropList.Count)
            dropItem(smartDropList[Chance(smartDropList)].Code);
    }

    /// <summary>
    /// Slow is capped so speed never falls below 10 percent: a Slow value of 0.95 still leaves 0.1
    /// times stat.Speed.
    /// </summary>
    public override float SpeedAbility { get { return stat.Speed * Mathf.Max(0.1f, 1f - buff[Option.Slow]); } }

    protected override void onMoveStateEnter()
    {
        spineAnimation.Play("Move", true, false);
    }
    #endregion
    //--------------------------------------------------------------------------------------------------
    // User Method.
    //--------------------------------------------------------------------------------------------------
    #region User Method.
    public bool IsAttacking { get { return state.Attacking; } }

    /// <summary>
    /// In RPG mode this is always the local player. Otherwise the packet's target is used, and if
    /// that player is gone, any player is picked and its ID is written back to the packet.
    /// </summary>
    public PlayerBase TargetPlayer
    {
        get
        {
            if (GameMap.mode == GameMode.Rpg)
                return GameMap.Player;

            var player = GameMapNetwork.GetPlayer(view.Packet.TargetPlayerID);
            if (player == null)
            {
                player = GameMapNetwork.AnyPlayer;
                view.Packet.TargetPlayerID = GameMapNetwork.GetPlayerID(player);
            }
            return player;
        }
    }

    /// <summary>
    /// Looks up the component lazily, so this property works even when called before init; without
    /// the component it reads false and ignores writes.
    /// </summary>
    protected bool FollowPlayer
    {
        get
        {
            if (_followPlayer == null)
                _followPlayer = GetComponent<FollowPlayer>();

            if (_followPlayer != null)
                return _followPlayer.Enabled;

            return false;
        }
        set
        {
            if (_followPlayer == null)
                _followPlayer = GetComponent<FollowPlayer>();

            if (_followPlayer != null)
                _followPlayer.Enabled = value;
        }
    }
    protected int PlayerDirection { get { return _followPlayer.PlayerDirection; } }
    /// <summary>
    /// During a dash, the base damage is also multiplied by WeaponDamage.
    /// </summary>
    public virtual float Damage { get { return stat.Damage * (_isDashing ? stat.WeaponDamage : 1f); } }
    public float WeaponDamage { get { return stat.WeaponDamage; } }
    /// <summary>
    /// Shared scratch list; Chance is not reentrant because of it.
    /// </summary>
    private static List<float> _dropChanceTemp = new List<float>();
    /// <summary>
    /// Returns an index picked by weight. Weights are converted to cumulative percentages, so
    /// weights 1 and 3 become 25 and 100, and a roll of 30 returns index 1.
    /// </summary>
    protected static int Chance(List<Item.DropChance> dropList)
    {
        _dropChanceTemp.Clear();
        for (int i = 0; i < dropList.Count; i++)
            _dropChanceTemp.Add(dropList[i].Chance);

        int maxCount = _dropChanceTemp.Count;

        float total = 0f;
        for (int i = 0; i < _dropChanceTemp.Count; i++)
            total += _dropChanceTemp[i];

        for (int i = 0; i < _dropChanceTemp.Count; i++)
        {
            _dropChanceTemp[i] = _dropChanceTemp[i] / total * 100f;
            if (1 <= i)
                _dropChanceTemp[i] += _dropChanceTemp[i - 1];
        }

        // The lower bound sits just below 0 so that a roll of exactly 0 still lands in the first
        // bucket.
        float rand = MathUtil.random(-0.0001f, 100);
        for (int i = 0; i < _dropChanceTemp.Count; i++)
        {
            if (rand <= _dropChanceTemp[i])
                return i;
        }

        // Reached only when no cumulative value reaches the roll, for example when every weight is
        // 0 and the division gives NaN; a random index is returned instead.
        return MathUtil.random(0, _dropChanceTemp.Count - 1);
    }

    public bool IsBoss { get { return stat.Grade == Unit.Grade.Boss; } }

    public bool IsSyncMovingUnit { get; set; }

    #endregion
    //--------------------------------------------------------------------------------------------------
    // Callback Method.
    //--------------------------------------------------------------------------------------------------
    #region Callback Method.
    public override bool diceCritical()
    {
        return false;
    }

    /// <summary>
    /// Runs on each stat application: boss-grade units release their regular HP bar and become
    /// Boss, and OnGeneration fires every time.
    /// </summary>
    public override void applyStat(Unit.Stat stat)
    {
        base.applyStat(stat);
        if (stat.Grade == Unit.Grade.Boss)
        {
            releaseHPBar();

            Boss = this;
        }

        if (OnGeneration != null)
            OnGeneration(this);
    }
    #endregion
    //--------------------------------------------------------------------------------------------------
    // Interface Method.
    //--------------------------------------------------------------------------------------------------
    #region Interface Method.

    public override void OnAudioAnimation(Event e) { Audio.Play(e.String.Replace("\n", string.Empty)); }
    
    // 공격을 시도하거나 이동직전
    public override void OnStartAttackAnimation(Event e)
    {
        state.Attacking = true;
        FollowPlayer = false;

        // Only an animation event whose string is "MovingShot" lets the monster keep moving while
        // attacking; callback-driven starts pass null and always stop.
        isMovingShot = e != null && e.String.Equals("MovingShot");
        if (!isMovingShot)
        {
            stopMove();
		}
    }

    // 공격이 끝나면
    public override void OnCompleteAttackAnimation(Event e)
    {
        state.Attacking = false;

        // Units that move through animation events are given a near-zero move instead of resuming
        // FollowPlayer and the looping Move animation.
        if(!IsSyncMovingUnit)
        {
            FollowPlayer = true;
            spineAnimation.Play("Move", true, true);
        }
        else
        {
            move(_followPlayer.PlayerDirection * -0.001f);
        }

        // The next attack waits stat.AttackSpeed seconds, and any run burst ends, with the next
        // one due in 1.5 to 3 seconds.
        leftAttackDelay = stat.AttackSpeed;
        _isRunning = false;
        _leftRunCoolTime = MathUtil.random(1.5f, 3f);
    }

    // 실제 공격을 하는 시점이면
    public override void OnEffectAnimation(Event e)
    {
        base.OnEffectAnimation(e);

        // The event string names the pooled projectile. It is rotated 180 degrees when facing left
        // or straight, and flies horizontally at 3 times Direction.x.
        var magicBall = ObjectPool.Obtain(e.String).GetComponent<MonsterMagicBall>();
        magicBall.transform.SetRotationZ(Direction.x <= 0 ? 180 : 0);
        magicBall.velocity = new Vector3(3f * Direction.x, 0f);
        magicBall.show(transform.position);
        magicBall.OnHitPlayer = onHitMagicBall;
        magicBall.Sleep = false;
    }

    protected virtual void onHitMagicBall(Unit player, Damage damage)
    {
        // Projectile damage is stat.Damage times WeaponDamage, regardless of the dash state used
        // by the Damage property.
        damage.value = stat.Damage * stat.WeaponDamage;
        damage.attacker = this;
        player.takeDamage(damage);
    }

    // 피격 하고 있는 시점이면 or 피격, 경직 상태라면
    public override void OnHitAnimation(Event e)
    {
    }

    public override void OnHitReset(Event e)
    {
    }
    
    /// <summary>
    /// For event-moved units, movement starts at stat.Speed toward the player, and FollowPlayer
    /// stays off so the animation alone controls the stride.
    /// </summary>
    protected virtual void OnStartMoveAnimation(Event e)
    {
        cancelKnockBack();

        move(stat.Speed * _followPlayer.PlayerDirection);
        FollowPlayer = false;
    }

    protected virtual void OnCompleteMoveAnimation(Event e)
    {
        stopMove();

        FollowPlayer = false;
    }
    
    public override void OnEventAnimation(Event e)
    {
        base.OnEventAnimation(e);

        if (e.String.Equals("DashReady"))
        {
            _isDashing = true;
            state.Attacking = true;
            stopMove();
        }
        else if (e.String.Equals("DashStart"))
        {
            // The event's Int sets the speed multiplier in hundredths, so 450 gives 4.5 times
            // stat.Speed, and 0 gives 6. Velocity is written directly because move() ignores calls
            // while _isDashing.
            float boost = e.Int == 0 ? 6f : e.Int / 100f;
            rigidbody2D.velocity = new Vector2(stat.Speed * boost * _followPlayer.PlayerDirection, rigidbody2D.velocity.y);
        }
        else if (e.String.Equals("DashStop"))
        {
            stopMove();
        }
        else if (e.String.Equals("DashComplete"))
        {
            _isDashing = false;
            state.Attacking = false;
            _followPlayer.ForcedUpdate();
        }
        // This is checked separately from the dash chain, so any event string containing
        // "JumpAttack" is passed on.
        if(e.String.Contains("JumpAttack"))
        {
            updateJumpAttack(e);
        }
    }

    /// <summary>
    /// Handles jump-attack animation markers. Ready locks the monster, Start launches a two-part
    /// path tween toward the target, the Wait markers pause the animation until the matching tween
    /// ends, and Complete releases the lock.
    /// </summary>
    void updateJumpAttack(Event e)
    {
        if (e.String.Equals("JumpAttackReady"))
        {
            _isJumpAttacking = true;
            state.Attacking = true;
            stopMove();
        }
        else if (e.String.Equals("JumpAttackStart"))
        {
            var distX = Extensions.DistanceX(transform.position, TargetPlayer.transform.position);
            // A jump is launched only within 14 units horizontally. Its total time is distance
            // divided by 10, clamped to between 0.65 and 0.9: 8 units gives 0.8 seconds, 3 gives
            // 0.65, and 12 gives 0.9.
            if (distX <= 14)
            {
                float tweenTime = Mathf.Clamp(distX / 10f, 0.65f, 0.9f);

                Vector3 middlePos = transform.position;
                middlePos.x = transform.position.x + distX / 2 * Direction.x;
                middlePos.y = TargetPlayer.transform.position.y + 3;
                // The rising half passes a point one sixth of the way at the target's height plus
                // 2 and peaks halfway at plus 3. The falling half goes from one sixth before the
                // target down to 1.5 units short of it at its height.
                Vector3[] paths = new Vector3[] { transform.position, new Vector3(transform.position.x + distX / 6 * Direction.x, TargetPlayer.transform.position.y + 2f), middlePos };
                Vector3[] downPath = new Vector3[] { new Vector3(TargetPlayer.transform.position.x - distX / 6 * Direction.x, TargetPlayer.transform.position.y + 2f), new Vector3(TargetPlayer.transform.position.x - Direction.x * 1.5f, TargetPlayer.transform.position.y) };
                
                // Both tweens use this gameObject as their id so DOTween.Kill in init can stop
                // them; each completion restores the animation speed paused by a Wait marker.
                tweenJumpAttackUp = transform.DOPath(paths, tweenTime / 2, PathType.CatmullRom, PathMode.Sidescroller2D).OnComplete(() =>
                {
                    spineAnimation.timeScale = 1f;
                    tweenJumpAttackUp.Kill();
                    tweenJumpAttackDown = transform.DOPath(downPath, tweenTime / 2, PathType.CatmullRom, PathMode.Sidescroller2D).OnComplete(() =>
                    {
                        spineAnimation.timeScale = 1f;
                        tweenJumpAttackDown.Kill();
                    }).SetId(this.gameObject);
                }).SetId(this.gameObject);

                // Restores the animation speed shortly before the whole jump ends, in case a Wait
                // marker paused it after its tween finished.
                DOVirtual.DelayedCall(tweenTime - .1f, () =>
                {
                    spineAnimation.timeScale = 1f;
                });
            }
        }
        else if (e.String.Equals("JumpAttackWaitFalling"))
        {
            if (tweenJumpAttackUp != null && tweenJumpAttackUp.IsPlaying())
                spineAnimation.timeScale = 0;
        }
        else if (e.String.Equals("JumpAttackWaitGround"))
        {
            if (tweenJumpAttackDown != null && tweenJumpAttackDown.IsPlaying())
                spineAnimation.timeScale = 0;
        }
        else if (e.String.Equals("JumpAttackComplete"))
        {
            _isJumpAttacking = false;
            state.Attacking = false;
            _followPlayer.ForcedUpdate();
        }
    }
    #endregion

    public override void move(float speed, bool callOnMoveStart = true)
    {
        // && binds tighter than ||, so a move is ignored during a moving-shot attack, during any
        // dash, or at 0 HP or below.
        if (state.Attacking && isMovingShot || _isDashing || HP <= 0)
            return;

        base.move(speed, callOnMoveStart);

        if (_canRun)
        {
            // For run-capable units, the velocity set by the base class is overwritten: while
            // running, speed is multiplied by RunSpeed, but by at least 2, so a RunSpeed of 1.5
            // still doubles it. A speed of 0 leaves the velocity alone.
            if(speed != 0)
                rigidbody2D.velocity = new Vector2(speed * (_isRunning ? Mathf.Max(stat.RunSpeed, 2f) : 1), rigidbody2D.velocity.y);

            if (_isRunning)
            {
                if (!state.Attacking && spineAnimation.HasAnimation("Run") && !spineAnimation.IsPlaying("Run"))
                {
                    spineAnimation.Play("Run", true, true);
                }
            }
            else
            {
                spineAnimation.Play("Move", true, false);
            }
        }
    }

    /// <summary>
    /// Bosses remove a Slow buff as soon as it is attached.
    /// </summary>
    public override void OnAttachBuff(Buff buff)
    {
        base.OnAttachBuff(buff);

        if(stat.Grade == Unit.Grade.Boss)
        {
            if(buff == Buff.Slow)
            {
                this.buff.remove(buff);
            }
        }
    }
}
