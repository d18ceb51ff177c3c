/*
 * Drives the in-game HUD: the status panel (HP, MP, EXP, level, weapons, durability), the boss HP
 * gauge, the inventory button and the wave messages. Awake subscribes to static GameMap and
 * Monster events. When loading completes, onStartedGame starts coUpdate, which polls the player
 * and the boss every second frame and pushes their values into text and gauges. The show and hide
 * methods slide, scale or fade panels with DOTween, first killing any tween on the same target or
 * id so that a new call replaces one still running. Level, score and durability text is rewritten
 * only when the cached value differs.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

public class UITop : UIBase
{
    [SerializeField]
    protected GameObject statusObject;
    [SerializeField]
    protected GameObject weaponsObject;

    [SerializeField]
    protected tk2dSprite mainWaeponSprite;
    [SerializeField]
    protected tk2dSprite secondWeaponSprite;

    [SerializeField]
    protected TMPro.TextMeshPro durabilityText;

    [SerializeField]
    protected GameObject secondWeaponGameObject;
    [SerializeField]
    protected GameObject durabilityObject;

    [SerializeField]
    protected TMPro.TextMeshPro levelText;
    [SerializeField]
    protected UIGauge exp;
    [SerializeField]
    protected TMPro.TextMeshPro hpText;
    [SerializeField]
    protected UIGauge hp;
    [SerializeField]
    protected TMPro.TextMeshPro mpText;
    [SerializeField]
    protected UIGauge mp;
    [SerializeField]
    protected TMPro.TextMeshPro scoreText;

    [SerializeField]
    protected TMPro.TextMeshPro bossName;
    [SerializeField]
    protected TMPro.TextMeshPro bossHPText;
    [SerializeField]
    protected UIGauge bossHP;
    [SerializeField]
    protected UIGroup bossHPObject;

    [SerializeField]
    protected GameObject pauseButton;

    [SerializeField]
    protected UIGauge autoReloadGauge;

    [SerializeField]
    protected UIWaveMessage waveMessage;

    [SerializeField]
    protected Transform leftAnchor;
    [SerializeField]
    protected UIButton inventoryButton;
    [SerializeField]
    protected UIButton toMainButton;

    /// <summary>
    /// These cache the last values written (level, score, durability, boss name) so their text is
    /// rebuilt only on change.
    /// </summary>
    private int _curDurability;
    private int _maxDurability;
    private int _curHP;
    private int _maxHP;
    private int _curLevel;
    private int _curExp;
    private int _maxExp;
    private int _curScore;
    private int _curGold;
    private string _bossName;

    /// <summary>
    /// This single builder is shared by toCurrentPerMax, which clears it before each use, so the
    /// HUD does not create a new builder on every refresh.
    /// </summary>
    private System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// Everything starts hidden immediately. Each handler is removed before it is added, so a
    /// static event never holds the same handler twice even if this runs more than once.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        hideBossHP(true);
        hideStatus(true);
        hideInventoryButton(true);

        waveMessage.Disable();

        Monster.OnGeneration -= onGenerationMonster;
        Monster.OnGeneration += onGenerationMonster;

        GameMap.OnCompleteLevel -= onCompleteLevel;
        GameMap.OnCompleteLevel += onCompleteLevel;

        Monster.OnDie -= onDieMonster;
        Monster.OnDie += onDieMonster;

        GameMap.OnCompleteLoad -= onStartedGame;
        GameMap.OnCompleteLoad += onStartedGame;

        GameMap.OnCompleteWave -= onCompleteWave;
        GameMap.OnCompleteWave += onCompleteWave;
    }

    /// <summary>
    /// Stops polling and hides the boss gauge and status panel at once. The inventory button, by
    /// contrast, slides out with animation.
    /// </summary>
    public UITop reset()
    {
        StopCoroutine("coUpdate");

        hideBossHP(true);

        hideInventoryButton(false);
        hideStatus(true);

        waveMessage.Disable();

        return this;
    }

    public void updateUI()
    {
        refreshWeaponBox();
    }

    /// <summary>
    /// Subscribed to GameMap.OnCompleteLevel in Awake.
    /// </summary>
    public void onCompleteLevel()
    {
        waveMessage.showWorldComplete(GameMap.Score);
    }

    void onCompleteWave()
    {
        waveMessage.showWave(GameMap.Wave, GameMap.WaveCount);
    }

    /// <summary>
    /// A boss spawn shows the gauge and its name. While that gauge is active, coUpdate then keeps
    /// both in sync with Monster.Boss.
    /// </summary>
    void onGenerationMonster(Monster mon)
    {
        if (mon.IsBoss)
        {
            showBossHP();
            BossName = mon.Name;
        }
    }

    void onDieMonster(Monster mon)
    {
        if (mon.IsBoss)
        {
            hideBossHP();
        }
    }

    /// <summary>
    /// The first yield delays reading GameMap.Player by one frame. The class switch picks the ammo
    /// source: the gunner's equipped weapon durability, the archer's arrows, or the thief's
    /// shuriken maximum with its weapon durability. Wizard and other classes set no durability. HP
    /// and MP are truncated to int, so 99.7 shows as 99.
    /// </summary>
    IEnumerator coUpdate()
    {
        yield return null;

        while (true)
        {
            if (GameMap.Player != null)
            {
                switch ((Unit.Class)Character.Current.Class)
                {
                    case Unit.Class.Gunner:
                        var gun = GameMap.Player.EquippedWeapon;

                        if (gun != null)
                        {
                            setDurability(gun.MaxDurability, gun.Durability);
                        }

                        break;
                    case Unit.Class.Archer:
                        var archer = GameMap.Player as PlayerArcher;

                        setDurability(archer.MaxArrowCount, archer.ArrowCount);

                        break;
                    case Unit.Class.Thief:
                        var thief = GameMap.Player as PlayerThief;

                        setDurability(thief.MaxShurikenCount, thief.EquippedWeapon.Durability);
                        break;
                }

                setHP((int)GameMap.Player.MaxHP, (int)GameMap.Player.HP);
                setMP((int)GameMap.Player.MaxMP, (int)GameMap.Player.MP);
                setEXP(GameMap.Player.NextEXP, GameMap.Player.EXP);

                if (_curLevel != GameMap.Player.Level)
                {
                    levelText.text = "" + GameMap.Player.Level;
                    _curLevel = GameMap.Player.Level;
                }
            }

            // A fading hide keeps the object active until the fade finishes, so the boss gauge
            // keeps updating during the fade. The name text is reassigned only when
            // Monster.Boss.Name differs from the cached one.
            if (Monster.Boss != null && bossHPObject.gameObject.activeSelf)
            {
                setBossHP((int)Monster.Boss.MaxHP, (int)Monster.Boss.HP);

                if (Monster.Boss.Name.Equals(_bossName) == false)
                {
                    _bossName = Monster.Boss.Name;
                    BossName = Monster.Boss.Name;
                }
            }

            // Two yields per pass, so the HUD refreshes every second frame.
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// The weapon code is stored as the sprite GameObject's name and parsed back by the getter, so
    /// anything that renames that object changes what the getter returns. The setter writes the
    /// name even for None, and None also hides the sprite.
    /// </summary>
    public Item.Code MainWeapon
    {
        get { return mainWaeponSprite.name.TryParse<Item.Code>(); }
        set
        {
            if (value == Item.Code.None)
            {
                mainWaeponSprite.gameObject.SetActive(false);
            }
            else
            {
                mainWaeponSprite.gameObject.SetActive(true);
                mainWaeponSprite.SetSprite(value);
            }

            mainWaeponSprite.name = value.ToString();
        }
    }

    /// <summary>
    /// Works like MainWeapon, but shows and hides the sprite through the Enable and Disable
    /// helpers.
    /// </summary>
    public Item.Code SecondWeapon
    {
        get { return secondWeaponSprite.name.TryParse<Item.Code>(); }
        set
        {
            if (value == Item.Code.None)
            {
                secondWeaponSprite.Disable();
            }
            else
            {
                secondWeaponSprite.Enable();
                secondWeaponSprite.SetSprite(value);
            }

            secondWeaponSprite.name = value.ToString();
        }
    }

    /// <summary>
    /// The weapon box is refreshed only when the swap succeeded.
    /// </summary>
    public void onClickSwap(tk2dUIItem item)
    {
        if (GameMap.Player.trySwapWeapon())
        {
            refreshWeaponBox();
        }
    }

    public void onClickReload(tk2dUIItem item)
    {
        // With DontRequireReceiver, a player type that has no reload method ignores the click
        // instead of Unity logging an error.
        GameMap.Player.SendMessage("reload", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Pauses the game and unpauses it when the detail window closes. The handler is assigned with
    /// "=", so it replaces any earlier OnClose.
    /// </summary>
    public void onClickInventory(tk2dUIItem item)
    {
        GameMap.Pause = true;

        UI.Show<UICharacterDetail>().OnClose = () =>
        {
            GameMap.Pause = false;
        };
    }

    /// <summary>
    /// Marks the option window as a pause window and resumes the game from its OnClose. That
    /// handler is also assigned, which replaces any earlier one.
    /// </summary>
    public void onClickPause(tk2dUIItem item)
    {
        UI.Show<UIOption>().IsPauseWindow = true;

        GameMap.Pause = true;

        UI.Find<UIOption>().OnClose = () =>
        {
            GameMap.Pause = false;
        };
    }

    public int Level
    {
        // Reads the level back by parsing the displayed text.
        get { return levelText.text.ToInt(); }
        set { levelText.text = "" + value; }
    }

    public void setEXP(int max, int current)
    {
        exp.set(max, current);
    }

    /// <summary>
    /// Example: setHP(120, 85) shows "85 / 120" and sets the gauge to 85 of 120.
    /// </summary>
    public void setHP(int max, int current)
    {
        hpText.text = toCurrentPerMax(max, current);

        hp.set(max, current);
    }

    public void setMP(int max, int current)
    {
        mpText.text = toCurrentPerMax(max, current);

        mp.set(max, current);
    }

    public int Score
    {
        get { return scoreText.text.ToInt(); }
        // The setter skips the text write when the value is unchanged. The getter parses the
        // displayed text.
        set
        {
            if (_curScore != value)
            {
                scoreText.text = "" + value;
                _curScore = value;
            }
        }
    }

    public void setDurability(int max, int current)
    {
        // Text is rebuilt only if either number changed. Example: going from 12/30 to 11/30
        // rewrites it, while a repeated 11/30 does not.
        if (_curDurability != current || _maxDurability != max)
        {
            durabilityText.text = toCurrentPerMax(max, current);

            _curDurability = current;
            _maxDurability = max;
        }
    }

    public string BossName
    {
        get { return bossName.text; }
        set { bossName.text = value; }
    }

    /// <summary>
    /// Unlike durability, this rebuilds the text on every call.
    /// </summary>
    public void setBossHP(int max, int current)
    {
        bossHPText.text = toCurrentPerMax(max, current);

        bossHP.set(max, current);
    }

    private string toCurrentPerMax(int max, int current)
    {
        // Setting Length to 0 clears the shared builder. Example: current 85 and max 120 produce
        // "85 / 120".
        stringBuilder.Length = 0;

        stringBuilder.Append(current);
        stringBuilder.Append(" / ");
        stringBuilder.Append(max);

        return stringBuilder.ToString();
    }

    public void show()
    {
        gameObject.SetActive(true);
        // The wave message is hidden here. onStartedGame re-enables it, and showWave activates it
        // later.
        waveMessage.gameObject.SetActive(false);
    }

    public void hide()
    {
        gameObject.SetActive(false);

        StopCoroutine("coUpdate");
    }

    void onStartedGame(bool isRetry)
    {
        autoReloadGauge.gameObject.SetActive(false);
        waveMessage.Enable();

        // Stopping before starting restarts the polling loop, so a retry does not leave two loops
        // running.
        StopCoroutine("coUpdate");
        StartCoroutine("coUpdate");

        // 자동장전 진행도 콜백 셋팅
        if (GameMap.Player is PlayerGunner)
        {
            PlayerGunner gunner = (PlayerGunner)GameMap.Player;
            // These are assignments, so each game start replaces the gunner's earlier auto-reload
            // callbacks. The gauge is shown at 0 when a reload starts, follows the reported
            // percent, and is hidden when the reload completes.
            gunner.OnStartAutoReload = () =>
            {
                autoReloadGauge.gameObject.SetActive(true);
                autoReloadGauge.set(0, false);
            };
            gunner.OnUpdateAutoReloading = (percent) =>
            {
                autoReloadGauge.set(percent, false);
            };
            gunner.OnCompleteAutoReload = () =>
            {
                autoReloadGauge.gameObject.SetActive(false);
            };
        }

        // The wave 1 message appears after 0.55 s. The delayed call carries this GameObject as its
        // id, so killing tweens by that id cancels it.
        DOVirtual.DelayedCall(0.55f, () =>
        {
            showWave();
        }).SetId(gameObject);

        // The wave timer is enabled only when the level has more than one wave.
        waveMessage.EnableWaveTimer = GameMap.WaveCount > 1;
    }

    private void showWave()
    {
        waveMessage.gameObject.SetActive(true);
        waveMessage.showWave(1, GameMap.WaveCount);
    }

    /// <summary>
    /// Reads the equipped weapon codes from the current character's slots. GameMap.Player must be
    /// set. Durability text is hidden for Wizard, whose coUpdate case writes no durability.
    /// </summary>
    private void refreshWeaponBox()
    {
        MainWeapon = (Item.Code)Character.Current.getSlot((int)Item.Slot.Weapon).Code;
        SecondWeapon = (Item.Code)Character.Current.getSlot((int)Item.Slot.SecondWeapon).Code;

        if (GameMap.Player.Class == Unit.Class.Wizard)
        {
            durabilityText.Disable();
        }
        else
        {
            durabilityText.Enable();
        }
    }

    /// <summary>
    /// An immediate show snaps the panel to y = 0. An animated show enables the panel first, so it
    /// is visible while it slides to y = 0 over 0.5 s from wherever it is. Kill with complete=false
    /// halts a running slide where it stands.
    /// </summary>
    public UITop showStatus(bool immediately = false)
    {
        if (immediately)
        {
            statusObject.transform.localPosition = new Vector3(statusObject.transform.localPosition.x, 0, statusObject.transform.localPosition.z);
            EnabledStatus = true;
        }
        else
        {
            EnabledStatus = true;

            DOTween.Kill(statusObject.transform, false);
            statusObject.transform.DOLocalMoveY(0, 0.5f)
                .SetEase(Ease.OutCirc);
        }

        refreshWeaponBox();

        return this;
    }

    /// <summary>
    /// The hidden position is y = 2. An animated hide disables the panel only in the tween's
    /// OnComplete. If showStatus interrupts the hide, its Kill with complete=false skips that
    /// OnComplete, so the panel stays enabled.
    /// </summary>
    public UITop hideStatus(bool immediately = false)
    {
        if (immediately)
        {
            statusObject.transform.localPosition = new Vector3(statusObject.transform.localPosition.x, 2, statusObject.transform.localPosition.z);
            EnabledStatus = false;
        }
        else
        {
            DOTween.Kill(statusObject.transform, false);
            statusObject.transform.DOLocalMoveY(2, 0.5f)
                .SetEase(Ease.OutCirc)
                .OnComplete(() =>
                {
                    EnabledStatus = false;
                });
        }

        return this;
    }

    /// <summary>
    /// Alpha is set to 1 up front, and only the anchor x is tweened from 0 to 1. The tween's id is
    /// the button's GameObject, so hideInventoryButton can kill it.
    /// </summary>
    public UITop showInventoryButton(bool immediately = false)
    {
        inventoryButton.gameObject.SetActive(true);
        inventoryButton.Alpha = 1;

        if (immediately)
        {
            leftAnchor.SetLocalX(1);
        }
        else
        {
            DOTween.Kill(inventoryButton.gameObject, false);
            DOTween.To(x => leftAnchor.SetLocalX(x), 0, 1, 0.45f)
                .SetEase(Ease.OutCirc)
                .SetId(inventoryButton.gameObject);
        }

        return this;
    }

    /// <summary>
    /// The animated hide drives the anchor x and the alpha with one value going from 1 to 0. The
    /// button is deactivated only when the tween completes.
    /// </summary>
    public UITop hideInventoryButton(bool immediately = false)
    {
        if (immediately)
        {
            leftAnchor.SetLocalX(0);
            inventoryButton.Alpha = 0;

            inventoryButton.gameObject.SetActive(false);
        }
        else
        {
            DOTween.Kill(inventoryButton.gameObject, false);

            DOTween.To(x =>
            {
                leftAnchor.SetLocalX(x);
                inventoryButton.Alpha = x;

            }, 1, 0, 0.45f)
                .SetEase(Ease.OutCirc)
                .OnComplete(() =>
                {
                    inventoryButton.gameObject.SetActive(false);
                })
                .SetId(inventoryButton.gameObject);
        }

        return this;
    }

    /// <summary>
    /// Disables the retry, skip and to-town buttons on the wave message.
    /// </summary>
    public UITop hideCompleteButton()
    {
        waveMessage.retryButton.Disable();
        waveMessage.skipButton.Disable();
        waveMessage.toTownButton.Disable();

        return this;
    }

    /// <summary>
    /// Kill with complete=true finishes any running hide fade first. That runs the fade's
    /// OnComplete, which deactivates the object, so the activeSelf check below sees it inactive and
    /// the show starts fresh. An animated show pops the scale from 1.2 down to 1 over 0.45 s.
    /// </summary>
    public UITop showBossHP(bool immediately = false)
    {
        DOTween.Kill(bossHPObject.gameObject, true);
        if (bossHPObject.gameObject.activeSelf == false)
        {
            bossHPObject.gameObject.SetActive(true);

            if (immediately)
            {
                bossHPObject.transform.localScale = Vector3.one;
            }
            else
            {
                DOTween.Kill(bossHPObject.gameObject, false);
                bossHPObject.transform.localScale = Vector3.one * 1.2f;
                bossHPObject.transform.DOScale(Vector3.one, 0.45f)
                    .SetEase(Ease.InOutBack);
            }

            // A fade may have left alpha at 0, so it is restored here.
            bossHPObject.Alpha = 1;
        }

        return this;
    }

    /// <summary>
    /// Nothing happens if the gauge is already inactive. The animated hide fades alpha from 1 to 0
    /// over 0.35 s, then deactivates. Its id is the gauge's GameObject, so showBossHP can complete
    /// it early.
    /// </summary>
    public UITop hideBossHP(bool immediately = false)
    {
        if (bossHPObject.gameObject.activeSelf == true)
        {
            if (immediately)
            {
                bossHPObject.gameObject.SetActive(false);
            }
            else
            {
                DOTween.Kill(bossHPObject.gameObject, false);
                DOTween.To(alpha => bossHPObject.Alpha = alpha, 1, 0, 0.35f)
                    .OnComplete(() => {
                        bossHPObject.gameObject.SetActive(false);
                    })
                    .SetId(bossHPObject.gameObject);
            }
        }

        return this;
    }

    public bool EnabledSecondWeapon
    {
        get { return secondWeaponGameObject.activeSelf; }
        set { secondWeaponGameObject.SetActive(value); }
    }

    public bool EnabledDurability
    {
        get { return durabilityObject.activeSelf; }
        set { durabilityObject.SetActive(value); }
    }

    /// <summary>
    /// The setter toggles both the status panel and the weapons panel. The getter reports only the
    /// status panel.
    /// </summary>
    public bool EnabledStatus
    {
        get { return statusObject.activeSelf; }
        set
        {
            statusObject.SetActive(value);
            weaponsObject.SetActive(value);
        }
    }
}
