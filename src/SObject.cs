/*
 * Base ScriptableObject for the card and deck assets; every subclass must implement Init.
 */
using UnityEngine;

public abstract class SObject : ScriptableObject
{
    public abstract void Init();
}
