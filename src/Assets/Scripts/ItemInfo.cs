/*
 * Runs item setup by forwarding to Item.Init.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public static class ItemInfo
{
  public static void Init() {
    Item.Init();
  }
}
