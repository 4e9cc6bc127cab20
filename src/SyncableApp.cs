/*
 * Abstract app base that reports a count of syncable elements and performs a sync.
 */
using UnityEngine;

namespace LostPhone {
public abstract class SyncableApp : AbstractApp {
  public abstract int GetSyncableElementsCount();
  public abstract void Sync();
}
}
