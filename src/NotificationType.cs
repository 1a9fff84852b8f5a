/*
 * Lists the game's notification kinds as an enum, with a final member holding their count.
 */
using UnityEngine;

public enum NotificationType {
  //--- Always add new notifications before TotalNotifications ---//
  OnSpawnEnemy,
  OnSpawnMultipleEnemies,
  OnSpeedUp,
  OnTouchedScreen,
  OnPlayerDestroyed,
  OnIntroDone,
  OnBoughtItem,
  OnFadeOutDone,
  OnBadgeUpdate,
  OnVideoShown,
  OnScoreLoaded,
  /// <summary>
  /// With default numbering from zero, this equals the number of notification members before it,
  /// currently 11.
  /// </summary>
  TotalNotifications
}
