/*
 * Shrinks two time bars to match the time left for a perfect finish. GameMap is sampled every 0.1
 * seconds while the bar is enabled, and sampling stops when the level completes or the time runs
 * out.
 */
using UnityEngine;
using System.Collections;

public class UITimeBar : MonoBehaviour
{
    public tk2dSlicedSprite perfectBar;
    public tk2dSlicedSprite greatBar;

    /// <summary>
    /// The event is subscribed here and removed in OnDestroy, so it survives disable and enable.
    /// The coroutine is started and stopped by name, because StopCoroutine(string) only stops
    /// coroutines started with a string.
    /// </summary>
    void Awake()
    {
        GameMap.OnCompleteLevel += onCompleteLevel;
    }

    void OnDestroy()
    {
        GameMap.OnCompleteLevel -= onCompleteLevel;
    }

    void OnEnable()
    {
        StartCoroutine("coUpdate");
    }

    void OnDisable()
    {
        StopCoroutine("coUpdate");
    }

    void onCompleteLevel()
    {
        StopCoroutine("coUpdate");
    }

    IEnumerator coUpdate()
    {
        perfectBar.gameObject.SetActive(true);
        greatBar.gameObject.SetActive(true);

        // The perfect bar spans 200 for the full perfect time. The great bar starts at 100 and
        // only begins shrinking once the perfect bar drops below it, so the two bars match over
        // the last half.
        perfectBar.dimensions = new Vector2(200, perfectBar.dimensions.y);
        greatBar.dimensions = new Vector2(100, greatBar.dimensions.y);

        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            // Example: LeftTime 3 with PerfectTime 6 gives 0.5, which is 100 units. At zero or
            // below, both bars hide and the loop ends. Lengths above zero but at most 1.5 are
            // drawn at 1.5.
            float percent = GameMap.LeftTime / GameMap.PerfectTime;
            float barLength = percent * 200;

            if (barLength <= 0)
            {
                perfectBar.gameObject.SetActive(false);
                greatBar.gameObject.SetActive(false);

                break;
            }
            if (barLength <= 1.5f)
            {
                barLength = 1.5f;
            }

            perfectBar.dimensions = new Vector2(barLength, perfectBar.dimensions.y);
            if (barLength <= 100)
            {
                greatBar.dimensions = new Vector2(barLength, greatBar.dimensions.y);
            }
        }
    }
}
