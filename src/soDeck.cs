/*
 * Deck asset whose card array starts with ten empty slots.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TestBundleBuilder/Deck")]
public class soDeck : SObject
{
    public soCard[] Cards = new soCard[10];

    public override void Init()
    {

    } 
}
