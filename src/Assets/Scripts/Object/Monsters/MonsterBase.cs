/*
 * Declares an empty Unit subclass that adds no members of its own.
 */
using UnityEngine;
using DG.Tweening;

public class MonsterBase : Unit
{

}
