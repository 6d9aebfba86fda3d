/*
 * Exposes an inventory item's key, ID, level, count and expiration through getters only.
 */
using UnityEngine;

public interface IReadOnlyInvItem
{
    string serialKey { get; }
    int itemID { get; }
    int level { get; }
    int number { get; }
    long expiration { get; }
}
