/*
 * Shows a jump hint until the player has jumped twice, counting jumps in the PlayerPrefs key
 * "TutorialJump" so the count carries across sessions. Awake reads the count. Update watches
 * upward velocity during play, and once two jumps are recorded it fades the hint out and disables
 * this object.
 */
using UnityEngine;
using DG.Tweening;

public class UITutorial : UIGroup
{
    public UIGroup jumpTutorial;

    bool tutorialJumped;
    bool jumping;

    protected override void Awake()
    {
        base.Awake();

        jumpTutorial.Enable();
        jumpTutorial.Alpha = 0;

        // A count above 1 means at least two recorded jumps.
        tutorialJumped = PlayerPrefs.GetInt("TutorialJump", 0) > 1;

        check();
    }

    public void check()
    {
        if (tutorialJumped == true)
        {
            gameObject.Disable();
        }
        else
        {
            gameObject.Enable();

            showJumpTutorial();
        }
    }

    private void showJumpTutorial()
    {
        jumpTutorial.Alpha = 0;
        jumpTutorial.Enable();

        // Fades the hint in over 0.5 s after a 3.5 s delay.
        DOTween.To(value => jumpTutorial.Alpha = value, 0, 1, 0.5f)
            .SetDelay(3.5f);
    }

    public void Update()
    {
        // Outside play the hint is hidden. The next frame that is playing re-activates it while
        // the tutorial is unfinished.
        if (GameMap.IsPlaying == false)
        {
            jumpTutorial.gameObject.Disable();

            return;
        }

        if (tutorialJumped == false && jumpTutorial.gameObject.activeSelf == false && GameMap.IsPlaying)
        {
            jumpTutorial.gameObject.SetActive(true);
        }

        if (GameMap.IsPlaying && jumpTutorial.gameObject.activeSelf && tutorialJumped == false)
        {
            // A jump counts once upward velocity reaches half of JumpAbility. The jumping flag
            // makes each jump count only once and is cleared when velocity drops below the
            // threshold. Example: with JumpAbility 10, a velocity of 5 counts once and stays
            // latched until it falls below 5.
            if (GameMap.Player.rigidbody2D.velocity.y >= GameMap.Player.JumpAbility / 2)
            {
                if (jumping) return;
                jumping = true;
                PlayerPrefs.SetInt("TutorialJump", PlayerPrefs.GetInt("TutorialJump", 0) + 1);

                if (PlayerPrefs.GetInt("TutorialJump", 0) >= 2)
                {
                    tutorialJumped = true;

                    DOTween.To(value => jumpTutorial.Alpha = value, 1, 0, 1)
                        .OnComplete(() =>
                        {
                            gameObject.Disable();
                        });
                }
            }
            else
            {
                jumping = false;
            }
        }
    }
}
