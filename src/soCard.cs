/*
 * Card asset, creatable from the asset menu, holding materials and a texture.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "TestBundleBuilder/Card")]
public class soCard : SObject
{
    public Material[] Materials;

    public Texture texture;

    public override void Init()
    {

    }
}
