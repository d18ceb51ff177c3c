/*
 * Treats any Option whose numeric value is 1000 or more as a percentage.
 */
using UnityEngine;
public static class OptionExtension
{
  public static bool IsPercent(this Option o) {
    return (int) o >= 1000;
  }
}
