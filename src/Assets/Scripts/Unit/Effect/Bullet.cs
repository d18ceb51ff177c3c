/*
 * Hitscan shots along an aim transform's local +x axis, with optional vertical spread. Each call
 * returns its raycast hits and can show a pooled BulletShadow trail from the aim point to the hit
 * point or to the end of the range. Fire returns the first hit; FireAll returns every hit along
 * the ray.
 */
using UnityEngine;

public static class Bullet
{
    /// <summary>
    /// A point just ahead on local x; transforming it and subtracting the aim position gives the
    /// shot direction.
    /// </summary>
    static Vector3 aimNextPosition = new Vector3(0.1f, 0, 0);
    static RaycastHit2D defaultHit2D;

    public static RaycastHit2D Fire (Transform aim, float distance, float rebound = 0, int mask = 0, bool withEffect = true)
    {
        var end = aim.TransformPoint(aimNextPosition);
        var direction = end - aim.position;
        var normalized = direction / direction.magnitude;
        // Spread: rebound 1 adds up to ±0.1 to the unit direction's y, and rebound 0 gives a
        // straight shot.
        normalized.y += MathUtil.random(-0.1f, 0.1f) * rebound;
    
        var hit2D = Physics2D.Raycast(aim.position, normalized, distance, mask);
        if(hit2D.collider != null)
        {
            // From here on this variable holds the trail's end point, not a direction.
            normalized = hit2D.point;
        }
        else
        {
            // Normalized again because the spread can make the vector longer than 1.
            normalized = aim.position + normalized.normalized * distance;
        }
        
        if(withEffect)
        {
            var effect = ObjectPool.Obtain("BulletShadow").GetComponent<BulletShadow>().setParams(aim.position, normalized);
            effect.transform.position = aim.position;
            effect.show();
        }

        return hit2D;
    }
    
    public static RaycastHit2D[] FireAll (Transform aim, float distance, float rebound = 0, int mask = 0, bool withEffect = true)
    {
        var end = aim.TransformPoint(aimNextPosition);
        var direction = end - aim.position;
        var normalized = direction / direction.magnitude;
        normalized.y += MathUtil.random(-0.1f, 0.1f) * rebound;
    
        var hit2D = Physics2D.RaycastAll(aim.position, normalized, distance, mask);
        // RaycastAll returns hits ordered by distance, so the trail ends at the nearest one.
        if(hit2D != null && hit2D.Length > 0 && hit2D[0].collider != null)
        {
            normalized = hit2D[0].point;
        }
        else
        {
            normalized = aim.position + normalized.normalized * distance;
        }
        
        
        if(withEffect)
        {
            var effect = ObjectPool.Obtain("BulletShadow").GetComponent<BulletShadow>().setParams(aim.position, normalized);
            effect.transform.position = aim.position;
            effect.show();
        }

        return hit2D;
    }
}
